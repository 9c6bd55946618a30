namespace Creatures
{
    /// <summary>
    /// Skill presentation timings plus the clamp range for skill resonance percent.
    /// </summary>
    public class DirectionSkillValue : UnityEngine.MonoBehaviour
    {
        //스킬발동에 대한 실행 시간
        [UnityEngine.Space(10)]
        public float _activeSkillRunTime = 1.5f;
        public float _activeSkillRunDelay = 0.125f;
        public float _activeSkillWideAreaRunTime = 4.5f;

        //버프 스킬 발동에 대한 실행 시간
        [UnityEngine.Space(10)]
        public float _buffSkillRunTime = 0.5f;
        public float _buffSkillRunDelay = 0.1f;

        //차징 스킬 실행시간
        [UnityEngine.Space(10)]
        public float _chargingSkillRunTime = 1f;

        //스킬 범위 표시시간
        [UnityEngine.Space(10)]
        public float _showSkillRangeTime = 0.5f; //크리처 파워로 발동되는 스킬의 범위 표시 시간
        [UnityEngine.Space(10)]
        public float _showFieldSkillRangeTime = 1.0f; //필드스킬 범위 표시 시간
        public float _fieldSkillDamageDealy = 0.5f; //필드스킬 데미지 처리 딜레이
        
        //캐스팅 플로우 시간
        public float _abilityCastingTime = 1f;
        public float _reviveDelay = 0.25f;

        //스킬 컷인 처리 시간
        [UnityEngine.Space(10)]
        public float _skillCutInTime = 1; //스킬 첫인 애니메이션 시간
        public float _skillCutInPlayTime = 1.6f; //스킬 첫인 플레이 시간값

        public float _skillSerialDelay = 0.15f;

        [UnityEngine.Space(10)]
        public float _knockbackTime = 0.25f;
        public float _knockbackWaitTime = 3f;

        //필드 스킬마크 컬러?
        public UnityEngine.Color _fieldSkillMarkColor = new UnityEngine.Color(1, 0, 0, 0);

        //스킬 공명 퍼센트 효과범위 설정 (1000 ~ 3000)
        // Raw Percent: ((resonance / skillValue) /100)
        public float _skillAmountMin = 0.22f;
        public float _skillAmountMax = 0.84f;
    }
}
