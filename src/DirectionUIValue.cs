namespace Creatures
{
    /// <summary>
    /// Interface timings for HP gauge, top bar view changes and the result screen; the dead
    /// portrait color defaults to white, which leaves the portrait untinted.
    /// </summary>
    public class DirectionUIValue : UnityEngine.MonoBehaviour
    {
        public float _hpGaugeDelay = 0.15f;  //피격시 체력 콤보 카운트 딜레이
        public float _hpGaugeTime = 0.25f; //피격시 체력 콤보 카운트 시간

        //페인팅 페이스 관련 시간
        public float _setTopUITweenTime = 0.5f; //상단UI 뷰모드 변경 시 트윈 시간
        public float _showTopUIWaitTime = 2f; //상단UI 뷰모드 변경 시 기다리는 시간

        //결과창 스톤 이펙트 시간설정
        public float _resultStoneMoveTime = 1;
        public float _resultStoneMoveDelay = 0.15f;

        //결과창 얼굴변경 포트레이트 이펙트 시간 설정
        public float _changePortraitEffectTime = 1;

        //결과창 포인트 들어오는 시간설정
        public float _resultPointAnimationTime = 1;

        //결과창 죽은 포트레이트 색상설정
        public UnityEngine.Color _portraitDieColor = UnityEngine.Color.white;
    }
}
