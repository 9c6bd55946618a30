/*
 * Handles guest sign-in by device ID and, in the editor and some service builds, sign-in with a
 * typed test ID. PlatformLogIn picks the route. A saved or newly confirmed guest account goes
 * through ConfirmGuestLogin. The test route opens a popup whose confirm button calls LoginTestID.
 * The last test ID is kept in a binary file under persistentDataPath: LoadTestId reads it when the
 * popup opens, and SaveTestId rewrites it only when the entry changes, so the field comes
 * prefilled next time. Both routes end in AccountManager.LoginSucceed.
 */
namespace Creatures
{
	/// <summary>
	/// 게스트 로그인 및 테스트 ID 로그인 처리.
	/// </summary>
	public class GuestAccount : AccountPlatform
	{
		private UnityEngine.GameObject _loginBox;
		private InputPopup _testIDInputPopup;
		/// <summary>
		/// Last loaded or entered test ID. LoginTestID compares the new entry with it to decide
		/// whether the file must be rewritten.
		/// </summary>
		private string _testIdString = string.Empty;

		/// <summary>
		/// 테스트 ID 입력 팝업과 로그인 박스 찾기
		/// </summary>
		private void InitLoginUI ()
		{
			// The scene is searched again on every popup open, so both fields follow the current
			// UI Root. The login box is looked up only when the popup was found.
			UnityEngine.GameObject uiRoot = UnityEngine.GameObject.Find ("UI Root");

			if (uiRoot != null)
			{
				_testIDInputPopup = uiRoot.transform.FindChild ("TestIDInputPopup").GetComponent<InputPopup> ();

				if (_testIDInputPopup != null)
				{
					_loginBox = uiRoot.transform.FindChild ("LoginBoxDefault").gameObject;
				}
			}
		}

		public override void PlatformLogIn ()
		{
			// Play in the editor always uses the test ID popup, whatever service nation is
			// configured.
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor ||
			    UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor)
			{
				this.OpenTestIDInputPopup ();
				return;
			}

			switch (CreaturesConfig.serviceNation)
			{
			case ServiceNations.MARKETING:
				this.OpenTestIDInputPopup ();
				break;

			case ServiceNations.TWN:
			case ServiceNations.PG:
				// With any other _connectTarget value these two nations do nothing here.
				if (CreaturesConfig._connectTarget == 0)
				{
					this.OpenTestIDInputPopup ();
				}
				break;

			default:
				// A stored account skips the confirmation popup. On iOS a first-time guest is also
				// logged in without being asked.
				if (GSingleton<AccountInfo>.instance.LoadUserAccount () == true)
				{
					this.ConfirmGuestLogin ();
				}
				else
				{
					if (CreaturesConfig.MarketPlatform == MarketPlatform.IOS)
					{
						this.ConfirmGuestLogin ();
						return;
					}

					GlobalSystemPopup.OpenPopup ();
					GlobalSystemPopup.SetPopup ("Title_GuestLogin", "Cont_GuestLogin", true);
					GlobalSystemPopup.SetConfirmationFunc (this.ConfirmGuestLogin);
					GlobalSystemPopup.SetCancelFunc (this.CancelGuestLogin);
					// The wait collider is closed so the confirmation popup can be touched. The
					// popup's confirm and cancel buttons then finish or abandon the login.
					WaitCollider.Close (AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
				}
				break;
			}
		}

		public override void PlatformLogOut ()
		{
			AccountManager.GameLogOut ();
		}

		public override void PlatformConnect ()
		{
		}

		public override void PlatformLoginForFriendList (VoidCallback callbackFunc)
		{
		}

		/// <summary>
		/// 기기 ID로 게스트 로그인
		/// </summary>
		private void ConfirmGuestLogin ()
		{
			string deviceId = GSingleton<AccountInfo>.instance.GenerateDeviceID ();
			// Passes the literal text "null" as the name and the generated device ID as the
			// account ID.
			GSingleton<AccountInfo>.instance.SetUserAccount ("null", deviceId, creatures.Request.SnsType.GUEST);
			AccountManager.LoginSucceed ();
		}

		private void CancelGuestLogin ()
		{
			AccountManager.LoginCanceled ();
		}

		/// <summary>
		/// 테스트 ID 입력 팝업 열기
		/// </summary>
		private void OpenTestIDInputPopup ()
		{
			// Closed first so the popup can take input. If either UI object is missing, the method
			// returns with no popup and no login.
			WaitCollider.Close (AccountManager.ACCOUNT_PROC_COLLIDER_KEY);
			this.InitLoginUI ();

			if (_testIDInputPopup == null)
			{
				return;
			}

			if (_loginBox == null)
			{
				return;
			}

			_testIDInputPopup.OpenPopup (false);
			_testIDInputPopup.SetConfirmationFunc (this.LoginTestID);
			// Called after the popup is opened, so input field 0 is filled from the saved ID if
			// the file exists.
			this.LoadTestId ();

			if (_loginBox.activeSelf == true)
			{
				_loginBox.SetActive (false);
			}
		}

		/// <summary>
		/// 저장된 테스트 ID 읽기
		/// </summary>
		private void LoadTestId ()
		{
			// Same path as SaveTestId. BinaryReader.ReadString reads the length-prefixed string
			// that BinaryWriter.Write(string) stored there.
			string path = Util.Text.StringFormat (new string[] { UnityEngine.Application.persistentDataPath, "/editor_testid.save" });

			if (System.IO.File.Exists (path) == false)
			{
				return;
			}

			System.IO.FileStream fileStream = new System.IO.FileStream (path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			System.IO.BinaryReader reader = new System.IO.BinaryReader (fileStream);
			_testIdString = reader.ReadString ();
			InputPopup.SetValue (0, _testIdString);
			reader.Close ();
			fileStream.Close ();
		}

		/// <summary>
		/// 입력된 테스트 ID로 로그인
		/// </summary>
		private void LoginTestID ()
		{
			if (_testIDInputPopup == null)
			{
				return;
			}

			_testIDInputPopup.gameObject.SetActive (false);

			string inputId = InputPopup.GetValue (0);

			// The file is rewritten only when the entry differs, including when the field has been
			// cleared to empty.
			if (_testIdString.Equals (inputId) == false)
			{
				_testIdString = inputId;
				this.SaveTestId ();
			}

			// An empty ID opens the popup again, after the done button has closed it, so that
			// another ID can be entered.
			if (string.IsNullOrEmpty (_testIdString) == true)
			{
				_testIDInputPopup.SetCloseAfterFunc (this.OpenTestIDInputPopup);
				return;
			}

			// GenerateTestID receives the entered text before the popup closes and LoginSucceed
			// moves the flow on.
			GSingleton<AccountInfo>.instance.GenerateTestID (_testIdString);
			_testIDInputPopup.ClosePopup ();
			AccountManager.LoginSucceed ();
		}

		/// <summary>
		/// 테스트 ID 저장
		/// </summary>
		private void SaveTestId ()
		{
			string path = Util.Text.StringFormat (new string[] { UnityEngine.Application.persistentDataPath, "/editor_testid.save" });

			System.IO.FileStream fileStream = new System.IO.FileStream (path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter (fileStream);
			writer.Write (_testIdString);
			writer.Close ();
			fileStream.Close ();
		}
	}
}
