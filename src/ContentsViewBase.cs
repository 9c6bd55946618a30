/*
 * Runs a set of content screens hosted under one shared layout root. InitializeViewBase stores
 * that root, finds a popup under "UI Root", collects the views under the content parent, hides
 * them all and opens the one under key 1. OpenView closes the current view, records it as previous
 * and makes itself current. It also updates the tab icon and title frame and keeps an ordered list
 * of open views, which a main view resets. CloseView hides the view and detaches the pieces it
 * borrowed from a static pool that InitializeAttachUI fills. All views share this static state, so
 * both initializers must run before GetView, GetAttachUI or AddAttachUI.
 */
namespace Creatures
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// ContentsView의 기반 클래스.
    /// 모든 ContentsView는 이 클래스를 상속받아야 한다.
    /// 모든 View는 최초 실행시 이 클래스를 기준으로 동적으로 생성된다.
    /// </summary>
    public abstract class ContentsViewBase : NetBehaviour
    {
        // 이 View의 현재 상태 보존
        private bool _isInitialize = false;
        
        /// <summary>
        /// Called once from InitView after parts and viewNo are set, so an override can already use
        /// GetPart and viewNo.
        /// </summary>
        public abstract void OnInitialize();

        /// <summary>
        /// Child objects keyed by index as UI.GetUIChildList returns them; the first InitView
        /// replaces this empty dictionary.
        /// </summary>
        private Dictionary<int, GameObject> _parts = new Dictionary<int, GameObject>();
        /// <summary>
        /// Pieces this view has taken from the shared pool; CloseView detaches and forgets them.
        /// </summary>
        private List<AttachUIBase> _attachedUI = new List<AttachUIBase>();

        /// <summary>
        /// Null until InitializeViewBase fills it, and DestroyAllView sets it back to null so the
        /// next InitializeViewBase collects the views again; lookups use (int)ViewNo.
        /// </summary>
        private static Dictionary<int, ContentsViewBase> _contentsViewList = null;
        private static Dictionary<int, AttachUIBase> _attachUIList = null;

        private static ContentsViewBase _currentView = null;
        private static ContentsViewBase _previousView = null;

        /// <summary>
        /// Views in the order they were last opened; a reopened view moves to the end and
        /// MainUIView is never added.
        /// </summary>
        private static List<ContentsViewBase> _openViewList = new List<ContentsViewBase>();
        private static bool _isAddTempView = false;

        protected static LayoutRoot _layoutRoot = null;

        // 팝업용 뷰
        public static WebViewPopup _webViewPopup = null;

        private ViewNo _viewNo = ViewNo.None;

        /// <summary>
        /// Each layout accessor returns null until InitializeViewBase has stored a layout root, so
        /// callers check for null first.
        /// </summary>
        public static BackButtonController _backController
        {
            get
            {
                if (null == _layoutRoot)
                {
                    return null;
                }

                return _layoutRoot.backbuttonController;
            }
        }

        public static CreatureFormationView _creatureFormationView
        {
            get
            {
                if (null == _layoutRoot)
                {
                    return null;
                }

                return _layoutRoot.creatureFormationView;
            }
        }

        public static ContentsTabView _tabView
        {
            get
            {
                if (null == _layoutRoot)
                {
                    return null;
                }

                return _layoutRoot.tabView;
            }
        }

        public static TopUserInfoView _topUserInfo
        {
            get
            {
                if (null == _layoutRoot)
                {
                    return null;
                }

                return _layoutRoot.topUserView;
            }
        }

        public static ContentsFrame _contentsFrame
        {
            get
            {
                if (null == _layoutRoot)
                {
                    return null;
                }

                return _layoutRoot.contentsFrame;
            }
        }

        public static ChattingView _chatView
        {
            get
            {
                if (null == _layoutRoot)
                {
                    return null;
                }

                return _layoutRoot.chatView;
            }
        }

        public static ContentsViewBase currentView
        {
            get
            {
                return _currentView;
            }
        }

        public static ContentsViewBase previousView
        {
            get
            {
                return _previousView;
            }
        }


        public static List<ContentsViewBase> openViewList
        {
            get 
            {
                return _openViewList;
            }
            set
            {
                _openViewList = value; 
            }
        }

        public static bool isAddTempView
        {
            get
            {
                return _isAddTempView;
            }
            set
            {
                _isAddTempView = value;
            }
        }

        protected Dictionary<int, GameObject> parts
        {
            get
            {
                return _parts;
            }
        }

        public ViewNo viewNo
        {
            get
            {
                return _viewNo;
            }
        }

        /// <summary>
        /// WittyTalk을 띄운다.
        /// </summary>
        public void OpenDialogBox()
        {
            MonoSingleton<DialogPopup>.instance.OpenDialogBox();
        }

        private void InitView()
        {
            if (_isInitialize)
            {
                return;
            }


            // When no view is current yet, this view becomes current here; the OpenView that
            // called InitView then runs CloseView on it and records it as previous before
            // activating it again.
            if (null == _currentView)
            {
                _currentView = this;
            }

            _parts = UI.GetUIChildList<GameObject>(gameObject);
            _isInitialize = true;
            

            // ViewNo
            string[] viewName = gameObject.name.Split('_');
            
            // 헤더에 번호가 붙지 않는 View 는 ViewNo.None 이 된다.
            if (viewName.Length > 1)
            {
                // A name such as "31_Shop" gives ViewNo 31, and a name with no underscore keeps
                // ViewNo.None; the first segment must be numeric or Convert.ToInt32 throws.
                _viewNo = (ViewNo)System.Convert.ToInt32(viewName[0]);
            }

            OnInitialize();
        }

        public virtual void OpenView()
        {
            // Reopening the current view does nothing, so the open list order and tab selection
            // stay as they are.
            if (this == _currentView)
            {
                return;
            }

            if (false == _isInitialize)
            {
                InitView();
            }

            if (null != _currentView)
            {
                // The old view is hidden and its attached pieces detached before this one is
                // activated.
                _currentView.CloseView();
                _previousView = _currentView;
            }
            _currentView = this;

            if (null != _tabView && viewNo != ViewNo.None)
            {
                _tabView.SetSelectIcon(_viewNo);
            }
            

            // Numbers whose ones digit is 1 count as main views, e.g. 1, 21 or 31; opening one
            // clears the list, so it holds only views opened since the last main view.
            bool isMainView = (int)viewNo % 10 == 1;
            if (isMainView)
            {
                _openViewList.Clear();
            }

            if (false == _openViewList.Contains(this))
            {
                if(_viewNo != ViewNo.MainUIView)
                _openViewList.Add(this);
            }
            else if(_viewNo != ViewNo.MainUIView)
            {
                // Removing and adding again moves the view to the end, keeping the most recent
                // view last.
                _openViewList.Remove(this);
                _openViewList.Add(this);
            }

            gameObject.SetActive(true);

            if (null != _contentsFrame)
            {
                // The title key is "Mid_" plus the enum name, e.g. ViewNo.Creature gives
                // "Mid_Creature".
                _contentsFrame.OpenTitleFrame("Mid_" + _viewNo.ToString(), (int)_viewNo);
            }
            

            if (null != _backController)
            {
                _backController.SetBackButtonEvent(null);
            }
        }

        public virtual void CloseView()
        {
            // Unity's == reports a destroyed object as null, so CloseView on a destroyed view
            // returns here.
            if (null == this)
            {
                return;
            }

            if (null != gameObject)
            {
                gameObject.SetActive(false);
            }

            if (null != _attachedUI)
            {
                foreach (AttachUIBase attachUI in _attachedUI)
                {
                    attachUI.Detach();
                }

                // Cleared after detaching, so the next opening starts with no pieces until
                // AddAttachUI adds them again.
                _attachedUI.Clear();
            }
        }
        
        protected T GetPart<T>(System.Enum partEnum) where T : UnityEngine.Object
        {
            // The enum goes through its integer value, so its members must match the indices
            // GetUIChildList assigned.
            return GetPart<T>(System.Convert.ToInt32(partEnum));
        }

        protected T GetPart<T>(int partIndex) where T : UnityEngine.Object
        {
            T obj = null;

            // An unknown index returns null instead of throwing.
            if (false == parts.ContainsKey(partIndex))
            {
                return null;
            }

            // A GameObject request returns the child itself; any other type goes through
            // GetComponent and is null when the child lacks that component.
            if (typeof(T) == typeof(GameObject))
            {
                obj = _parts[partIndex] as T;
            }
            else
            {
                obj = _parts[partIndex].GetComponent(typeof(T)) as T;
            }

            return obj;
        }

        public virtual AttachUIBase AddAttachUI(AttachUINo uiNo, Transform parentTrs)
        {
            // GetAttachUI throws when uiNo is not in the pool. A piece attached twice is listed
            // once, but Attach still runs each time with the new parent.
            AttachUIBase attachedUI = GetAttachUI(uiNo);
            
            if (false == _attachedUI.Contains(attachedUI))
            {
                _attachedUI.Add(attachedUI);
            }

            attachedUI.Attach(parentTrs);
            return attachedUI;
        }

        public void OnDestroy()
        {
            if (null != _contentsViewList)
            {
                // Does nothing when DestroyAllView has already dropped the registry.
                _contentsViewList.Remove((int)viewNo);
            }
        }

        public static void InitializeAttachUI(GameObject attachUIParent)
        {
            if (null != _attachUIList)
            {
                _attachUIList.Clear();
            }

            // Replaces the old pool; every piece starts hidden until a view attaches it.
            _attachUIList = UI.GetUIChildList<AttachUIBase>(attachUIParent);

            foreach (AttachUIBase attachUI in _attachUIList.Values)
            {
                attachUI.gameObject.SetActive(false);
            }

            AttachUIBase.InitializeAttachUI(attachUIParent);
        }

        public static void InitializeViewBase(LayoutRoot layoutRoot)
        {
			
            _layoutRoot = layoutRoot;
			// Both lookups must succeed; a missing "UI Root" or "WebViewPopup" leaves null and the
			// following line throws.
			var root = GameObject.Find ("UI Root");
			Transform web = root.transform.FindChild ("WebViewPopup");
			_webViewPopup = web.GetComponent<WebViewPopup>();
           

            _openViewList.Clear();

            // Views are collected only on the first call, or the first call after DestroyAllView;
            // later calls keep the registry and open no view.
            if (null == _contentsViewList)
            {
                _contentsViewList = UI.GetUIChildList<ContentsViewBase>(_layoutRoot.contentsViewParent);

                foreach (ContentsViewBase contentsView in _contentsViewList.Values)
                {
                    contentsView.gameObject.SetActive(false);
                }

                // Key 1 must exist; OpenView also initializes that view.
                _contentsViewList[1].OpenView();
            }
        }

        public static void DestroyAllView()
        {
            // Only views in the open list are closed; the others are just dropped with the
            // registry, and _previousView keeps its value.
            foreach (ContentsViewBase view in _openViewList)
            {
                view.CloseView();
            }

            _openViewList.Clear();
            _currentView = null;

            if (null != _contentsViewList)
            {
                _contentsViewList.Clear();
                _contentsViewList = null;
            }
        }

        public static ContentsViewBase GetView(ViewNo no)
        {
            // Throws when the number is not registered, or when the registry is null before
            // InitializeViewBase or after DestroyAllView.
            return _contentsViewList[(int)no];
        }

        public static T GetView<T>(ViewNo no) where T : ContentsViewBase
        {
            // The cast throws when the registered view is not of type T.
            return (T)_contentsViewList[(int)no];
        }

        public static AttachUIBase GetAttachUI(AttachUINo no)
        {
            return _attachUIList[(int)no];
        }

        protected void EnterCreatureInven()
        {
            // Throws unless ViewNo.Creature is registered as a CreatureContentsView.
            CreatureContentsView view = GetView<CreatureContentsView>(ViewNo.Creature);
            view.OpenView();
        }

        protected void EnterGemShop()
        {
            ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            popup.OpenPopup(ShopCategory.Charge, true);
        }

        public GameObject GetUIGameObject(int number)
        {
           // Unknown numbers give null, as in GetPart.
           return GetPart<GameObject>(number);
        }
    }
}
