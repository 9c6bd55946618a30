namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Base of every popup, and the registry of the scene's popups. InitializePopupBase keys the
    /// popups under one parent by the number their names begin with (PopupUINo); GetPopup hands
    /// them out. A popup initializes itself on its first OpenPopup and reads its parts then; parts
    /// 99 (the cancel button, which closes it) and 98 (a cost label) are common to all popups and
    /// optional.
    /// </summary>
    public abstract partial class PopupBase : NetBehaviour
    {
        public enum ButtonType
        {
            Cancel = 99,
        }

        private const int CostValuePart = 98;

        private static Dictionary<int, PopupBase> _popupList = new Dictionary<int, PopupBase>();
        private static List<PopupBase> _openPopupList = new List<PopupBase>();
        private static PopupBase _current = null;

        /// <summary>
        /// While false the achievement direction waits; a mix direction clears it when another mix
        /// follows at once.
        /// </summary>
        public static bool _isNotCheckAchievementDirection = true;

        private bool _isInitialize = false;
        private bool _isOpen = false;
        private Dictionary<int, GameObject> _parts = new Dictionary<int, GameObject>();
        private List<AttachUIBase> _attachedUI = new List<AttachUIBase>();
        private EventDelegate.Callback _closeAfterFunc = null;

        protected UIButton _cancelButton = null;
        protected UILabel _costValue = null;

        /// <summary>
        /// The popup opened last.
        /// </summary>
        public static PopupBase current
        {
            get { return _current; }
        }

        public static bool isOpenPopup
        {
            get { return 0 < _openPopupList.Count; }
        }

        public bool isOpen
        {
            get { return _isOpen; }
        }

        protected Dictionary<int, GameObject> parts
        {
            get { return _parts; }
        }

        public abstract void OnInitialize();

        public static void InitializePopupBase(GameObject popupParent)
        {
            _openPopupList.Clear();
            _popupList = UI.GetUIChildList<PopupBase>(popupParent);

            foreach (PopupBase popup in _popupList.Values)
            {
                popup.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Forgets the registry and the open popups when the scene that holds them goes.
        /// </summary>
        public static void DestroyAllView()
        {
            _popupList.Clear();
            _openPopupList.Clear();
            _current = null;
        }

        public static PopupBase GetPopup(PopupUINo no)
        {
            return _popupList[(int)no];
        }

        public static T GetPopup<T>(PopupUINo no) where T : PopupBase
        {
            return (T)_popupList[(int)no];
        }

        public static void CloseAllPopup()
        {
            foreach (PopupBase popup in _openPopupList.ToArray())
            {
                popup.ClosePopup();
            }
        }

        public static void CloseLastPopup()
        {
            if (isOpenPopup)
            {
                _openPopupList[_openPopupList.Count - 1].ClosePopup();
            }
        }

        /// <summary>
        /// isIndependent only set how the original drew the popup over the others, and nothing is
        /// drawn headless: every open popup is stacked the same way.
        /// </summary>
        public virtual void OpenPopup(bool isIndependent)
        {
            if (false == _isInitialize)
            {
                InitPopup();
            }

            gameObject.SetActive(true);
            _isOpen = true;
            _current = this;

            _openPopupList.Remove(this);
            _openPopupList.Add(this);
        }

        /// <summary>
        /// Hides the popup, gives back its attached parts, then runs the close-after function once.
        /// </summary>
        public virtual void ClosePopup()
        {
            if (false == _isOpen)
            {
                return;
            }

            _isOpen = false;
            _openPopupList.Remove(this);
            gameObject.SetActive(false);

            foreach (AttachUIBase attachUI in _attachedUI)
            {
                attachUI.Detach();
            }

            _attachedUI.Clear();

            EventDelegate.Callback closeAfterFunc = _closeAfterFunc;
            _closeAfterFunc = null;

            if (null != closeAfterFunc)
            {
                closeAfterFunc();
            }
        }

        public void SetCloseAfterFunc(EventDelegate.Callback func)
        {
            _closeAfterFunc = func;
        }

        public void HideCancelButton(bool isHide)
        {
            _cancelButton.gameObject.SetActive(!isHide);
        }

        public UIButton GetBasePartsButton(ButtonType type)
        {
            return _cancelButton;
        }

        public AttachUIBase AddAttachUI(AttachUINo uiNo, Transform parentTrs)
        {
            AttachUIBase attachedUI = AttachUIBase.GetAttachUI(uiNo);

            if (false == _attachedUI.Contains(attachedUI))
            {
                _attachedUI.Add(attachedUI);
            }

            attachedUI.Attach(parentTrs);
            return attachedUI;
        }

        protected T GetPart<T>(System.Enum partEnum) where T : Object
        {
            return GetPart<T>(System.Convert.ToInt32(partEnum));
        }

        /// <summary>
        /// The part's GameObject, or its T component; null when the popup has no such part.
        /// </summary>
        protected T GetPart<T>(int partIndex) where T : Object
        {
            if (false == _parts.ContainsKey(partIndex))
            {
                return null;
            }

            if (typeof(T) == typeof(GameObject))
            {
                return _parts[partIndex] as T;
            }

            return _parts[partIndex].GetComponent(typeof(T)) as T;
        }

        private void InitPopup()
        {
            _isInitialize = true;
            _parts = UI.GetUIChildList<GameObject>(gameObject);

            _cancelButton = GetPart<UIButton>((int)ButtonType.Cancel);
            _costValue = GetPart<UILabel>(CostValuePart);

            if (null != _cancelButton)
            {
                EventDelegate.Add(_cancelButton.onClick, ClosePopup);
            }

            OnInitialize();
        }
    }
}
