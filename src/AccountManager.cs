/*
 * Sends login, logout and account-link requests to one cached handler object per sign-in platform
 * type, and reports each attempt's outcome through shared static success, failure and cancel
 * callbacks. AccountManager.GetAccountPlatform creates each handler on first use and caches it.
 * AccountLogIn raises a wait overlay under a fixed key, and LoginSucceed, LoginCanceled and
 * LoginFailed take that overlay down. The Facebook handler chains SDK initialisation, login and a
 * profile query before it reports. The Google handler hands off to a persistent MonoBehaviour that
 * connects to the game service and, after a disconnect, waits five seconds before reporting
 * failure. Callers set the static callbacks before a login starts, and Facebook's connect and
 * friend-list paths replace them with their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using creatures;

namespace Creatures
{
	public class AccountManager : GSingleton<AccountManager>
	{
		/// <summary>
		/// Key shared by every WaitCollider Open/Close call in the login flow, so the overlay
		/// opened in AccountLogIn is the same one the result helpers close.
		/// </summary>
		public static readonly int ACCOUNT_PROC_COLLIDER_KEY = 10002;
		/// <summary>
		/// These static hooks are fired by LoginSucceed, LoginCanceled and LoginFailed(string).
		/// They persist across attempts until ClearLoginCallbacks runs or something reassigns them.
		/// </summary>
		public static VoidCallback CallbackLoginSucceed = null;
		public static VoidCallback CallbackLoginFailed = null;
		public static VoidCallback CallbackLoginCanceled = null;
		
		/// <summary>
		/// Filled by GetAccountPlatform and never emptied, so one handler per SnsType lives for the
		/// whole process. Per-handler state, such as the Facebook friend-list flag, therefore
		/// carries over between calls.
		/// </summary>
		private static Dictionary<Request.SnsType, AccountPlatform> accountPlatforms = 
			new Dictionary<Request.SnsType, AccountPlatform>();
		
		/// <summary>
		/// Does nothing further when GetAccountPlatform returns null, because that method has
		/// already logged the error.
		/// </summary>
		public static void AccountLogIn(Request.SnsType accountType)
		{
			AccountPlatform accountInfo = GetAccountPlatform(accountType);
			if (accountInfo == null) return;
			
			// A PG login skips the wait overlay. Every other type opens it and depends on a later
			// LoginSucceed, LoginCanceled or LoginFailed to close it.
			if (accountType != Request.SnsType.PG) WaitCollider.Open(ACCOUNT_PROC_COLLIDER_KEY);
			accountInfo.PlatformLogIn();
		}
		
		public static void AccountLogOut(Request.SnsType accountType)
		{
			AccountPlatform accountInfo = GetAccountPlatform(accountType);
			if (accountInfo == null) return;
			
			accountInfo.PlatformLogOut();
		}
		
		/// <summary>
		/// Linking is allowed only from a guest session to a non-guest platform. For example, a
		/// current GUEST session with a FACEBOOK target proceeds, while a current GOOGLE session,
		/// or a GUEST target, logs an error and returns.
		/// </summary>
		public static void AccountConnect(Request.SnsType targetAccountType)
		{
			if (targetAccountType == Request.SnsType.GUEST) {
				Debug.LogError(" Err> AccountConnect () : Not Supported Connect for Guest login");
				return;
			}
			if (AccountInfo.instance.snsType != Request.SnsType.GUEST) {
				Debug.LogError(" Err> AccountConnect () : Connect is supported guest login only");
				return;
			}
			
			AccountPlatform accountInfo = GetAccountPlatform(targetAccountType);
			if (accountInfo == null) return;
			
			accountInfo.PlatformConnect();
		}
		
		public static void AccountFriendListLink(Request.SnsType accountType, VoidCallback completedCallback = null)
		{
			AccountPlatform accountInfo = GetAccountPlatform(accountType);
			if (accountInfo == null) return;
		}
		
		// Public Methods (helper) //////////////////////////////
		
		public static AccountPlatform GetAccountPlatform(Request.SnsType accountType)
		{
			// Cached lookup, so each type is instantiated at most once. An unknown type falls to
			// the default case, returns null and is not cached, so every later call for it logs
			// again.
			if (accountPlatforms.ContainsKey(accountType)) return accountPlatforms[accountType];
			
			AccountPlatform info = null;
			switch(accountType) {
			case Request.SnsType.FACEBOOK: info = new FacebookAccount(); break;
			case Request.SnsType.GOOGLE: info = new GooglePlayStoreAccount(); break;
				case Request.SnsType.GUEST: info = new GuestAccount(); break;
				case Request.SnsType.IOS: info = new IOSGameCenterAccount(); break;
				case Request.SnsType.PG: info = new YcAccount(); break;
				default: Debug.LogError(" Err> Unknown AccountPlatform Type..."); break;
			}
			
			if (info == null) Debug.LogError(" Err> AccountPlatform is null... " + accountType.ToString());
			else accountPlatforms.Add(accountType, info);
			
			return info;
		}
		
		/// <summary>
		/// Used by the platform logout paths: it clears local game data and marks the account as
		/// logged out before the network handler restarts the game.
		/// </summary>
		public static void GameLogOut()
		{
			GAMEDATA_FILE.DeleteAllGameData();
			
			LoginManager.isAccountLogined = false;
			NetSingleton<GameNetHandler_Clone>.instance.ReStartGame();
		}
		
		// Account Process Callback Helper //////////////////////
		
		public static void LoginSucceed()
		{
			// Each result helper first closes the overlay keyed by ACCOUNT_PROC_COLLIDER_KEY,
			// whether or not AccountLogIn opened it.
			WaitCollider.Close(ACCOUNT_PROC_COLLIDER_KEY);
			if (CallbackLoginSucceed != null) CallbackLoginSucceed();
		}
		
		public static void LoginCanceled()
		{
			WaitCollider.Close(ACCOUNT_PROC_COLLIDER_KEY);
			if (CallbackLoginCanceled != null) CallbackLoginCanceled();
		}
		
		/// <summary>
		/// Shows the message in a global popup titled "!" and then fires CallbackLoginFailed if one
		/// is set.
		/// </summary>
		public static void LoginFailed(string msg)
		{
			WaitCollider.Close(ACCOUNT_PROC_COLLIDER_KEY);
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("!", msg, false);
			
			if (CallbackLoginFailed != null) CallbackLoginFailed();
		}
		
		/// <summary>
		/// Takes a caller-supplied title and an action to run after the popup closes. Unlike the
		/// single-argument version, it does not fire CallbackLoginFailed.
		/// </summary>
		public static void LoginFailed(string title, string msg, EventDelegate.Callback func)
		{
			WaitCollider.Close(ACCOUNT_PROC_COLLIDER_KEY);
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup(title, msg, false);
			GlobalSystemPopup.SetCloseAfterFunc(func);
		}
		
		/// <summary>
		/// The connect and friend-list flows call this before installing their own success hook, so
		/// hooks left from an earlier caller do not fire.
		/// </summary>
		public static void ClearLoginCallbacks()
		{
			CallbackLoginSucceed = null;
			CallbackLoginFailed = null;
			CallbackLoginCanceled = null;
		}
	}
	
	// AccountPlatform ////////////////////////////////////
	
	public abstract class AccountPlatform
	{
		public AccountPlatform()
		{
			// Runs when GetAccountPlatform first creates a handler, and logs the concrete type
			// name.
			Debug.Log(" Log> AccountPlatform Created... : " + this.ToString());
		}
		
		public abstract void PlatformLogIn();
		
		public abstract void PlatformLogOut();
		
		public abstract void PlatformConnect();
		
		public abstract void PlatformLoginForFriendList (VoidCallback callbackFunc);
	}
	
	// Facebook ///////////////////////////////////////////
	
	public class FacebookAccount : AccountPlatform
	{
		/// <summary>
		/// Decides what ResultContact does with the fetched id. When true, the id is stored only as
		/// the friend-list id; when false, it becomes the signed-in account.
		/// </summary>
		private bool _loginForFriendList = false;
		
		public override void PlatformLogIn()
		{
			_loginForFriendList = false;
			this.FacebookInit();
		}
		
		public override void PlatformLogOut()
		{
			// With no SDK session, the whole logout is skipped, including GameLogOut.
			if (false == FB.IsLoggedIn) return;
			
			FB.Logout();
			AccountManager.GameLogOut();
		}
		
		public override void PlatformConnect()
		{
			if (FB.IsLoggedIn) {
				Debug.LogWarning(" Wng> Connect Warning... already facebook login");
				return;
			}
			
			// Replaces the login hooks so that a successful Facebook login leads to
			// FacebookConnectComplete, which sends the link request to the server.
			AccountManager.ClearLoginCallbacks();
			AccountManager.CallbackLoginSucceed = FacebookConnectComplete;
			_loginForFriendList = false;
			FacebookInit();
		}
		
		public override void PlatformLoginForFriendList (VoidCallback doLoginSuccessedForFriendList)
		{
			// If a session already exists, mySnsID is reused as the friend-list id and success is
			// reported at once, skipping the SDK round trip.
			if (FB.IsLoggedIn) {
				AccountInfo.instance.facebookIdForFriendList = AccountInfo.instance.mySnsID;
				WaitCollider.Close(AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
				if (doLoginSuccessedForFriendList != null) doLoginSuccessedForFriendList();
				return;
			}
			
			// Login Success Callback Save for Next time...
			AccountManager.ClearLoginCallbacks();
			AccountManager.CallbackLoginSucceed = doLoginSuccessedForFriendList;
			_loginForFriendList = true;
			FacebookInit();
		}
		
		// Facebook Login Helper //////////////////////////////
		
		public void FacebookInit()
		{
			// Start of the login chain: FB.Init, FacebookInitCallback, FacebookLogin, FB.Login,
			// FacebookAuthCallback, FB.API, ResultContact, LoginSucceed. Each error step ends in
			// LoginFailed, and a dismissed dialog ends in LoginCanceled.
			if (FB.IsInitialized) {
				// Signal an app activation App Event
				FB.ActivateApp();
				// Continue with Facebook SDK
				FacebookLogin();
			} else {
				// Initialize the Facebook SDK
				FB.Init(FacebookInitCallback, FacebookOnHideUnity);
			}
		}
		
		private void FacebookInitCallback()
		{
			if (FB.IsInitialized) {
				// Signal an app activation App Event
				FB.ActivateApp();
				// Continue with Facebook SDK
				FacebookLogin();
			}else{
				AccountManager.LoginFailed("Facebook Not Initialize");
			}
		}
		
		private void FacebookLogin()
		{
			// When the SDK already has a session, the login dialog is skipped and the profile is
			// fetched directly.
			if (FB.IsLoggedIn) {
				FB.API("/me?fields=email", Facebook.HttpMethod.GET, ResultContact);
			} else {
				// 로그아웃한 경우
				FB.Login("public_profile,email,user_friends", FacebookAuthCallback);
			}
		}
		
		private void FacebookAuthCallback(FBResult result)
		{
			// A non-empty SDK error takes priority over the login state. Without an error, finding
			// no session after the dialog counts as a user cancel.
			if (string.IsNullOrEmpty(result.Error) == false) {
				AccountManager.LoginFailed(result.Error); return;
			}
			
			if (FB.IsLoggedIn) {
				// AfterLogin
				FB.API("/me?fields=email", Facebook.HttpMethod.GET, ResultContact);
			} else {
				Debug.Log(" User cancelled login");
				AccountManager.LoginCanceled();
			}
		}
		
		private void ResultContact(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error) == false) {
				AccountManager.LoginFailed(result.Error);
				return;
			}
			
			// A missing email or id field leaves that value as an empty string, and it is stored
			// that way.
			Dictionary<string, object> me = MJson.Deserialize(result.Text) as Dictionary<string, object>;
			
			string email = "";
			if (me.ContainsKey("email")) email = (string)me["email"];
			
			string id = "";
			if (me.ContainsKey("id")) id = (string)me["id"];
			
			if (_loginForFriendList) AccountInfo.instance.facebookIdForFriendList = id;
			else AccountInfo.instance.SetUserAccount(email, id, Request.SnsType.FACEBOOK);
			
			AccountManager.LoginSucceed();
		}
		
		private void FacebookOnHideUnity(bool isGameShown)
		{
		}
		
		// Facebook Connect Helper ////////////////////////////
		
		private void FacebookConnectComplete()
		{
			Request req = new Request();
			req.sns_id = AccountInfo.instance.mySnsID; // FB ID
			req.sns_type = Request.SnsType.FACEBOOK;
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.SNS_LOGIN, req, CallbackFacebookConnectComplete, true);
		}
		
		private void CallbackFacebookConnectComplete(Response msg)
		{
			// Either of these two server error codes shows a popup and stops there, leaving local
			// data and the session unchanged.
			if (171 == msg.error_code ||
				169 == msg.error_code) {
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("!", "kExistSnsAccount", false);
				return;
			}
			
			// Email and SNS id are copied first because DeleteAllGameData runs before they are
			// written back.
			string savedEmail = AccountInfo.instance.email;
			string savedSnsId = AccountInfo.instance.mySnsID;
			
			GAMEDATA_FILE.DeleteAllGameData();
			
			// SNS 변수 쓰는 시점이 Delete 이후가 되야하므로 파일삭제는 이 시점에
			AccountInfo.instance.WriteUserAccount(savedEmail, savedSnsId, Request.SnsType.FACEBOOK);
			
			LoginManager.isAccountLogined = true;
			NetSingleton<GameNetHandler_Clone>.instance.ReStartGame();
		}
	}
	
	// GooglePlayStore ////////////////////////////////////
	
	public class GoogleLoginManager : MonoBehaviour 
	{
		/// <summary>
		/// Resolved lazily: first any instance already in the scene, otherwise a new GameObject
		/// marked to survive scene loads.
		/// </summary>
		private static GoogleLoginManager m_Instance = null;
		public static GoogleLoginManager instance
		{
			get
			{
				if(m_Instance == null)
				{
					m_Instance = (GoogleLoginManager)FindObjectOfType(typeof(GoogleLoginManager));
				}
				
				if (m_Instance == null)
				{
					GameObject go = new GameObject("GoogleLoginManagerOBJ");
					m_Instance = (GoogleLoginManager)go.AddComponent(typeof(GoogleLoginManager));
					DontDestroyOnLoad(go);
				}
				
				return m_Instance;
			}
		}
		
		public bool LoginCheck { get; set; }
		
		/// <summary>
		/// Each CheckDisconnected run increments this, and OnPlayerConnected sets it to zero. The
		/// coroutine reports failure only if the count is still positive after its wait.
		/// </summary>
		public int Count = 0;          //타임아웃 5초 카운트
		
		/// <summary>
		/// Held from Login(callback) until OnPlayerConnected, and cleared before it is invoked so
		/// it runs at most once.
		/// </summary>
		public OnLoginCallBack _onLoginCallBackFunc;
		/// <summary>
		/// 구글 초기화
		/// </summary>
		public void Initialize()
		{
			LoginCheck = false;
		}
		
		/// <summary>
		/// 구글로그인 처리
		/// </summary>
		public void Login()
		{
			// If not connected, this subscribes to the connect and disconnect events and starts a
			// connect. If already connected, it reports success immediately with the current
			// player id.
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
			{
				UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
				UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
				
				SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
			}
			else
			{
				// Prefixing "" turns a null GetGoogleID result into an empty string.
				AccountInfo.instance.SetUserAccount("", "" + GoogleLoginManager.instance.GetGoogleID(), Request.SnsType.GOOGLE);
				AccountManager.LoginSucceed();
			} 
		}
		
		/// <summary>
		/// 구글로그인 처리 
		/// </summary>
		/// <param name="_delCallBackFunc">구글 로그인 성공시 호출되는 CallBack 함수</param>
		public void Login(OnLoginCallBack _delCallBackFunc)
		{
			// Stored before connecting so that OnPlayerConnected can invoke it once the service
			// reports a connection.
			_onLoginCallBackFunc = _delCallBackFunc;
			
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
			{
				UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
				UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
				
				SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
			}
			else
			{
				AccountInfo.instance.SetUserAccount("", "" + GoogleLoginManager.instance.GetGoogleID(), Request.SnsType.GOOGLE);
				AccountManager.LoginSucceed();
				_onLoginCallBackFunc = null;
				if (_delCallBackFunc != null) _delCallBackFunc();
			} 
		}
		
		/// <summary>
		/// 구글 로그 아웃 처리 
		/// </summary>
		public void Logout()
		{
			SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Disconnect();
		}
		
		/// <summary>
		/// 구글로그인 에서 얻어올 수 있는 이미지
		/// </summary>
		public Texture2D GetImage()
		{
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player != null)
			{
				if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.SmallPhoto != null)
				{
					return SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.SmallPhoto;
				}
				else
				{
					SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.LoadSmallPhoto();
				}
			}
			return null;
		}
		
		/// <summary>
		/// 닉네임 얻어오는 함수
		/// </summary>
		public string GetNameGPGS()
		{
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player != null)
			{
				return SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.Name;
			}
			return null;
		}
		
		/// <summary>
		/// 구글ID 얻어오는 함수
		/// </summary>
		public string GetGoogleID()
		{
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player != null)
			{
				return SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Player.PlayerId;
			}
			return null;
		}
		
		/// <summary>
		/// 구글 로그인 성공시 CallBack 함수
		/// </summary>
		private void OnPlayerConnected()
		{
			// Unsubscribes before reporting, so a later connect event does not report the login a
			// second time.
			UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
			
			Count = 0;
			
			AccountInfo.instance.SetUserAccount("", "" + GoogleLoginManager.instance.GetGoogleID(), Request.SnsType.GOOGLE);
			AccountManager.LoginSucceed();
			
			// The callback is copied and the field cleared before the call, so a callback that
			// starts another Login is not wiped afterwards.
			OnLoginCallBack callback = _onLoginCallBackFunc;
			_onLoginCallBackFunc = null;
			if (callback != null) callback();
		}
		
		/// <summary>
		/// 구글 로그인 실패시 CallBack 함수 
		/// </summary>
		public void OnPlayerDisconnected()
		{
			// Disconnect events are ignored while the service reports CONNECTED or CONNECTING;
			// only a real drop starts the five-second check.
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
				return;
			
			if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTING)
				return;
			
			StartCoroutine(CheckDisconnected());
		}
		
		/// <summary>
		/// Passed as the close action of the failure popup; it restarts through the login network
		/// handler.
		/// </summary>
		public void GoogleServiceLoginFail()
		{
			NetSingleton<LoginNetHandlder_Clone>.instance.ReStartGame();
		}
		
		IEnumerator CheckDisconnected()
		{
			// Example: a disconnect raises Count to 1, and a connect two seconds later sets it to
			// 0, so nothing is reported when the wait ends. Two disconnects before any connect
			// raise it to 2, and each coroutine then reports failure.
			Count ++;
			yield return new WaitForSeconds(5f);
			
			if (Count > 0)
			{
				UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
				UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
				
				AccountManager.LoginFailed("Title_CanNotLogInGoogle", "Cont_CanNotLogInGoogleExplain", GoogleServiceLoginFail);
			}
			
			yield return null;
		}
		
		public delegate void OnLoginCallBack();
	}
	public class GooglePlayStoreAccount : AccountPlatform
	{
		/// <summary>
		/// All login work is handed to the GoogleLoginManager singleton, which reports the result
		/// through AccountManager.LoginSucceed or LoginFailed.
		/// </summary>
		public override void PlatformLogIn()
		{
			this.LoginInit();
		}
		
		/// <summary>
		/// Disconnects the game service, then clears local data and restarts. There is no session
		/// check first, unlike the Facebook logout.
		/// </summary>
		public override void PlatformLogOut()
		{
			GoogleLoginManager.instance.Logout();
			AccountManager.GameLogOut();
		}
		
		public override void PlatformConnect()
		{
		}
		
		// Google Login Helper ////////////////////////////////
		
		public void LoginInit()
		{
			GoogleLoginManager.instance.Login();
		}
		
		
		
		public override void PlatformLoginForFriendList (VoidCallback callbackFunc)
		{
		}
	}
}
