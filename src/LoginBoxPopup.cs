using UnityEngine;
using creatures;

namespace Creatures
{
    /// <summary>
    /// The login box of the title scene ("UI Root/LoginBoxDefault"). Its guest button logs in with
    /// the device's guest account; once the account is known it is kept in account.inf, so the
    /// next start logs the same player in, and the login server is reached. After the login
    /// servers the game goes to the Contents scene.
    /// </summary>
    public class LoginBoxPopup : MonoBehaviour
    {
        private void Awake()
        {
            EventDelegate.Add(transform.FindChild("BtnGuestLogin").GetComponent<UIButton>().onClick, OnGuestLogin);
        }

        private void OnGuestLogin()
        {
            OnSNSLogin(Request.SnsType.GUEST);
        }

        public void OnSNSLogin(Request.SnsType snsType)
        {
            LoginManager._selectedSNSType = snsType;
            AccountManager.ClearLoginCallbacks();
            AccountManager.CallbackLoginSucceed = ConnectLoginServer;
            AccountManager.AccountLogIn(snsType);
        }

        public static void ConnectLoginServer()
        {
            GSingleton<AccountInfo>.instance.WriteUserAccount();
            LoginManager.isAccountLogined = true;
            LoginManager._callbackGoToCotentsScene = GoToContentsScene;
            LoginManager.ConnectLoginServer();
        }

        private static void GoToContentsScene()
        {
            SceneChanger.ChangeScene(SceneList.Contents);
        }
    }
}
