/*
 * Shows a speech bubble with localized text and fades it out after a delay. OpenTalkBox sets _type
 * and _state, fills the label, sizes and places the background for ability bubbles, and schedules
 * CloseBox. CloseBox tweens the background alpha to zero through OnUpateCloseBox, then
 * OnCompleteCloseBox resets the state and deactivates the object. HideTalkBox skips the fade and
 * resets at once. While _type is not None the box refuses new text, so the previous message must
 * close first.
 */
using UnityEngine;

namespace Creatures
{
    public class TalkBox : MonoBehaviour
    {
        public enum TaklBoxState
        { 
            Open,
            CloseStart,
            CloseEnd,
        }

        UILabel _talkLabel;
        UISprite _bgSprite;
        UIWidget _talkLabelWidget;
        int _talkLabelWidgetOriginDepth;
        UIWidget _bgSpriteWidget;
        int _bgSpriteWidgetOriginDepth;
        TalkBoxType _type;
        /// <summary>
        /// Display time in seconds, used by the overload without a time argument.
        /// </summary>
        float _leftTime = 111f;
        TaklBoxState _state = TaklBoxState.CloseEnd;

        /// <summary>
        /// True from OpenTalkBox until the fade finishes or HideTalkBox runs, including during the
        /// fade.
        /// </summary>
        public bool IsOpen()
        {
            if (_type == TalkBoxType.None)
                return false;

            return true;
        }

        void Awake()
        {
            _talkLabel = GetComponent<UILabel>();
            _talkLabelWidget = GetComponent<UIWidget>();
            // Original depths are kept so SetTalkBoxWidgetDepth adds offsets to them rather than
            // to the current depth.
            _talkLabelWidgetOriginDepth = _talkLabelWidget.depth;
            // Needs a child named Box that carries the background sprite and widget.
            var bg = transform.FindChild("Box");
            _bgSprite = bg.GetComponent<UISprite>();
            _bgSpriteWidget = bg.GetComponent<UIWidget>();
            _bgSpriteWidgetOriginDepth = _bgSpriteWidget.depth;
        }


        public void OpenTalkBox(Vector2 pos, string message, TalkBoxType type)
        {
            OpenTalkBox(pos, message, _leftTime, false, type);
        }

        public void OpenTalkBox(Vector2 pos, string key, float time, TalkBoxType type)
        {
            OpenTalkBox(pos, key, time, false, type);
        }

        public void OpenTalkBox(Vector3 pos, string key, float time, bool isFlip, TalkBoxType type)
        {
            // Already showing: the call is ignored, so text is never replaced mid-display.
            if (_type != TalkBoxType.None)
                return;

            _type = type;
            _state = TaklBoxState.Open;
            if (string.IsNullOrEmpty(key) == false)
            {
                _talkLabel.text = Util.Text.GetLineChange(10, Localization.Get(key));
                _bgSprite.gameObject.SetActive(true);

                float spriteScale = 0.5f;

                // Pixel perfect runs again after the sprite changes below, so the background takes
                // the new sprite's native size before scaling.
                _bgSprite.MakePixelPerfect();
                if (type == TalkBoxType.Ability)
                {
                    // The measured label width picks the background sprite; above 80 the large
                    // sprite is scaled to 0.65 instead of 0.5.
                    if (_talkLabel.localSize.x < 40) //작은것.
                        _bgSprite.spriteName = "img_talkbox_ability_small";
                    else if (_talkLabel.localSize.x < 54) //중간.
                        _bgSprite.spriteName = "img_talkbox_ability_middle";
                    else if (_talkLabel.localSize.x < 80) //큰것.
                        _bgSprite.spriteName = "img_talkbox_ability_large";
                    else
                    {
                        _bgSprite.spriteName = "img_talkbox_ability_large";
                        spriteScale = 0.65f;
                    }
                    _bgSprite.MakePixelPerfect();

                    if (isFlip)
                    {
                        // A negative x scale mirrors the bubble horizontally.
                        _bgSprite.transform.localScale = new Vector3(-spriteScale, spriteScale);
                    }
                    else
                    {
                        _bgSprite.transform.localScale = new Vector3(spriteScale, spriteScale);
                    }

                    // Position is applied only for ability bubbles and only when nonzero;
                    // Vector3.zero keeps the current position.
                    if (pos != Vector3.zero)
                    {
                        transform.position = pos;
                    }
                }

                gameObject.SetActive(true);
                Color color = _bgSprite.color;
                color.a = 1f;
                _bgSprite.color = color;

                // A time of zero or less starts the fade at once.
                if (0 < time)
                {
                    Invoke("CloseBox", time);
                }
                else
                {
                    CloseBox();
                }
            }
            else
            {
                // A null or empty key destroys the whole object rather than hiding it.
                Destroy(gameObject);
            }
        }

        public void CloseBox()
        {
            // Guards against a second fade when CloseBox is invoked twice or after HideTalkBox.
            if (_state != TaklBoxState.Open)
                return;

            _state = TaklBoxState.CloseStart;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "onupdate", "OnUpateCloseBox", "OnComplete", "OnCompleteCloseBox", "OnCompleteTarget", gameObject));
        }

        void OnUpateCloseBox(float alpha)
        {
            Color color = _bgSprite.color;
            color.a = alpha;
            _bgSprite.color = color;
        }

        void OnCompleteCloseBox()
        {
            _type = TalkBoxType.None;
            _state = TaklBoxState.CloseEnd;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Cancels both the pending CloseBox and any running fade, so neither runs later on the
        /// hidden box.
        /// </summary>
        public void HideTalkBox()
        {
            CancelInvoke("CloseBox");
            iTween.Stop(gameObject);
            _type = TalkBoxType.None;
            _state = TaklBoxState.CloseEnd;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Offsets are added to the depths saved in Awake, so repeated calls don't stack: an
        /// original depth of 10 with 5 gives 15 each time.
        /// </summary>
        public void SetTalkBoxWidgetDepth(int addDepth)
        {
            if (_talkLabelWidget != null)
            {
                _talkLabelWidget.depth = _talkLabelWidgetOriginDepth + addDepth;
            }

            if (_bgSpriteWidget != null)
            {
                _bgSpriteWidget.depth = _bgSpriteWidgetOriginDepth + addDepth;
            }
        }

        void PlayOpenAnimation()
        {
            TweenAlpha.Begin(gameObject, 0.15f, 1f);
            transform.localScale = new Vector3(0.98f, 0.98f, 1f);
            iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.01f, 1.01f, 1f), "time", 0.1f, "oncomplete", "SecondOpenAnimation", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeInOutBounce));
        }

        void SecondOpenAnimation()
        {
        }

    }
}
