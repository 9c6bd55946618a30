/*
 * Runs a repeat-battle countdown. StartCountDown shows a number sprite counting from 5 down to 1,
 * about 0.6 seconds per number, then tells the supporter select view to enter the dungeon. Closing
 * the popup clears the stored repetition state and runs a one-shot close callback, which
 * SetBackKey uses to restore the back key it disabled.
 */
namespace Creatures {
    using System.Collections;
    using UnityEngine;

    public class AutoLoopSystemPopup : PopupBase {
        private enum Parts {
            LoopDelay = 0,
        }

        private UISprite _loopDelay;

        private string _numberSpriteName = "auto_loop_count_0";

        /// <summary>
        /// Each number starts at this scale and is tweened back to 1 over 0.5 seconds, which fits
        /// inside the 0.6-second wait.
        /// </summary>
        private Vector3 _countDownScale = new Vector3(1.5f, 1.5f, 1.0f);

        private int _delayCount;

        private WaitForSeconds wfs = new WaitForSeconds(0.6f);

        private UILabel _labelDesc;

        private EventDelegate.Callback _closeCallFunc = null;

        public override void OnInitialize() {

            _loopDelay = GetPart<UISprite>(Parts.LoopDelay);

            var backgroud = transform.FindChild("Background");

            _labelDesc = backgroud.FindChild("Label_01").GetComponent<UILabel>();

            // The countdown's start value: five numbers are shown, about 3 seconds before the
            // dungeon starts.
            _delayCount = 5;
        }

        public override void OpenPopup(bool isIndependent) {
            base.OpenPopup(isIndependent);
            // The number sprite stays hidden until StartCountDown runs.
            _loopDelay.gameObject.SetActive(false); //카운트다운 sprite
        }

        public override void ClosePopup() {
            base.ClosePopup();

            // Closing ends repeat battle by turning the flag off and zeroing the count.
            GSingleton<StorageUser>.instance.IsRepetitionBattle = false;
            GSingleton<StorageUser>.instance.repetitionCount = 0; // 초기화

            if(_closeCallFunc != null) {
                _closeCallFunc();
                // The callback is cleared after one call, so a later close runs nothing unless
                // SetBackKey sets it again.
                _closeCallFunc = null; //외부에서 한번만 쓰이는 delegate 초기화
            }
        }

        //deck에서 사용하는 back 버튼 문제를 해결하기 위해 습벽중인 팝업 제어
        public void SetBackKey(bool isContentScene) {
            // Only in content scenes is the back key disabled while this popup is open and
            // re-enabled on close. Elsewhere nothing changes.
            if(isContentScene) {
                ContentsViewBase._backController.backbuttonState = BACKKEY_STATE.DISABLE;
                _closeCallFunc = ResetContentSceneBackKey;
            }
        }

        private void ResetContentSceneBackKey() {
            ContentsViewBase._backController.backbuttonState = BACKKEY_STATE.ENABLE;
        }

        public void StartCountDown() {
            StartCoroutine("CountDown");
        }

        IEnumerator CountDown() {
            _loopDelay.gameObject.SetActive(true); //카운트다운 sprite
            int count = _delayCount;
            while(count > 0) {
                // The sprite name is built from the prefix and the current count.
                _loopDelay.spriteName = Util.Text.StringFormat(_numberSpriteName, count.ToString());
                _loopDelay.transform.localScale = _countDownScale;
                iTween.ScaleTo(_loopDelay.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f));
                --count;
                yield return wfs;
            }
            // After the last number, the dungeon is started through the supporter select view.
            var deck = (SupporterSelectListViewer)ContentsViewBase.GetView(ViewNo.SupporterSelectListViewer);
            deck.EnterDungeon();
        }

        public void SetLabelDesc(string key) {
            // _labelDesc is set in OnInitialize, so this check covers calls made before it runs.
            if(_labelDesc != null) {
                _labelDesc.text = Localization.Get(key);
            }
        }
    }
}
