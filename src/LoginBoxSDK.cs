using creatures;

namespace Creatures
{
    /// <summary>
    /// The YC SDK's login for the PG market: the SDK is initialised before the first login, and
    /// the player's role is reported once the game has the player's data.
    /// </summary>
    public class LoginBoxSDK : MonoSingleton<LoginBoxSDK>
    {
        public bool IsYcInit;

        public void YcLogin()
        {
            if (!IsYcInit)
            {
                YcAccount.YcInit();
                IsYcInit = true;
            }
            AccountManager.AccountLogIn(Request.SnsType.PG);
        }

        public void UserLogin()
        {
            YcAccount.YcLoginRole();
        }
    }
}
