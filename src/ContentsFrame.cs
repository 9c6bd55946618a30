/*
 * Builds the shared frame of a content screen: a title bar with an optional help button, a
 * background, and a top row of four or five tab buttons. Initialize caches child objects from
 * UI.GetUIChildList, keyed by the integers the private enums name, and does its lookups only once
 * even though OnEnable calls it on every enable. OpenTitleFrame hides the whole frame and then
 * shows the title and background, so OpenTabFrame must come after it when a screen needs tabs.
 * SetTabdelegate and the icon methods work on the button dictionary that the last OpenTabFrame
 * call loaded, so they must follow it. Tab dictionaries use keys starting at 1, so the icon
 * methods take a zero-based tab index and add one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    /// <summary>
    /// 컨텐츠창에서 공통으로 사용할 타이틀/탭 UI틀
    /// </summary>
    public class ContentsFrame : MonoBehaviour
    {
        /// <summary>
        /// 프레임 하위 오브젝트 개체 enum
        /// </summary>
        private enum FrameType
        {
            /// <summary>
            /// Values are keys into the dictionary that UI.GetUIChildList returns for the frame's
            /// children.
            /// </summary>
            Title = 1,
            ContentsBG = 2,
            TopTab = 3,
        }

        public enum TabParts
        {
            /// <summary>
            /// Each value equals the tab count of its group and is also its key in _buttonGroup.
            /// </summary>
            FourButtonGroup = 4,
            FiveButtonGroup = 5,
        }

        private enum TitleParts
        {
            Title = 1,
            Question = 2,
        }

        private enum TabChilds
        {
            /// <summary>
            /// Key of the selection highlight among a tab group's children.
            /// </summary>
            Select = 0,
        }

        private Dictionary<int, GameObject> _frameDic;
        private GameObject _titleObj;
        private GameObject _contentsBgObj;
        private GameObject _toptabObj;

        private UILocalize _title;
        private UIButton _question;

        private string _helpPopupTitle = string.Empty;
        private string _helpPopupDesc = string.Empty;
        /// <summary>
        /// Children of the top tab object, where keys 4 and 5 select the four- and five-button
        /// groups.
        /// </summary>
        private Dictionary<int, GameObject> _buttonGroup = new Dictionary<int, GameObject>();
        /// <summary>
        /// Filled by OpenTabFrame; the code reads keys 1 to Count, one per tab, so tab index i is
        /// key i+1.
        /// </summary>
        private Dictionary<int, UIButton> _tabButtonList = new Dictionary<int, UIButton>();
        private Dictionary<int, UILocalize> _tabLabelList = new Dictionary<int, UILocalize>();
        private GameObject _tabSelectSprite;

        private bool _isInitialize;

        public void Initialize()
        {
            // The guard stops repeated OnEnable calls from redoing the child lookups and adding
            // the help click handler again.
            if (_isInitialize)
                return;

            _frameDic = UI.GetUIChildList<GameObject>(gameObject);
            _titleObj = _frameDic[(int)FrameType.Title];
            _contentsBgObj = _frameDic[(int)FrameType.ContentsBG];
            _toptabObj = _frameDic[(int)FrameType.TopTab];

            Dictionary<int, GameObject> titleObjList = UI.GetUIChildList<GameObject>(_titleObj);
            _title = titleObjList[(int)TitleParts.Title].GetComponent<UILocalize>();
            _question = titleObjList[(int)TitleParts.Question].GetComponent<UIButton>();
            // The help popup shows whatever texts OpenTitleFrame last stored, not values fixed at
            // this point.
            EventDelegate.Add(_question.onClick, OpenHelpPopup);

            _buttonGroup = UI.GetUIChildList<GameObject>(_toptabObj);

			MonoSingleton<TutorialHandler>.instance.Initialize ();

			_isInitialize = true;
        }

        public void OnEnable()
        {
            Initialize();
        }

        /// <summary>
        /// 컨텐츠창에 타이틀 부분만 표시하여 엽니다.
        /// </summary>
        public void OpenTitleFrame(string title, int viewNo)
        {
            // Also hides the tab row, so any tabs from a previous screen disappear until
            // OpenTabFrame runs again.
            CloseFrame();

            _titleObj.SetActive(true);
            _contentsBgObj.SetActive(true);

            _title.value = title;

            // A guide table value of 1 shows the help button; any other value hides it and clears
            // both help texts, so the popup cannot show another view's guide.
            if (TableGameContentsViewSetting.GetGuideBtnActivate(viewNo) == 1)
            {
                _question.gameObject.SetActive(true);

                _helpPopupTitle = TableGameContentsViewSetting.GetGameGuideTitle(viewNo);
                _helpPopupDesc = TableGameContentsViewSetting.GetGameGuideDescription(viewNo);
            }
            else
            {
                _question.gameObject.SetActive(false);

                _helpPopupTitle = string.Empty;
                _helpPopupDesc = string.Empty;
            }
        }

        /// <summary>
        /// 타이틀 제목을 바꿉니다.
        /// </summary>
        public void ResetTitleLabel(string title)
        {
            _title.value = title;
        }

        public void DisableBackground()
        {
            _contentsBgObj.SetActive(false);
        }

        /// <summary>
        /// 컨텐츠창에 탭부분을 탭 갯수와 각 탭이름을 넣어 표시합니다.
        /// </summary>
        public void OpenTabFrame(int selectTabNo, params string[] titles)
        {
            _toptabObj.SetActive(true);

            int tab = titles.Length;
            // Only exactly five titles pick the five-button group; any other count, for example 3,
            // sets tab to 4 and uses the four-button group, with unused buttons hidden below.
            if (tab == (int)TabParts.FiveButtonGroup)
            {
                _buttonGroup[(int)TabParts.FourButtonGroup].SetActive(false);
                _buttonGroup[(int)TabParts.FiveButtonGroup].SetActive(true);
            }
            else
            {
                tab = (int)TabParts.FourButtonGroup;
                _buttonGroup[(int)TabParts.FourButtonGroup].SetActive(true);
                _buttonGroup[(int)TabParts.FiveButtonGroup].SetActive(false);
            }

            
            // Child key 0 of the chosen group is the selection sprite, which the loop below moves
            // onto the selected tab.
            _tabSelectSprite = UI.GetUIChildList<GameObject>(_buttonGroup[tab])[(int)TabChilds.Select];

            _tabButtonList.Clear();
            // The dictionary is replaced by the chosen group's buttons, so later delegate and icon
            // calls act on this group only.
            _tabButtonList = UI.GetUIChildList<UIButton>(_buttonGroup[tab]);

            _tabLabelList.Clear();
            _tabLabelList = UI.GetUIChildList<UILocalize>(_buttonGroup[tab]);

            
            // Example with 3 titles in the four-button group: ii 0 to 2 show keys 1 to 3 and set
            // their labels, and ii 3 hides key 4. The sprite moves only when selectTabNo matches a
            // shown tab; otherwise it keeps its old position.
            for (int ii = 0; ii < _tabButtonList.Count; ++ii)
            {
                if (titles.Length <= ii)
                {
                    _tabLabelList[ii + 1].gameObject.SetActive(false);
                    _tabButtonList[ii + 1].gameObject.SetActive(false);
                    continue;
                }

                if (ii == selectTabNo)
                    _tabSelectSprite.transform.localPosition = _tabButtonList[ii + 1].transform.localPosition;

                _tabLabelList[ii + 1].gameObject.SetActive(true);
                _tabButtonList[ii + 1].gameObject.SetActive(true);
                _tabLabelList[ii + 1].value = titles[ii];

            }

            // New icons are cleared on every tab, and RefreshNewIconAllInventory refills them only
            // when the first tab is selected.
            AllHideNewIcon();
            if (selectTabNo == 0)
                RefreshNewIconAllInventory();
        }

        /// <summary>
        /// 각 탭별 발생시킬 이벤트를 설정합니다. 
        /// } 설정할 탭 갯수만큼 설정해줘야 합니다.
        /// </summary>
        public void SetTabdelegate(params EventDelegate.Callback[] callbacks)
        {
            // callbacks[ii] goes to button key ii+1; each click list is cleared first, so calling
            // again replaces the handlers instead of adding more.
            for (int ii = 0; ii < callbacks.Length; ++ii)
            {
                _tabButtonList[ii + 1].onClick.Clear();
                _tabButtonList[ii + 1].onClick.Add(new EventDelegate(callbacks[ii]));
            }
        }

        /// <summary>
        /// 컨텐츠창을 닫습니다.
        /// </summary>
        public void CloseFrame()
        {
            _titleObj.gameObject.SetActive(false);
            _contentsBgObj.SetActive(false);
            _toptabObj.gameObject.SetActive(false);
        }

        void OpenHelpPopup()
        {
            HelpPopup popup = PopupBase.GetPopup(PopupUINo.HelpPopup) as HelpPopup;

            popup.OpenPopup(false);
            popup.SetPopup(_helpPopupTitle, _helpPopupDesc);
        }

        public UIButton GetTabButtonByIndex(int index)
        {
            // The index is used as the dictionary key directly, so the first tab is 1, unlike the
            // zero-based ShowNewIcon.
            return _tabButtonList[index];
        }

        #region NEW ICON

        public void RefreshNewIconAllInventory()
        {
            // Only the listed inventory, creature and mail views get badges; in any other view the
            // icons stay as they are. Tab order is creature 0, weapon 1, protection 2, accessory
            // 3, rune 4.
            switch (ContentsViewBase.currentView.viewNo)
            {
                case ViewNo.WeaponInventory:
                case ViewNo.ProtectionInventory:
                case ViewNo.AccessoryInventory:
                case ViewNo.RuneInventory:
                case ViewNo.Creature:
                case ViewNo.Mail:
                    if (GSingleton<StorageUser>.instance.newCreatureList.Count > 0)
                        ShowNewIcon(0);
                    if (GSingleton<StorageUser>.instance.newWeaponList.Count > 0)
                        ShowNewIcon(1);
                    if (GSingleton<StorageUser>.instance.newProtectionList.Count > 0)
                        ShowNewIcon(2);
                    if (GSingleton<StorageUser>.instance.newAccesaryList.Count > 0)
                        ShowNewIcon(3);
                    if (GSingleton<StorageUser>.instance.newRuneList.Count > 0)
                        ShowNewIcon(4);

                    RefreshFullIconInventory();
                    break;
            }
        }

        public void RefreshFullIconInventory()
        {
            // Each full icon is set both on and off, so a tab's marker clears once that inventory
            // is no longer over its limit.
            if (GSingleton<StorageUser>.instance.IsInvenOver(InventoryType.CreatureInv))
                ShowFullIcon(0, true);
            else
                ShowFullIcon(0, false);

            if (GSingleton<StorageUser>.instance.IsInvenOver(InventoryType.WeaponInv))
                ShowFullIcon(1, true);
            else
                ShowFullIcon(1, false);

            if (GSingleton<StorageUser>.instance.IsInvenOver(InventoryType.ProtectionInv))
                ShowFullIcon(2, true);
            else
                ShowFullIcon(2, false);

            if (GSingleton<StorageUser>.instance.IsInvenOver(InventoryType.AccessoryInv))
                ShowFullIcon(3, true);
            else
                ShowFullIcon(3, false);

            if (GSingleton<StorageUser>.instance.IsInvenOver(InventoryType.RuneInv))
                ShowFullIcon(4, true);
            else
                ShowFullIcon(4, false);

        }

        public void ShowNewIcon(int value)
        {
            // The check admits values 0 to Count-1, matching keys 1 to Count; child 0 of a tab
            // button is its new icon.
            if (value < _tabButtonList.Count)
                UI.GetUIChildList<GameObject>(_tabButtonList[value + 1].gameObject)[0].SetActive(true);
        }

        public void HideNewIcon(int value)
        {
            if (value < _tabButtonList.Count)
                UI.GetUIChildList<GameObject>(_tabButtonList[value + 1].gameObject)[0].SetActive(false);
        }

        public void AllHideNewIcon()
        {
            // Loops over keys 1 to Count, covering every tab of the current group.
            for (int ii = 1; ii < _tabButtonList.Count + 1; ++ii)
                UI.GetUIChildList<GameObject>(_tabButtonList[ii].gameObject)[0].SetActive(false);
        }


        public void ShowFullIcon(int value, bool isActive)
        {
            // Child 1 of a tab button is the inventory-full marker, unlike child 0 used for the
            // new icon.
            if (value < _tabButtonList.Count)
                UI.GetUIChildList<GameObject>(_tabButtonList[value + 1].gameObject)[1].SetActive(isActive);
        }

        public void AllHideFullIcon()
        {
            for (int ii = 1; ii < _tabButtonList.Count + 1; ++ii)
                UI.GetUIChildList<GameObject>(_tabButtonList[ii].gameObject)[1].SetActive(false);
        }

        #endregion

    }
}
