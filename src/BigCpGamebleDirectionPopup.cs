/*
 * Plays a timed reveal sequence for a list of rewards inside a popup, then shows each reward in a
 * slot. OpenDirection stores the rewards, spawns the background prefab and starts the RunBg_01
 * coroutine. During a window in that sequence, the skip button or Escape switches to the shorter
 * RunSecond. Both paths end by showing the done button and filling the slots through
 * SetItemPortrait. After that, the done button or Escape runs ResultGambleDirection, which closes
 * the popup and clears the back-key block set on open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static creatures.Response;
using System;

namespace Creatures
{
    public class BigCpGamebleDirectionPopup : PopupBase
    {
        #region Object member names.
        /// <summary>
        /// Values passed to GetPart in OnInitialize; Direction starts at 3 and the rest follow as
        /// 4, 5 and 6.
        /// </summary>
        private enum ChildParts
        {
            Direction = 3,
            Done,
            SkipButton,
            Portrait,
        }
        /// <summary>
        /// Indices into each slot's child lists, picking its position object, icon sprite and value
        /// label.
        /// </summary>
        private enum PortraitParts
        {
            Position = 0,
            Icon,
            Value,
        }
        #endregion

        #region Member value.
        private GameObject _directionParent;
        private UIButton _done;
        private UIButton _skipButton;
        private GameObject _portrait;

        /// <summary>
        /// Parallel lists filled in one loop, so index i in each refers to the same slot.
        /// SetItemPortrait indexes them by reward position, so the reward list must not be longer
        /// than the slot count.
        /// </summary>
        private List<GameObject> _portraitPos = new List<GameObject>();
        private List<UISprite> _itemIcon = new List<UISprite>();
        private List<UILabel> _itemValue = new List<UILabel>();
        #endregion

        #region Member value for direction.
        /// <summary>
        /// Instance of _cpbiggambleBg made in OpenDirection; both animations play on it, and
        /// ResultGambleDirection destroys it.
        /// </summary>
        private GameObject _CpBigGambleBg_01;
        private AudioSource _bgm_01;
        private AudioSource _p_audio;
        public GameObject _cpbiggambleBg = null;
        public AudioClip _CpBigGamble_start_01 = null;
        public AudioClip _gacha_result_01 = null;
        #endregion

        public List<Reward> _creatureList = new List<Reward>();
        /// <summary>
        /// True only while Escape may skip the intro; OpenDirection clears it, and RunBg_01 keeps
        /// it set from 1 s to 4.5 s.
        /// </summary>
        private bool _isSkipGamble = true;
        #region Basic Contorol

        public override void OnInitialize()
        {
            var c = transform.GetComponent<BoxCollider>();
            c.enabled = true;
            _directionParent = GetPart<GameObject>(ChildParts.Direction);
            _done = GetPart<UIButton>(ChildParts.Done);
            // Clearing before adding keeps repeated initialization from stacking StartEndDirection
            // on the done button.
            _done.onClick.Clear();
            _done.gameObject.SetActive(false);
            EventDelegate.Add(_done.onClick, StartEndDirection);
            _skipButton = GetPart<UIButton>(ChildParts.SkipButton);
            _skipButton.gameObject.SetActive(false);
            EventDelegate.Add(_skipButton.onClick, SkipDirection);
            _portrait = GetPart<GameObject>(ChildParts.Portrait);
            _portrait.gameObject.SetActive(false);

            // Each child of the portrait root is one slot; its Position, Icon and Value children
            // are picked by the PortraitParts indices.
            Dictionary<int, GameObject> childDic = UI.GetUIChildList<GameObject>(_portrait);
            foreach (var val in childDic.Values)
            {
                _portraitPos.Add(UI.GetUIChildList<GameObject>(val)[(int)PortraitParts.Position]);
                _itemIcon.Add(UI.GetUIChildList<UISprite>(val)[(int)PortraitParts.Icon]);
                _itemValue.Add(UI.GetUIChildList<UILabel>(val)[(int)PortraitParts.Value]);
            }
            // Slot positions start hidden; SetItemPortrait shows only those holding type 8
            // rewards.
            for (int i = 0; i < _portraitPos.Count; i++)
            {
                _portraitPos[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Decides what Escape does: nothing during the tutorial, skip while the done button is
        /// hidden and the skip window is open, and ending once results are shown.
        /// </summary>
        void Update()
        {
            //게임 튜토리얼 중일 때는 BackKey로 팝업창을 종료할 수 없어야합니다.
            if (MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection == true)
            {
                return;
            }

            //종료버튼이 활성화 되어있지 않을경우
            if(_done.gameObject.activeSelf == false)
            {


                if(_isSkipGamble == true)
                {
                    if (Input.GetKeyDown(KeyCode.Escape)) SkipDirection();
                }
            }
            else
            {
                //연출 종료
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    // Escape first closes a creature info popup opened from a portrait, so a
                    // second press is needed to end the sequence.
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (((CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup)).isOpen)
                        {
                            ((CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup)).ClosePopup();
                        }
                        else
                        {
                            StartEndDirection();
                        }


                    }
                }
            }


        }
        #endregion End Basic Control

        #region Popup Callback
        /// <summary>
        /// Entry point: copies the rewards, blocks the shared back key until ClosePopup, and hides
        /// every control before the intro starts.
        /// </summary>
        public void OpenDirection(List<Reward> dataList)
        {
            _creatureList.Clear();
            _creatureList.AddRange(dataList);
            OpenPopup(false);
            ContentsViewBase._backController.isNotBackKey = true;


            _CpBigGambleBg_01 = NGUITools.AddChild(_directionParent, _cpbiggambleBg);
            _portrait.SetActive(false);
            _done.gameObject.SetActive(false);
            _skipButton.gameObject.SetActive(false);
            _isSkipGamble = false;
            // Started by name so that StartEndDirection can stop it with the string form of
            // StopCoroutine.
            this.StartCoroutine("RunBg_01");
        }

        /// <summary>
        /// Timeline without a skip: fade in from black and start sound at 0 s, skip enabled at 1 s,
        /// effect and result sound at 2 s, skip disabled and white flash at 4.5 s, effect removed
        /// at 5.5 s, done button and slots at 7 s.
        /// </summary>
        IEnumerator RunBg_01()
        {
            var colFrom_01 = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            var colTo_01 = new Color(0.0f, 0.0f, 0.0f, 0.0f);

            _portrait.SetActive(false);
            _done.gameObject.SetActive(false);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_01, colTo_01, 0.5f, 0);
            // BGM is looked up by object name each time and muted here; ResultGambleDirection sets
            // it back to 0.5.
            _bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            _bgm_01.volume = 0.0f;
            _p_audio = this.transform.GetComponent<AudioSource>();

            _CpBigGambleBg_01.transform.GetComponent<Animator>().Play("ani_CpGamble10_01");
            Util.SOUND.PlaySound(_p_audio, _CpBigGamble_start_01, true);
            yield return new WaitForSeconds(1f);
            _skipButton.gameObject.SetActive(true);
            _isSkipGamble = true;
            yield return new WaitForSeconds(1f);

            // The effect is parented under the background, so if a skip stops this coroutine
            // before the Destroy below, the effect goes when the background is destroyed.
            GameObject creature_eff_01 = ResourceLoader.CreatePrefab("EffectCombat/", "eff_creature_gotcha_01.prefab", _CpBigGambleBg_01.transform);
            creature_eff_01.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
            Util.SOUND.PlaySound(_p_audio, _gacha_result_01, true);
            yield return new WaitForSeconds(2.5f);
            _skipButton.gameObject.SetActive(false);
            _isSkipGamble = false;
            var colFrom_02 = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            var colTo_02 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_02, colTo_02, 0.5f, 0);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo_02, colFrom_02, 0.5f, 1f);
            yield return new WaitForSeconds(1f);
            Destroy(creature_eff_01);
            yield return new WaitForSeconds(1.5f);
            _done.gameObject.SetActive(true);
            // The done button is shown first, so StartEndDirection's guard already passes while
            // the slots fill.
            SetItemPortrait();
        }

        void SecondGambleDirect()
        {
            this.StartCoroutine(RunSecond());
        }

        /// <summary>
        /// Skip path: reuses the existing background, flashes white and plays the second animation,
        /// showing results 2.5 s after the skip.
        /// </summary>
        IEnumerator RunSecond()
        {
            _portrait.SetActive(false);
            _done.gameObject.SetActive(false);
            _skipButton.gameObject.SetActive(false);
            _isSkipGamble = false;
            var colFrom_02 = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            var colTo_02 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom_02, colTo_02, 0.5f, 0);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo_02, colFrom_02, 0.5f, 1f);
            yield return new WaitForSeconds(0.5f);
            _bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            _bgm_01.volume = 0.0f;
            _p_audio = this.transform.GetComponent<AudioSource>();

            _CpBigGambleBg_01.transform.GetComponent<Animator>().Play("ani_CpGamble10_02");
            Util.SOUND.PlaySound(_p_audio, _gacha_result_01, true);
            yield return new WaitForSeconds(2f);
            _done.gameObject.SetActive(true);
            SetItemPortrait();
        }


        /// <summary>
        /// Fills one slot per reward: type 8 rewards get a portrait prefab, while others show an
        /// item sprite and amount.
        /// </summary>
        void SetItemPortrait()
        {
            _portrait.SetActive(true);
            for (int i = 0; i < _creatureList.Count; i++)
            {
                if (_creatureList[i].type == 8) //창조물 처리.
                {
                    _portraitPos[i].SetActive(true);
                    _itemIcon[i].gameObject.SetActive(false);
                    _itemValue[i].gameObject.SetActive(false);
                    // Old children are removed first, so reopening the popup does not pile up
                    // earlier portraits in the slot.
                    UI.RemoveAllChildObject(_portraitPos[i]);
                    IconPortrait obj = ResourceLoader.CreatePrefab("UI", "Portrait.prefab", _portraitPos[i].transform).GetComponent<IconPortrait>();
                    CreatureData data = new CreatureData(_creatureList[i].creature);
                    // The new prefab instance takes the slot's layer, which keeps it on the same
                    // layer as the slot it sits under.
                    obj.gameObject.layer = _portraitPos[i].layer;
                    obj.SetPortrait(data);
                    // Bound by method name, so OpenCreaturePopup must keep that name and its
                    // single CreatureData parameter; parameter 0 carries this slot's data.
                    var eventCall = new EventDelegate(this, "OpenCreaturePopup");
                    eventCall.parameters[0].value = data;
                    obj.SetSlotCallFunc(eventCall);
                }
                else
                {
                    _portraitPos[i].SetActive(false);
                    _itemIcon[i].gameObject.SetActive(true);
                    _itemValue[i].gameObject.SetActive(true);
                    // The reward type is cast to ItemType to pick the sprite, and the amount goes
                    // through UI.AddThousandComma.
                    _itemIcon[i].spriteName = Util.GameContents.GetItemTypeSpriteName((ItemType)_creatureList[i].type, -1);
                    _itemValue[i].text = UI.AddThousandComma(_creatureList[i].value);
                }
            }
        }

        void OpenCreaturePopup(CreatureData data)
        {
            // Opens the shared creature popup in an info layout for the tapped portrait.
            CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
            popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO_NOGETINFO);
        }
        #endregion End Popup Control

        #region Direction Control
        /// <summary>
        /// Called from the skip button and from Escape in Update; it closes the skip window before
        /// switching to RunSecond.
        /// </summary>
        void SkipDirection()
        {
            //Skip할 때는 다시 플레그를 false로 변경합니다.
            _isSkipGamble = false;
            _skipButton.gameObject.SetActive(false);
            // Stops RunBg_01 at whatever step it reached, so none of its later waits or UI changes
            // run.
            StopAllCoroutines();
            SecondGambleDirect();
        }

        /// <summary>
        /// 진행중인 연출을 종료합니다.
        /// </summary>
        void StartEndDirection()
        {
            // Ends only once results are shown, so neither the button nor Escape can cut the intro
            // short.
            if(_done.gameObject.activeSelf == false)
            {
                return;
            }
            StopCoroutine("RunBg_01");
            StartCoroutine("ResultGambleDirection");
        }

        /// <summary>
        /// 결과 종료 연출
        /// </summary>
        IEnumerator ResultGambleDirection()
        {
            // Hides all controls and closes the skip window so no input can restart a sequence
            // during the exit.
            _portrait.SetActive(false);
            _done.gameObject.SetActive(false);
            _skipButton.gameObject.SetActive(false);
            _isSkipGamble = false;
            AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            var colFrom = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            var colTo = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            // White flash: after the 0.5 s wait the screen is at full white, and the BGM change
            // and background removal happen then.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0);
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            bgm_01.volume = 0.5f;
            Destroy(_CpBigGambleBg_01);
            yield return new WaitForSeconds(0.5f);
            // Closes 1 s after the done press, by way of the override below.
            ClosePopup();
        }



        /// <summary>
        /// Clears the back-key block set in OpenDirection before the base popup closes.
        /// </summary>
        public override void ClosePopup()
        {
            ContentsViewBase._backController.isNotBackKey = false;
            base.ClosePopup();
        }

        /// <summary>
        /// Shows all rewards in the large portrait popup at slot index i: entries cast to
        /// ItemType.Creature use their table id, others use a sprite and amount.
        /// </summary>
        public void OpenPortraitPopup()
        {
            PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
            popup.OpenPopup(false);
            popup.SetPopupLabel("Title_CpGacha", "Cont_CpGachaResult", string.Empty, false);


            ItemType type = ItemType.None;
            for (int i = 0; i < _creatureList.Count; i++)
            {
                type = (ItemType)_creatureList[i].type;
                if (type == ItemType.Creature)
                {
                    popup.SetPortraitFromTable(_creatureList[i].creature.creature_data_id, i);
                }
                else
                {
                    string spriteName = Util.GameContents.GetItemTypeSpriteName(type, -1);
                    popup.SetSlotFromSprite(Util.GameContents.GetItemTypeSpriteName(type, -1), _creatureList[i].value, i, null);
                }
            }
        }
        #endregion
    }
}
