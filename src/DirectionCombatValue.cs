namespace Creatures
{
    /// <summary>
    /// Scene component holding combat timing values; the serialized Inspector values override these
    /// field defaults, so edit the component rather than the code.
    /// </summary>
    public class DirectionCombatValue : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Space(10)]
        public float _fingerDelay = 0.25f; //손가락 버튼 노출 지연시간
        public float _attackDistance = 40f; //손가락 버튼 공격거리

        public float _frontTime = 0.1f; //어트렉션 타입
        public float _backTime = 0.1f; //어트렉션 타입

        /// <summary>
        /// Delay before a counter attack plays, and its front-move time; seconds like the other
        /// timings here.
        /// </summary>
        public float _couterAttackDelay = 1f;
        public float _couterFrontTime = 0.25f;

        [UnityEngine.Space(10)]
        public float _targetChangeDelay = 0.1f;//타겟 체인지 지연시간
        public float _attackerChangeDelay = 0.1f; //공격자 체인지 지연시간

        public float _combatAfterDelay = 0.5f; //전투 완료 후 처리

        public float _areaClearDelay = 0.1f; //해당 지역 탈환 딜레이

        [UnityEngine.Space(10)]
        public float _aiPreDelayTime = 0.5f; //컴퓨터 턴 시작
        public float _aiPostDelayTime = 0.5f; //AI 처리 후 턴 넘어가는 딜레이
    }
}
