/*
 * Runs the options screen. OnInitialize looks up each widget by its Parts id and wires the click
 * and change handlers. It then seeds toggle start states from the saved StorageGameOption values
 * and shows or hides buttons by service nation, market platform and the account and info option
 * flags. Each toggle handler skips its first call, then inverts and saves one stored
 * GameOptionState. Quality-mode changes go through a confirmation popup whose close-after callback
 * flips the widget back and rearms the skip flag. Account, logout, coupon, migration-code and info
 * buttons hand off to AccountManager, game-server requests, popups or the shared web view.
 */
using UnityEngine;
using static creatures.Item;
using creatures.Device;

namespace Creatures
{
	public class OptionSettingView : ContentsViewBase
	{
		/// <summary>
		/// Ids passed to GetPart. Values start at 1 and each following member is one higher
		/// (BgmToggleOff = 2 … CreditButton = 26), so inserting a member shifts every later value.
		/// </summary>
		private enum Parts
		{
			BgmToggleOn = 1,
			BgmToggleOff,
			EffectToggleOn,
			EffectToggleOff,
			PushToggleOn,
			PushToggleOff,
			CouponButton,
			AccountButton,
			GuideButton,
			TermButton,
			FAQButton,
			PrivacPolicyButton,
			NewsButton,
			HelpDeskButton,
			Logout,
			GenerateMigration,
			LowEndToggle,
			InfoBackGround,
			SelectLanguage,
			ImgLanguage,
			TitleSelectLanguage,
			AccountTitle,
			AccountUserID,
			LowModeButton,
			HighModeButton,
			CreditButton,
		}

		UIButton _accountButton;

		UIButton _logoutButton;

		UIToggle _bgmSoundToggleOn;
		UIToggle _bgmSoundToggleOff;
		/// <summary>
		/// Each _isInitialize flag starts false so that its handler ignores the first change event;
		/// the handlers set it to true on that first call.
		/// </summary>
		bool _isInitializeBgmToggle = false;
		UIToggle _effectSoundToggleOn;
		UIToggle _effectSoundToggleOff;
		bool _isInitializeEffectToggle = false;
		UIToggle _pushNotifyToggleOn;
		UIToggle _pushNotifyToggleOff;
		bool _isInitializeNotifyToggle = false;
		/// <summary>
		/// Guards OnMenuPositionToggle in the same way as the other toggle flags.
		/// </summary>
		bool _isInitializeMenuToggle = false;

		UIButton _couponButton;
		UIButton _news;
		UIButton _helpDesk;
		UIButton _Terms;
		UIButton _guide;
		UIButton _faq;
		UIButton _privatePolicy;

		UIButton _settingTab;
		string _errorMessage;

		bool _isInitializeOpen = false;
	
		UIButton _generateMigrationCode;

		UIToggle _lowEndToggle;
		bool _isInitializeLowEndToggle = false;

		UISprite _nationalFlagSprite;
		UILabel _accountUserId;


		UIToggle _lowModeButton;
		UIToggle _highModeButton;
		bool _isInitializeModeToggle = false;

		public OptionSettingView()
			:base()
		{
		}

