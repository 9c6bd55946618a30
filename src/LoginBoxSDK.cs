using creatures;

namespace Creatures
{
    /// <summary>
    /// Login through the YC SDK on the PG market: the title's touch-to-start runs YcLogin; the
    /// SDK answers through YcAccount's callbacks, and then the login server is reached as from
    /// the login box.
    /// </summary>
    public class LoginBoxSDK : MonoSingleton<LoginBoxSDK>
    {
        private bool _isYcInit = false;

        public bool IsYcInit
        {
            get { return _isYcInit; }
        }

        private void Awake()
        {
            YcAccount.YcInit();
            _isYcInit = true;
        }

        public void YcLogin()
        {
            LoginManager._selectedSNSType = Request.SnsType.PG;
            AccountManager.ClearLoginCallbacks();
            AccountManager.CallbackLoginSucceed = LoginBoxPopup.ConnectLoginServer;
            AccountManager.AccountLogIn(Request.SnsType.PG);
        }

        /// <summary>
        /// Tells the SDK which game user logged in, once the player's data is loaded.
        /// </summary>
        public void UserLogin()
        {
            YcAccount.YcLoginRole();
        }
    }
}
