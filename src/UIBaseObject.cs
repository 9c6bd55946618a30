using UnityEngine;

// UINGUI에서 default로 어떻게 OnClick 처리를 하는지 
// 한눈에 알 수 없어서 따로 만들게 되었습니다.
namespace Creatures
{
    /// <summary>
    /// Base for UI groups: OnInit runs once from Awake, OpenUI shows the object with a fade or
    /// punch effect, CloseUI hides it and can open another group in its place.
    /// </summary>
    public class UIBaseObject : MonoBehaviour
    {
        protected UISprite _uiSprite;
        protected OPEN_STYLE _openStyle = OPEN_STYLE.FADEIN;	// UI가 나타날때의 연출방식, 갯수가 증가할때마다 패널초기화 변경해줘야함	
        protected float _openTime = 0.25f;

        //  start를 원천봉쇄(?)하기위해 사용됩니다.
        private void Awake()
        {
            // OnInit runs before the fade sprite is looked up, so a subclass that sets _openStyle
            // there decides whether the sprite is fetched or added.
            OnInit();

            // 아래는 UI가 나타날때의 방식 초기화, 갯수가 증가할때마다 패널도 그에 맞게 변경 필요
            if (_openStyle == OPEN_STYLE.FADEIN)
            {
                // For a fade an existing UISprite is reused; one is added only when the object has
                // neither a UISprite nor a UIPanel. With a panel and no sprite, _uiSprite stays
                // null and the fade tween changes nothing visible.
                if (gameObject.GetComponent<UISprite>() == null)
                {
                    UIPanel pl = gameObject.GetComponent<UIPanel>();

                    if (pl == null)
                        _uiSprite = gameObject.AddComponent<UISprite>();
                }
                else
                    _uiSprite = gameObject.GetComponent<UISprite>();
            }
        }

        /// <summary>
        /// awake에서 초기화할 내용들은 override해서 여기에 적습니다.
        /// 대부분의 첫 초기화는 여기다가 적습니다.
        /// </summary>
        public virtual void OnInit()
        {

        }
        /// <summary>
        /// UI창을 띄워줄때 1회 필요한 정보갱신을 여기에 적습니다.
        /// </summary>
        public virtual void RefreshUI()
        {

        }
        /// <summary>
        /// UI창이 나타나는 연출
        /// </summary>
        /// <param name="isApplyOpenStyle">오픈 연출 실행 여부</param>
        public virtual void OpenUI(bool isApplyOpenStyle = true)
        {
            gameObject.SetActive(true);

            if (isApplyOpenStyle)
            {
                // Any style other than FADEIN or PUNCHSCALE just activates the object with no
                // effect.
                if (_openStyle == OPEN_STYLE.FADEIN)
                    FadeIn();
                else if (_openStyle == OPEN_STYLE.PUNCHSCALE)
                    PunchScale();
            }
        }
        /// <summary>
        /// UIGroup 객체의 창을 끄고, 숨겨진 창을 킬 필요가 있는경우 그 대상 UIGroup 객체를 넣어주면 열게됨.
        /// </summary>
        /// <param name="nextSwitchingUIGroup">다음에 열 UIGroup 객체</param>
        public virtual void CloseUI(UIBaseObject nextSwitchingUIGroup = null)
        {
            // The object is deactivated before the next group opens, so the two are never shown
            // together by this call.
            gameObject.SetActive(false);
            if (nextSwitchingUIGroup != null)
                nextSwitchingUIGroup.OpenUI();
        }

        /// <summary>
        /// 외부에서 gameobject의 active상태 확인 필요할때
        /// </summary>
        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// 팝업창 나타나는 효과
        /// </summary>
        protected virtual void FadeIn()
        {
            // Alpha is forced to 0 before the tween starts so the first frame doesn't flash at
            // full opacity.
            if (_uiSprite != null)
            {
                Color color = _uiSprite.color;
                color.a = 0.0f;
                _uiSprite.color = color;
            }

            // Tweens 0 to 1 over _openTime (0.25 s by default). The onupdate and oncomplete
            // callbacks are called by method name on this object, so renaming those methods
            // silently breaks the fade.
            iTween.ValueTo(gameObject, iTween.Hash(
                "name", "uigroupfadein",
                "from", 0.0f,
                "to", 1.0f,
                "easetype", iTween.EaseType.linear,
                "time", _openTime,
                "onupdate", "OnUpdateUIGroupFadeIn",
                "oncomplete", "OnCompleteUIGroupFadeIn"
                ));
        }

        // 창 나타나는 효과 FadeIn() 에서 호출되는 이펙트 업데이트 콜백 메서드
        void OnUpdateUIGroupFadeIn(float alpha)
        {
            if (_uiSprite == null)
                return;

            Color color = _uiSprite.color;
            color.a = alpha;
            _uiSprite.color = color;
        }

        // 창 효과 FadeIn() 에서 호출되는 이펙트 완료후 호출되는 콜백 메서드
        void OnCompleteUIGroupFadeIn()
        {
            // Sets alpha to exactly 1 at the end in case the last update stopped short of it.
            if (_uiSprite != null)
            {
                Color color = _uiSprite.color;
                color.a = 1.0f;
                _uiSprite.color = color;
            }
        }

        // 창을 띄울때 커졌다가 원래 크기로 돌아오는 스케일 효과
        protected virtual void PunchScale()
        {
            // Punches the scale by 1.5 on each axis for 0.5 s; iTween then returns it to its
            // starting scale.
            iTween.PunchScale(gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
        }
    }
}