		/// <summary>
		/// Order matters here: all parts are fetched before RefreshAccountButtons,
		/// ApplySavedOptionState and the visibility rules use them, and the visibility rules later
		/// in the method override choices made earlier.
		/// </summary>
		public override void OnInitialize()
		{
			_accountButton = GetPart<UIButton>( Parts.AccountButton );
			EventDelegate.Add(_accountButton.onClick, OnOpenAccountPopup );

			// On iOS, the second UISprite under the account button is switched to
			// "icon_gamecenter" within its current atlas; this needs at least two sprite children.
			if( CreaturesConfig.MarketPlatform == MarketPlatform.IOS )
				Util.ATLAS.ChangeAtlasWithSprite( UI.GetUIChildList<UISprite>( _accountButton.gameObject )[1], UI.GetUIChildList<UISprite>(_accountButton.gameObject)[1].atlas.name, "icon_gamecenter" );	

			_logoutButton = GetPart<UIButton>(Parts.Logout);
			EventDelegate.Add(_logoutButton.onClick, CheckupLogout);				
			
			_bgmSoundToggleOn = GetPart<UIToggle>( Parts.BgmToggleOn );
			// Only the On toggle of each sound or push pair gets a handler. The Off toggle is kept
			// only so ApplySavedOptionState can set its start state.
			EventDelegate.Add(_bgmSoundToggleOn.onChange, OnBgmSoundToggle );			
			_bgmSoundToggleOff = GetPart<UIToggle>( Parts.BgmToggleOff );
			
			_effectSoundToggleOn = GetPart<UIToggle>( Parts.EffectToggleOn );
			EventDelegate.Add(_effectSoundToggleOn.onChange, OnSfxSoundToggle );			
			_effectSoundToggleOff = GetPart<UIToggle>( Parts.EffectToggleOff );
			
			_pushNotifyToggleOn = GetPart<UIToggle>( Parts.PushToggleOn );
			EventDelegate.Add(_pushNotifyToggleOn.onChange, OnPushNotifyToggle );
			_pushNotifyToggleOff = GetPart<UIToggle>( Parts.PushToggleOff );

			_couponButton = GetPart<UIButton>( Parts.CouponButton );
			EventDelegate.Add(_couponButton.onClick, OnCouponButton);						

			_news = GetPart<UIButton>( Parts.NewsButton );
			EventDelegate.Add( _news.onClick, OnNewsButton );
			_helpDesk = GetPart<UIButton>( Parts.HelpDeskButton );
			EventDelegate.Add( _helpDesk.onClick, OnHelpDeskButton );
			_Terms = GetPart<UIButton>( Parts.TermButton );
			EventDelegate.Add( _Terms.onClick, OnTermsButton );
			_guide = GetPart<UIButton>( Parts.GuideButton );
			EventDelegate.Add( _guide.onClick, OnGuideButton);
			_faq = GetPart<UIButton>( Parts.FAQButton );
			EventDelegate.Add( _faq.onClick, OnFAQButton);
			_privatePolicy = GetPart<UIButton>( Parts.PrivacPolicyButton );
			// The privacy-policy button is wired to OnFacebookFanPage, which opens the
			// privacy-policy page.
			EventDelegate.Add( _privatePolicy.onClick, OnFacebookFanPage);

			_generateMigrationCode = GetPart<UIButton>(Parts.GenerateMigration);
			EventDelegate.Add(_generateMigrationCode.onClick, OpenGenerateMigrationCode);

			EventDelegate.Add(GetPart<UIButton>(Parts.CreditButton).onClick, OnOpenCreditPopup);

			_lowEndToggle = GetPart<UIToggle>( Parts.LowEndToggle );
			// The low-end toggle is still wired but hidden below; the low and high mode toggles
			// are shown in its place.
			EventDelegate.Add(_lowEndToggle.onChange , LowEndChangeCheckPopup);

			_lowModeButton = GetPart<UIToggle>(Parts.LowModeButton);
			// Only the low-mode toggle has a handler, so the high-mode toggle's state is changed
			// only alongside it.
			EventDelegate.Add(_lowModeButton.onChange, ModeChangeCheckPopup);

			_highModeButton = GetPart<UIToggle>(Parts.HighModeButton);

			_lowEndToggle.gameObject.SetActive(false);
			_lowModeButton.gameObject.SetActive(true);
			_highModeButton.gameObject.SetActive(true);

			var accountUserIDgo = GetPart<GameObject>(Parts.AccountUserID);
			// Takes the first UILabel under the user-ID object, so that object needs at least one
			// label child.
			_accountUserId = UI.GetUIChildList<UILabel>(accountUserIDgo)[0];
			accountUserIDgo.SetActive(false);
			accountUserIDgo.SetActive(true);
			_accountUserId.text = GSingleton<AccountInfo>.instance.mySnsID.ToString();

			//로그인 or 로그아웃 버튼 리프레쉬 
			RefreshAccountButtons();

			// Sets startsActive rather than value, so the saved states take effect when the
			// toggles start.
			ApplySavedOptionState();

			// With the account option off, the coupon and migration buttons are hidden after
			// RefreshAccountButtons has run. For KOR, the account title is hidden too, but it is
			// shown again on iOS, where the Game Center account button stays.
			if(false == GSingleton<StorageGameOption>.instance.isOnOffOptionAccount)
			{
				_couponButton.gameObject.SetActive(false);
				_generateMigrationCode.gameObject.SetActive(false);
				if(CreaturesConfig.serviceNation == ServiceNations.KOR)
				{
					GetPart<GameObject>(Parts.AccountTitle).SetActive(false);
					if(CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
					{
						GetPart<GameObject>(Parts.AccountTitle).SetActive(true);
					}
				}
			}

			// Every info button is first shown, so the per-nation rules start from a known state.
			// VNM/SEA hide terms and privacy policy, PG hides terms and help desk, and all other
			// nations hide only privacy policy.
			_news.gameObject.SetActive(true);
			_helpDesk.gameObject.SetActive(true);
			_Terms.gameObject.SetActive(true);
			_guide.gameObject.SetActive(true);
			_faq.gameObject.SetActive(true);
			_privatePolicy.gameObject.SetActive(true);
			GetPart<GameObject>(Parts.InfoBackGround).SetActive(true);
			if(CreaturesConfig.serviceNation == ServiceNations.VNM
			   || CreaturesConfig.serviceNation == ServiceNations.SEA)
			{
				_Terms.gameObject.SetActive(false);
				_privatePolicy.gameObject.SetActive(false);	
			}else if(CreaturesConfig.serviceNation == ServiceNations.PG)
			{
				_Terms.gameObject.SetActive(false);
				_helpDesk.gameObject.SetActive(false);	
			}
			else
			{
				_privatePolicy.gameObject.SetActive(false);	
			}

			// The info option flag, when off, overrides the nation rules above and hides every
			// info button and their background.
			if(false == GSingleton<StorageGameOption>.instance.isOnOffOptionInfo)
			{
				_news.gameObject.SetActive(false);
				_helpDesk.gameObject.SetActive(false);
				_Terms.gameObject.SetActive(false);
				_guide.gameObject.SetActive(false);
				_faq.gameObject.SetActive(false);
				_privatePolicy.gameObject.SetActive(false);
				GetPart<GameObject>(Parts.InfoBackGround).SetActive(false);
			}

			UIButton _selectLanguage = GetPart<UIButton>( Parts.SelectLanguage );
			EventDelegate.Add( _selectLanguage.onClick , OpenSelectLanguagePopup );

			_nationalFlagSprite = GetPart<UISprite>( Parts.ImgLanguage );

			// With only one supported language, the language button, flag and title are all
			// hidden.
			if(SelectLanguagePopup._supportLanguageList.Count == 1)
			{
				_selectLanguage.gameObject.SetActive(false);
				_nationalFlagSprite.gameObject.SetActive(false);
				GameObject go = GetPart<GameObject>( Parts.TitleSelectLanguage );
				
				go.SetActive(false);
			}		
		}

		/// <summary>
		/// Sets account-related button visibility. VNM, SEA and PG show only logout. KOR and Global
		/// hide everything except the iOS account button. Any other nation shows the account button
		/// for guests and logout for everyone else.
		/// </summary>
		public void RefreshAccountButtons()
		{
			if (CreaturesConfig.serviceNation == ServiceNations.VNM || CreaturesConfig.serviceNation == ServiceNations.SEA) 
			{
				_logoutButton.gameObject.SetActive (true);
				_accountButton.gameObject.SetActive (false);
				_generateMigrationCode.gameObject.SetActive(false);
			} 
			else if(CreaturesConfig.serviceNation == ServiceNations.PG)
			{
				_logoutButton.gameObject.SetActive (true);
				_accountButton.gameObject.SetActive (false);
				_generateMigrationCode.gameObject.SetActive(false);
			}
			else if (CreaturesConfig.serviceNation == ServiceNations.KOR 
			         || CreaturesConfig.serviceNation == ServiceNations.Global) 
			{
				_generateMigrationCode.gameObject.SetActive(false);
				_accountButton.gameObject.SetActive (false);
				_logoutButton.gameObject.SetActive (false);

				// On iOS the account button is always visible; for a non-guest it is disabled and
				// relabelled as connected instead of hidden.
				if(CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
				{
					_accountButton.gameObject.SetActive (true);
					if(GSingleton<AccountInfo>.instance.snsType == creatures.Request.SnsType.GUEST)
					{
						_accountButton.isEnabled = true;
						// The first UILabel under the button holds its caption.
						UI.GetUIChildList<UILabel> (_accountButton.gameObject) [0].text = Localization.Get ("AccountLink");
					}
					else
					{
						_accountButton.isEnabled = false;
						UI.GetUIChildList<UILabel> (_accountButton.gameObject) [0].text = Localization.Get ("ConnectionStatusOn");
					}
				}
			}
			else
			{
				if(GSingleton<AccountInfo>.instance.snsType == creatures.Request.SnsType.GUEST)
				{
					_accountButton.gameObject.SetActive (true);
					_logoutButton.gameObject.SetActive (false);
					// When the account option is off, the migration button's visibility is left
					// unchanged here; OnInitialize hides it afterwards.
					if(GSingleton<StorageGameOption>.instance.isOnOffOptionAccount)
					{
						_generateMigrationCode.gameObject.SetActive(true);
					}
				} 
				else
				{
					_accountButton.gameObject.SetActive (false);
					_logoutButton.gameObject.SetActive (true);
					_generateMigrationCode.gameObject.SetActive(false);
				}
			}



		}

		
		/// <summary>
		/// The flag sprite is refreshed at every open, so it matches CreaturesConfig._language even
		/// if the language changed while the view was closed.
		/// </summary>
		public override void OpenView()
		{
			base.OpenView();
			UpdateLanguageImage();
		}		

		public override void CloseView()
		{
			// If the shared web view popup exists, its web view is closed before the base view
			// closes.
			if ( ContentsViewBase._webViewPopup != null ) 
				ContentsViewBase._webViewPopup.CloseWebView ();
			base.CloseView ();
		}

		/// <summary>
		/// For KOR and Global on iOS, connects through Game Center. If an earlier Game Center login
		/// was cancelled, it connects only when a player is authenticated with a non-empty id, and
		/// otherwise shows a failure popup. KOR and Global on other platforms do nothing. All other
		/// nations connect through Facebook.
		/// </summary>
		private void OnOpenAccountPopup()
		{
			if(CreaturesConfig.serviceNation == ServiceNations.KOR || CreaturesConfig.serviceNation == ServiceNations.Global)
			{
				//IOS GameCenterLogin
				if( CreaturesConfig.MarketPlatform == MarketPlatform.IOS )
				{
					if( IOSGameCenterAccount._isCancelGameCenterLogin )
					{
						if( GameCenterManager.IsPlayerAuthenticated && !string.IsNullOrEmpty( GameCenterManager.Player.Id ) ) 
						{
							AccountManager.AccountConnect( creatures.Request.SnsType.IOS );
						}
						else
						{
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_GameCenterLinkFail","Cont_GameCenterLinkFail", false);
						}
					}
					else 
					{
						AccountManager.AccountConnect( creatures.Request.SnsType.IOS );
					}
				}
			}
			else
			{
				AccountManager.AccountConnect( creatures.Request.SnsType.FACEBOOK );
			}
		}

		public void UpdateLanguageImage()
		{
			// A language without a case leaves the previous flag sprite in place.
			switch(CreaturesConfig._language)
			{
				case Language.English:
					_nationalFlagSprite.spriteName = "img_language_English";
					break;
				
				case Language.Korean:
					_nationalFlagSprite.spriteName = "img_language_Korean";
					break;
				
				case Language.SimplifiedCN:
					_nationalFlagSprite.spriteName = "img_language_SimplifiedCN";
					break;
				
				case Language.Thai:
					_nationalFlagSprite.spriteName = "img_language_Thai";
					break;
				
				case Language.TraditionalCN:
					_nationalFlagSprite.spriteName = "img_language_TraditionalCN";
					break;
				
				case Language.Vietnamese:
					_nationalFlagSprite.spriteName = "img_language_Vietnamese";
					break;
				case Language.Japanese:
					_nationalFlagSprite.spriteName = "img_language_Japanese";
					break;
			}
		}
		
		/// <summary>
		/// Logout needs confirmation; OnLogOut runs only through the popup's confirmation callback.
		/// </summary>
		void CheckupLogout()
		{
			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("Title_Logout", "Cont_Logout", true);
			GlobalSystemPopup.SetConfirmationFunc( OnLogOut );
		}

		public void OnLogOut()
		{
			// On the PG market the logout always uses SnsType.PG, whatever snsType the account
			// holds.
			if(CreaturesConfig.MarketPlatform == MarketPlatform.PG)
			{
				AccountManager.AccountLogOut(creatures.Request.SnsType.PG);
			}
			else
			{
				AccountManager.AccountLogOut(GSingleton<AccountInfo>.instance.snsType);
			}
			
		}


		private void OnOpenCreditPopup()
		{
			CreditPopup popup = (CreditPopup)PopupBase.GetPopup(PopupUINo.CreditPopup);
			popup.OpenPopup(false);
		}
		
		/// <summary>
		/// The server's reply arrives in ResponseMigrationCode.
		/// </summary>
		void OpenGenerateMigrationCode()
		{
			creatures.Request req = new creatures.Request();
			req.serial = 1;
			SendGameServer(creatures.C2S_Command.GET_GUEST_SERIAL, req, ResponseMigrationCode, false);
		}

		void OpenSelectLanguagePopup()
		{
			SelectLanguagePopup popup = (SelectLanguagePopup)PopupBase.GetPopup(PopupUINo.SelectLanguagePopup);
			
			if (popup != null)
			{
				popup.OpenPopupByOptionSetting();
			}
		}

		/// <summary>
		/// Builds the popup text as a yellow serial, two line breaks, then white localized text,
		/// using NGUI colour tags. For serial S this gives "[ffff00]S\n\n[ffffff]" followed by the
		/// localized message.
		/// </summary>
		void ResponseMigrationCode(creatures.Response msg)
		{
			string migrastr = Util.Text.StringFormat(
						     new string[4] {
							    "[ffff00]", msg.guest_serial, "\n\n[ffffff]"
							    , Localization.Get("Cont_MigrationCodeIssuance") //이동 번호 발급 중입니다. 잠시만 기다려 주세요.
							    });
			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("CodeIssuance", migrastr, false);
		}

		/// <summary>
		/// Each On/Off pair gets exactly one active side. The low-end toggle and the low-mode
		/// toggle start together, and the high-mode toggle starts opposite them.
		/// </summary>
		void ApplySavedOptionState()
		{
			if( StorageGameOption.instance.stateBgm == GameOptionState.ON )
			{
				_bgmSoundToggleOn.startsActive = true;
				_bgmSoundToggleOff.startsActive = false;
			}
			else
			{
				_bgmSoundToggleOn.startsActive = false;
				_bgmSoundToggleOff.startsActive = true;
			}
			
			if( StorageGameOption.instance.stateSfx == GameOptionState.ON )
			{
				_effectSoundToggleOn.startsActive = true;
				_effectSoundToggleOff.startsActive = false;
			}
			else
			{
				_effectSoundToggleOn.startsActive = false;
				_effectSoundToggleOff.startsActive = true;
			}
			
			if( StorageGameOption.instance.statePush == GameOptionState.ON )
			{
				_pushNotifyToggleOn.startsActive = true;
				_pushNotifyToggleOff.startsActive = false;
			}
			else
			{
				_pushNotifyToggleOn.startsActive = false;
				_pushNotifyToggleOff.startsActive = true;
			}

			if( StorageGameOption.instance.stateLowEnd == GameOptionState.ON )
			{
				_lowEndToggle.startsActive = true;
				_lowModeButton.startsActive = true;
				_highModeButton.startsActive = false;
			}
			else
			{
				_lowEndToggle.startsActive = false;
				_lowModeButton.startsActive = false;
				_highModeButton.startsActive = true;
			}
		}


		void OnSfxSoundToggle()
		{
			if(false == _isInitializeEffectToggle)
			{
				_isInitializeEffectToggle = true;
				//on off ui만 켜짐으로써 호출되는 이벤트이기에 처리안함
				return;
			}


			
			
			// Inverts the stored state instead of reading the toggle, so every later change of the
			// On toggle, in either direction, flips it once; the toggle and the stored state must
			// start in step.
			if( StorageGameOption.instance.stateSfx == GameOptionState.ON )
			{
				StorageGameOption.instance.stateSfx = GameOptionState.OFF;
			}
			else
			{
				StorageGameOption.instance.stateSfx = GameOptionState.ON;
			}
			
			StorageGameOption.instance.Save();
			Debug.Log( "StorageGameOption.instance.stateSfx = " + StorageGameOption.instance.stateSfx );
		}
		
		/// <summary>
		/// Works like OnSfxSoundToggle, but for stateBgm.
		/// </summary>
		void OnBgmSoundToggle()
		{
			if(false == _isInitializeBgmToggle)
			{
				_isInitializeBgmToggle = true;
				//on off ui만 켜짐으로써 호출되는 이벤트이기에 처리안함
				return;
			}
						
			if( StorageGameOption.instance.stateBgm == GameOptionState.ON )
			{
				StorageGameOption.instance.stateBgm = GameOptionState.OFF;
			}
			else
			{
				StorageGameOption.instance.stateBgm = GameOptionState.ON;
			}
			
			StorageGameOption.instance.Save();
			Debug.Log( "StorageGameOption.instance.stateBgm = " + StorageGameOption.instance.stateBgm );
		}

		/// <summary>
		/// Same first-call skip and inversion pattern, applied to stateLeftMenu.
		/// </summary>
		void OnMenuPositionToggle()
		{
			if(false == _isInitializeMenuToggle)
			{
				_isInitializeMenuToggle = true;
				//on off ui만 켜짐으로써 호출되는 이벤트이기에 처리안함
				return;
			}
			
			if( StorageGameOption.instance.stateLeftMenu == GameOptionState.ON )
				StorageGameOption.instance.stateLeftMenu = GameOptionState.OFF;
			else
				StorageGameOption.instance.stateLeftMenu = GameOptionState.ON;
			
			StorageGameOption.instance.Save();
			Debug.Log( "StorageGameOption.instance.stateLeftMenu = " + StorageGameOption.instance.stateLeftMenu );
		}
		
		/// <summary>
		/// Turning push off cancels all local notifications. Turning it on schedules the 24-hour
		/// and 7-day retention pushes. The new state is saved afterwards.
		/// </summary>
		void OnPushNotifyToggle()
		{
			if(false == _isInitializeNotifyToggle)
			{
				_isInitializeNotifyToggle = true;
				//on off ui만 켜짐으로써 호출되는 이벤트이기에 처리안함
				return;
			}
			
			
			if( StorageGameOption.instance.statePush == GameOptionState.ON )
			{
				StorageGameOption.instance.statePush = GameOptionState.OFF;
				ServiceModule.CancelAllLocalNotification();
			}	
			else
			{
				StorageGameOption.instance.statePush = GameOptionState.ON;
				ServiceModule.AddLocalPushRetention24h();
				ServiceModule.AddLocalPushRetention7day();
			}
			
			StorageGameOption.instance.Save();	
			Debug.Log( "StorageGameOption.instance.statePush = " + StorageGameOption.instance.statePush );
		}

		/// <summary>
		/// After the first skipped call, every change asks for confirmation. OnLowEndToggle runs on
		/// confirm, and ResetLowEndToggle is registered as the popup's close-after callback.
		/// </summary>
		void LowEndChangeCheckPopup()
		{
			if(false == _isInitializeLowEndToggle)
			{
				_isInitializeLowEndToggle = true;
				//on off ui만 켜짐으로써 호출되는 이벤트이기에 처리안함
				return;
			}
			
			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("Title_QualitySwitch", "Cont_QualitySwitch", true);
			GlobalSystemPopup.SetConfirmationFunc( OnLowEndToggle );
			GlobalSystemPopup.SetCloseAfterFunc(ResetLowEndToggle);
		}

		/// <summary>
		/// Same flow as LowEndChangeCheckPopup but driven by the low-mode toggle. It shares
		/// OnLowEndToggle and resets through ResetModeToggle.
		/// </summary>
		void ModeChangeCheckPopup()
		{
			if(false == _isInitializeModeToggle)
			{
				_isInitializeModeToggle = true;
				//on off ui만 켜짐으로써 호출되는 이벤트이기에 처리안함
				return;
			}

			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("Title_QualitySwitch", "Cont_QualitySwitch", true);
			GlobalSystemPopup.SetConfirmationFunc( OnLowEndToggle );
			GlobalSystemPopup.SetCloseAfterFunc(ResetModeToggle);
		}

		/// <summary>
		/// Clears the skip flag first so that the value change below is swallowed by
		/// LowEndChangeCheckPopup instead of opening a second popup.
		/// </summary>
		void ResetLowEndToggle()
		{
			_isInitializeLowEndToggle = false;
			
			if(_lowEndToggle.value)
			{
				_lowEndToggle.value = false;
			}
			else
			{
				_lowEndToggle.value = true;
			}
		}

		/// <summary>
		/// Clearing the flag lets ModeChangeCheckPopup swallow the low-mode change made below. The
		/// high-mode toggle is set opposite so the pair stays exclusive.
		/// </summary>
		void ResetModeToggle()
		{
			_isInitializeModeToggle = false;
			
			if(_lowModeButton.value)
			{
				_lowModeButton.value = false;
				_highModeButton.value = true;
			}
			else
			{
				_lowModeButton.value = true;
				_highModeButton.value = false;
			}
		}


		/// <summary>
		/// Inverts and saves stateLowEnd, then asks FpsManager to refresh the game so the new
		/// quality mode is applied.
		/// </summary>
		void OnLowEndToggle()
		{
			if( StorageGameOption.instance.stateLowEnd == GameOptionState.ON )
				StorageGameOption.instance.stateLowEnd = GameOptionState.OFF;
			else
				StorageGameOption.instance.stateLowEnd = GameOptionState.ON;
			
			StorageGameOption.instance.Save();
			Debug.Log( "StorageGameOption.instance.stateLowEnd = " + StorageGameOption.instance.stateLowEnd );

			GSingleton<FpsManager>.instance.RefreshGame();
		}




		/// <summary>
		/// Opens the small input popup with coupon labels; CouponCheck runs on confirm.
		/// </summary>
		void OnCouponButton()
		{
			InputPopup popup = (InputPopup)PopupBase.GetPopup(PopupUINo.InputSmallPopup);
			popup.OpenPopup(true);
			popup.SetPopupLabel("Title_CouponEnter", "Input_CouponEnter", "Cont_CouponEnter");

			popup.SetConfirmationFunc( CouponCheck );
		}

		/// <summary>
		/// Reads input field 0. A null or empty code ends here without any request.
		/// </summary>
		void CouponCheck()
		{
			string couponCode = InputPopup.GetValue(0);

			if( string.IsNullOrEmpty( couponCode ) )
			{
				return;
			}


			creatures.Request req = new creatures.Request();
			req.coupon_code = couponCode;			
			SendGameServer(creatures.C2S_Command.COUPON_CHECK, req, ResponseCouponCheck, false);
		}

		/// <summary>
		/// Shows the success popup without reading anything from the response.
		/// </summary>
		void ResponseCouponCheck(creatures.Response msg)
		{
			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("Title_CouponEnterSuccess", "Cont_CouponEnterSuccess", false);
		}

		// ContentsView event callback

		void OnNewsButton()
		{

			// With no notice URLs, shows a "no event" popup instead of an empty web view list.
			if( 0 >= CreaturesConfig._noticeUrlList.Count )
			{
				GlobalSystemPopup.OpenPopup ();
				GlobalSystemPopup.SetPopup ("!", "Cont_NoEvent", false);
				return;
			}
			
			MonoSingleton<WebViewPopupList>.instance.OpenNormalWebViewList( 
			                       "Title_WebviewAdvertise",
			                       CreaturesConfig._noticeUrlList,
			                       null,
			                       null
			                       );
		}

		private string EscapeURL ( string url )
		{
			return WWW.EscapeURL (url).Replace("+","%20");

		}

		/// <summary>
		/// KOR and Global open a mail link with a blank subject and a body listing device, OS, app
		/// version, nickname, user ID and nation. VNM and SEA open native customer support. Other
		/// nations open the help-desk page in the shared web view, if it exists.
		/// </summary>
		void OnHelpDeskButton()
		{
			if(CreaturesConfig.serviceNation == ServiceNations.KOR ||  CreaturesConfig.serviceNation == ServiceNations.Global)
			{
				string recipient = Localization.Get("Cont_CustomerServiceExplain");
				string subject = EscapeURL(" ");
				string body = EscapeURL (
					Util.Text.StringFormat(
						new string[20]
						{
					"Device : "
						,SystemInfo.deviceModel
						,"\n"
						,"OS : "
						,SystemInfo.operatingSystem
						,"\n"
						,"App Version : "
						,CreaturesConfig._appVersionName 
						,"\n"
						,"NickName : "
						,StorageUser.instance.nickName
						,"\n"
						,"User ID : "
						,AccountInfo.instance.mySnsID.ToString()
						, "\n"
						,"Service Nation : "
						,CreaturesConfig.serviceNation.ToString()
						,"\n"
						,Localization.Get("CustomerServiceMailInfo")
						,"\n"
						} ) 
					);
				
				// Only the subject and body are escaped; the localized recipient is inserted as
				// is.
				string uri = Util.Text.StringFormat( new string[6]{ "mailto:", recipient, "?subject=", subject, "&body=", body } );
				Application.OpenURL( uri );
			}else if(CreaturesConfig.serviceNation == ServiceNations.VNM || CreaturesConfig.serviceNation == ServiceNations.SEA)
			{
				OblerexNativeProxy.ShowCustomerSupport();
			}
			else
			{
				if ( ContentsViewBase._webViewPopup != null )
					ContentsViewBase._webViewPopup.OpenWebPage(
						"Title_WebviewHelpDesk",
						Localization.Get("Url_WebviewHelpDesk"),
						480, 800, WebViewType.Normal ); 
			}
		}
		
		/// <summary>
		/// Like the guide, FAQ and privacy handlers below, this opens a localized URL in the shared
		/// 480×800 web view and does nothing when that popup is null.
		/// </summary>
		void OnTermsButton()
		{
			if ( ContentsViewBase._webViewPopup != null ) 
				ContentsViewBase._webViewPopup.OpenWebPage (
				"Title_WebviewTerms",
				Localization.Get ("Url_WebviewTerms"),
				480, 800, WebViewType.Normal ); 
		}
		
		void OnGuideButton()
		{
			if ( ContentsViewBase._webViewPopup != null ) 
				ContentsViewBase._webViewPopup.OpenWebPage (
				"Title_WebviewGuide",
				Localization.Get ("Url_WebviewGuide"),
				480, 800, WebViewType.Normal ); 
		}
		
		void OnFAQButton()
		{
			if ( ContentsViewBase._webViewPopup != null ) 
				ContentsViewBase._webViewPopup.OpenWebPage (
				"Title_WebviewFAQ",
				Localization.Get ("Url_WebviewFAQ"),
				480, 800, WebViewType.Normal ); 
		}
		
		void OnFacebookFanPage()
		{
			if ( ContentsViewBase._webViewPopup != null ) 
				ContentsViewBase._webViewPopup.OpenWebPage (
				"Title_WebviewPrivacyPolicy",
				Localization.Get ("Url_WebviewPrivacyPolicy"),
				480, 800, WebViewType.Normal ); 
		}
	}

}
