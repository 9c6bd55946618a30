/*
 * Logs in through Game Center and links an existing game account to a Game Center player.
 * PlatformLogIn and PlatformConnect each attach a handler to GameCenterManager.OnAuthFinished
 * before calling Init, and each handler detaches itself when it runs. The link path installs
 * GameCenterConnectComplete as the success callback and sends an SNS_LOGIN request. It then wipes
 * local game data, writes the Game Center account and restarts the game. A failed plain login
 * falls back to guest login.
 */
using SA.Common.Models;
using Creatures;

public class IOSGameCenterAccount : AccountPlatform
{
	public static bool _isCancelGameCenterLogin = false;

	public override void PlatformLogIn ()
	{
		// When Game Center is already initialized, the login succeeds at once without writing the
		// account again.
		if (GameCenterManager.IsInitialized)
		{
			AccountManager.LoginSucceed ();
			return;
		}

		GameCenterManager.OnAuthFinished += this.LoginCallBack;
		GameCenterManager.Init();

		// Set only on the path that starts authentication; the early return above leaves it
		// unchanged.
		_isCancelGameCenterLogin = true;
	}


	/// <summary>
	/// 좀 더 추가된 업무은 해특별한 일이없다.
	/// </summary>
	public override void PlatformLogOut ()
	{
	}

	/// <summary>
	/// 연결확인시 게임로그인처리
	/// </summary>
	public override void PlatformConnect ()
	{
		WaitCollider.Open (AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
		AccountManager.ClearLoginCallbacks ();

		// Assigned after earlier callbacks are cleared, so either LoginSucceed call below leads
		// into GameCenterConnectComplete.
		AccountManager.CallbackLoginSucceed = GameCenterConnectComplete;

		// A player who is already authenticated and has a non-empty ID skips authentication.
		if ( GameCenterManager.IsPlayerAuthenticated == true &&
		    string.IsNullOrEmpty(GameCenterManager.Player.Id) == false)
		{
			AccountManager.LoginSucceed ();
		}
		else
		{
			GameCenterManager.OnAuthFinished += this.ConnetLoginCallBack;
			GameCenterManager.Init();
		}

		_isCancelGameCenterLogin = true;
	}

	/// <summary>
	/// 소셜 친구받기 관련 로그인
	/// </summary>
	public override void PlatformLoginForFriendList ( VoidCallback callbackFunc )
	{
	}

	public void LoginCallBack(Result res)
	{
		GameCenterManager.OnAuthFinished -= this.LoginCallBack;

		if (res.IsSucceeded == true)
		{
			GSingleton<AccountInfo>.instance.SetUserAccount (GameCenterManager.Player.Alias, GameCenterManager.Player.Id, creatures.Request.SnsType.IOS);

			AccountManager.LoginSucceed ();
		}
		else
		{
			WaitCollider.Close (AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("!", "Cont_NotLogINGameCenter", false);
			// Once the notice closes, the game logs in as a guest instead.
			GlobalSystemPopup.SetCloseAfterFunc(this.GuestLogin);
		}
	}

	public void ConnetLoginCallBack(Result res)
	{
		GameCenterManager.OnAuthFinished -= this.ConnetLoginCallBack;

		if (res.IsSucceeded == true)
		{
			AccountManager.LoginSucceed ();
			return;
		}
		
		WaitCollider.Close (AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
	}

	/// <summary>
	/// 게스트로 로그인
	/// </summary>
	private void GuestLogin()
	{
		if (GSingleton<AccountInfo>.instance.snsType != creatures.Request.SnsType.GUEST)
		{
			// Marks the account info for saving when the stored type is not already guest.
			GSingleton<AccountInfo>.instance.isNeedSaveAccountInfo = true;
		}

		AccountManager.AccountLogIn (creatures.Request.SnsType.GUEST);
	}

	/// <summary>
	/// 게임센터 계정과 연동
	/// </summary>
	private void GameCenterConnectComplete ()
	{
		creatures.Request msg = new creatures.Request ();
		msg.sns_id = GameCenterManager.Player.Id;
		msg.sns_type = creatures.Request.SnsType.IOS;
		NetSingleton<GameNetHandler_Clone>.instance.Send (creatures.C2S_Command.SNS_LOGIN, msg, this.CallbackGameConnetComplete, true, NorreNor.EncryptionMode.kNone);
	}

	/// <summary>
	/// 실제 로그인 콜백
	/// </summary>
	/// <param name="msg">Message.</param>
	private void CallbackGameConnetComplete (creatures.Response msg)
	{
		WaitCollider.Close (AccountManager.ACCOUNT_PROC_COLLIDER_KEY);

		// Error codes 171 and 169 ask for confirmation first. Every other code, success included,
		// goes straight to StartToGameCenterID.
		if (msg.error_code == 171 || msg.error_code == 169)
		{
			GlobalSystemPopup.OpenPopup ();
			GlobalSystemPopup.SetPopup ("Title_GameCenterLinkDuplication", "Cont_GameCenterLinkDuplication", true);
			GlobalSystemPopup.SetConfirmationFunc (this.StartToGameCenterID);
		}
		else
		{
			this.StartToGameCenterID ();
		}
	}

	/// <summary>
	/// 게임 센터 정보로 계정을 다시 저장하고 게임 재시작.
	/// </summary>
	private void StartToGameCenterID ()
	{
		// Alias and ID are read before the game data is deleted.
		string myAlias = GameCenterManager.Player.Alias;
		string mySnsID = GameCenterManager.Player.Id;

		GAMEDATA_FILE.DeleteAllGameData ();

		GSingleton<AccountInfo>.instance.WriteUserAccount (myAlias, mySnsID, creatures.Request.SnsType.IOS);

		LoginManager.isAccountLogined = true;


		NetSingleton<GameNetHandler_Clone>.instance.ReStartGame();
	}
}
