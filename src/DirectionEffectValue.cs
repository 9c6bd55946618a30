namespace Creatures
{
    /// <summary>
    /// Effect sprites and timings; the five ability sprites map to combo grades S to D in that
    /// order.
    /// </summary>
    public class DirectionEffectValue : UnityEngine.MonoBehaviour
    {
        //comboDirection 에서 단계별 표기 판 ( S fever, A good, B Nice, C, D )
        public UnityEngine.Sprite _ui_ability_s;
        public UnityEngine.Sprite _ui_ability_a;
        public UnityEngine.Sprite _ui_ability_b;
        public UnityEngine.Sprite _ui_ability_c;
        public UnityEngine.Sprite _ui_ability_d;

        //피격시 타격효과 처리 래핑 딜레이
        public float _underAttackEffectDelay = 0.25f;

        public float _dustPlayTime = 0.9f;

        public float _arrowAniScale = 1.3f; //화살표표기시 스케일값
        public float _arrowAniSpeed = 1.3f; //화살표표기시 스케일값

        public float _arrowAniScaleByTurn = 1.1f; //턴 스킬 화살표표기시 스케일값 
        public float _arrowAniSpeedByTurn = 0.2f; //턴 스킬 화살표표기시 스케일값

        /// <summary>
        /// Skill damage run time and the gap between hits of a multi-hit skill, in seconds.
        /// </summary>
        public float _skillDamageRunTime = 0.1f;
        public float _skillDamageMultiHitDelay = 0.25f;

        //컴보디렉션 기본 사이즈값
        [UnityEngine.Tooltip("콤보카운트노출시 연출 프리팹")]
        public UnityEngine.Vector3 _comboDirectionBgScale01 = new UnityEngine.Vector3(1.4f,1.4f,1.4f);
        public UnityEngine.Vector3 _comboDirectionBgScale02 = new UnityEngine.Vector3(0.9f,0.9f,0.9f);
    }
}
