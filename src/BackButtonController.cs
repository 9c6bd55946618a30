using System.Collections.Generic;
using Creatures;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// 컨텐츠 화면간 이동을 위한 백버튼을 가지고 있는 클래스
    /// </summary>
    public class BackButtonController : MonoBehaviour
    {
        private UIButton _backButton; // 컨텐츠 화면 전환용 백 버튼
        private Transform _backSpriteGroup;
        private bool _isInitialize;
        private bool _isOpenWebView;
        private bool _isNotBackKey; //백버튼 막는 예외 함수에서 체크
        private bool _isNaverBackKey; //네이버 미니앱 

        private AudioSource _audioSource;

        public AudioClip _backButtonClick;

        private EventDelegate.Callback _backDelegate;
        private BACKKEY_STATE _backbuttonState;
        private List<EventDelegate> _backCallFuncs = new List<EventDelegate>();
        private bool _isEnableBackbutton = true;		// 안드로이드 백 버튼 처리/기기의 뒤로가기 버튼

        public bool isNotBackKey { get { return _isNotBackKey; } set { _isNotBackKey = value; } }
        public bool isNaverBackKey { get { return _isNaverBackKey; } set { _isNaverBackKey = value; } }

        public bool isOpenWebView { get { return _isOpenWebView; } set { _isOpenWebView = value; } }

        public void SetBackDelegate(EventDelegate.Callback func)
        {
            _backDelegate = func;
        }

		public void Initialize()
		{
			Util.LOG.DebugUI("Init BackButton");

			if(_isInitialize)
				return;

			_backButton = GetComponent<UIButton>();
			_backSpriteGroup = UI.GetUIChildList<Transform>(gameObject)[0];

			_backButton.onClick.Clear();
			EventDelegate.Add(_backButton.onClick, OnBackButton);

			_audioSource = GetComponent<AudioSource>();

            SetBackButtonEvent();
        }

        void OnDestroy()
        {
            SetBackButtonEvent();
        }

        // 백버튼(ESC)
        #if UNITY_ANDROID || UNITY_EDITOR || UNITY_IPHONE
        public void Update()
		{
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (Input.GetKeyDown (KeyCode.Escape))
				{
					if(isNaverBackKey)
						return;

					if(!CheckBackButtonState())
						return;

					if (_backDelegate != null)
						_backDelegate();
					else
						OnBackButton();
				}
			}
		}
        #endif

		// 백버튼 로직 :
		// 팝업이 열려있다면 팝업을 닫는다.
		// 팝업이 열려있지 않다면 컨텐츠 뷰간의 전환/매칭중일경우 팝업을 닫는다.
		public void OnBackButton()
		{			
			Util.SOUND.PlaySound (_audioSource, _backButtonClick);

			if(MonoSingleton<WaitCollider>.instance.gameObject.activeSelf)
				return;

			if(isNotBackKey)
			{
				if(_backDelegate != null)
					_backDelegate();
				return;
			}

			if(MonoSingleton<WebViewPopupList>.instance.isOpenWebView)
			{
				MonoSingleton<WebViewPopupList>.instance.CloseWebViewList();
				return;
			}

			if(PopupBase.isOpenPopup)
			{
				if(PopupBase.GetPopup(PopupUINo.SearchPopup).isOpen)
					PopupBase.GetPopup(PopupUINo.SearchPopup).GetComponent<SearchPopup>().MatchingCancel();
				else
					PopupBase.CloseLastPopup();
			}
			else
			{
                if(0 < _backCallFuncs.Count)
                {
                    for(int ii=0; ii<_backCallFuncs.Count; ++ii )
                        _backCallFuncs[ii].Execute();
                }
                else
                {
                    if (ContentsViewBase.currentView.viewNo == ViewNo.MainUIView)
                    {
                        if (CreaturesConfig.serviceNation == ServiceNations.KOR)
                        {
                            if(string.IsNullOrEmpty(GSingleton<StorageUser>.instance.closePopupWebURL))
                            {
                                GlobalSystemPopup.OpenPopup();
                                GlobalSystemPopup.SetPopup("Title_CloseGame", "Cont_CloseGame", true);
                                GlobalSystemPopup.SetConfirmationFunc(Application.Quit);
                            }
                            else if(ContentsViewBase._webViewPopup.isOpenWebView)
                            {
                                ContentsViewBase._webViewPopup.CloseWebView();
                            }
                            else
                            {
                                ContentsViewBase._webViewPopup.OpenWebPage("Title_CloseGame", GSingleton<StorageUser>.instance.closePopupWebURL, 480, 800, WebViewType.ClosePopup, null, -1);
                            }
                        }
                        else
                        {
                            GlobalSystemPopup.OpenPopup();
                            GlobalSystemPopup.SetPopup("Title_CloseGame", "Cont_CloseGame", true);
                            GlobalSystemPopup.SetConfirmationFunc(Application.Quit);
                        }
                        return;
                    }

                    if (ContentsViewBase.isAddTempView)
                        ContentsViewBase.isAddTempView = false;

                    ContentsViewBase.openViewList.RemoveAt(ContentsViewBase.openViewList.Count - 1);

                    if (0 < ContentsViewBase.openViewList.Count)
                    {
                        ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].OpenView();

                        if (ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].viewNo == ViewNo.Creature)
                        {
                            if (Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetCreatureDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo));
                                Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
                            }
                            else if (Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo), true);
                                Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo = -1;
                            }
                        }
                        else if (ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].viewNo == ViewNo.WeaponInventory)
                        {
                            if (Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetCreatureDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo));
                                Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
                            }
                            else if (Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo), true);
                                Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo = -1;
                            }
                        }
                        else if (ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].viewNo == ViewNo.ProtectionInventory)
                        {
                            if (Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetCreatureDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo));
                                Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
                            }
                            else if (Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo), true);
                                Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo = -1;
                            }
                        }
                        else if (ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].viewNo == ViewNo.AccessoryInventory)
                        {
                            if (Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetCreatureDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo));
                                Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
                            }
                            else if (Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo), true);
                                Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo = -1;
                            }
                        }
                        else if (ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].viewNo == ViewNo.RuneInventory)
                        {
                            if (Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetCreatureDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo));
                                Creatures.GSingleton<StorageUser>.instance.lastSelectCreatureNo = -1;
                            }
                            else if (Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo != -1)
                            {
                                (PopupBase.GetPopup(PopupUINo.ItemPopup) as ItemPopup).OpenPopup(
                                    GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo), true);
                                Creatures.GSingleton<StorageUser>.instance.lastSelectItemNo = -1;
                            }
                        }
                    }
                    else
                    {
                        SetBackButtonActive(false);
                        ContentsViewBase.GetView(ViewNo.MainUIView).OpenView();
                    }
                }
			}
		}

        /// <summary>
        /// 백버튼을 사용했을때 발생할 콜백 메서드 설정 ( 단, none 을 사용할 경우 디폴트값으로 변경됩니다 )
        /// </summary>
        /// <param name="funcs">이벤트에 등록할 메서드 예)SetBackButtonEvent(시작함수이름, 동작함수이름, 끝함수이름)</param>
        public void SetBackButtonEvent(params EventDelegate[] funcs)
        {
            _backCallFuncs.Clear();

            if(null == _backButton)
                return;

            if(funcs != null)
            {
                for(int ii=0; ii<funcs.Length; ++ii)
                    _backCallFuncs.Add(funcs[ii]);
            }

            // 보낼 콜백이 없고 기본 뷰가 메인이면
            if(0 >= ContentsViewBase.openViewList.Count && 0 >= _backCallFuncs.Count)
                SetBackButtonActive(false);
            else
                SetBackButtonActive(true);
        }

		public void SetBackButtonActive(bool isValue)
		{
			_backButton.isEnabled = isValue;
			_backSpriteGroup.gameObject.SetActive(isValue);
		}
			
		//------------------------
		// 튜토리얼 체크
		//------------------------

		//튜토리얼 뒤로가기 key 경고메세지 박스
		private void OpenTutorialHelpText(string text)
		{
			CancelInvoke("CloseTutorialHelpText");
			MonoSingleton<TutorialHandler>.instance.OpenTutorialHelpText (text, true, 0.0f, 0.0f);
			Invoke("CloseTutorialHelpText", 3.0f);
		}

		private void CloseTutorialHelpText()
		{
			MonoSingleton<TutorialHandler>.instance.CloseTutorialHelpText ();
		}

		private bool IsRunTutorial()
		{
			if (MonoSingleton<TutorialHandler>.instance.isRunTutorial)
			{
				if (MonoSingleton<TutorialHandler>.instance.IsOpenTutorialArrow ())
					OpenTutorialHelpText (Localization.Get ("tutorialpoint"));
				else
					OpenTutorialHelpText (Localization.Get ("Cont_DoNotUseKey"));

				return true;
			}

			return false;
		}

        public BACKKEY_STATE backbuttonState
        {
            set
            {
                _backbuttonState = value;
            }
        }

        private bool CheckBackButtonState()
        {
            if (MonoSingleton<DialogPopup>.instance.isOpen)
            {
                _backbuttonState = BACKKEY_STATE.DIALOG_OPEN;
            }
            else if (MonoSingleton<TutorialHandler>.instance.isRunTutorial)
            {
                _backbuttonState = BACKKEY_STATE.TUTORIAL_OPEN;

                if (MonoSingleton<TutorialHandler>.instance.IsOpenTutorialArrow())
                {
                    OpenTutorialHelpText(Localization.Get("tutorialpoint"));
                }
                else
                {
                    OpenTutorialHelpText(Localization.Get("Cont_DoNotUseKey"));
                }
            }
            else if (MonoSingleton<TutorialHandler>.instance.IsOpenTutorialArrow())
            {
                _backbuttonState = BACKKEY_STATE.TUTORIAL_ARROW_OPEN;
                OpenTutorialHelpText(Localization.Get("tutorialpoint"));
            }

            if(_backbuttonState == BACKKEY_STATE.TUTORIAL_OPEN || _backbuttonState == BACKKEY_STATE.DIALOG_OPEN)
            {
                if(!MonoSingleton<DialogPopup>.instance.isOpen || !MonoSingleton<TutorialHandler>.instance.isRunTutorial)
                    _backbuttonState = BACKKEY_STATE.WAIT;
            }

            switch(_backbuttonState)
            {
                case BACKKEY_STATE.ENABLE:
                    _isEnableBackbutton = true;
                    break;
                case BACKKEY_STATE.DIALOG_OPEN:
                case BACKKEY_STATE.TUTORIAL_OPEN:
                case BACKKEY_STATE.TUTORIAL_ARROW_OPEN:
                case BACKKEY_STATE.DISABLE:
                    _isEnableBackbutton = false;
                    break;
                case BACKKEY_STATE.WAIT:
                    _isEnableBackbutton = false;
                    _backbuttonState = BACKKEY_STATE.ENABLE;
                    break;
            }

            return _isEnableBackbutton;
        }
	}
}
