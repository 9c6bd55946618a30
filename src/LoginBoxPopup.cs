using UnityEngine;

using creatures;

namespace Creatures
{
    /// <summary>
    /// The title's login box ("UI Root/LoginBoxDefault"): a button for each sign-in and one for a
    /// migration code. A sign-in that succeeds connects the login server, and the login's end goes
    /// on to the Contents scene.
    /// </summary>
    public class LoginBoxPopup : MonoBehaviour
    {
        private Request.SnsType _snsType;

        private void Awake()
        {
            EventDelegate.Add(transform.FindChild("GuestLogin").GetComponent<UIButton>().onClick, () => OnSNSLogin(Request.SnsType.GUEST));
            EventDelegate.Add(transform.FindChild("FacebookLogin").GetComponent<UIButton>().onClick, () => OnSNSLogin(Request.SnsType.FACEBOOK));
            EventDelegate.Add(transform.FindChild("MigrationCode").GetComponent<UIButton>().onClick, () => transform.FindChild("MigrationCodeInputPopup").GetComponent<MigrationCodeInputPopup>().OpenInputPopup(this));
        }

        public void OnSNSLogin(Request.SnsType snsType)
        {
            _snsType = snsType;
            AccountManager.ClearLoginCallbacks();
            AccountManager.CallbackLoginSucceed = LoginSucceed;
            AccountManager.AccountLogIn(snsType);
        }

        /// <summary>
        /// The account signed in with is kept, so that the next start signs in with it again.
        /// </summary>
        private void LoginSucceed()
        {
            GSingleton<AccountInfo>.instance.WriteUserAccount();
            gameObject.SetActive(false);
            LoginManager._selectedSNSType = _snsType;
            LoginManager._callbackGoToCotentsScene = () => SceneChanger.ChangeScene(SceneList.Contents);
            LoginManager.ConnectLoginServer();
        }
    }
}
