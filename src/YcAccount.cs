/*
 * Drives an Android SDK through AndroidProxy.Call. Login and logout requests go out by method
 * name. The SDK answers through the static YcLoginSuccessed, YcLoginFailed and YcLoginCancel
 * methods with a JSON string. After login, the role methods send the player's ID, nickname, guild,
 * rank, VIP level and gem count from StorageUser to the SDK. _isLoginRole makes YcLoginRole report
 * only once per PlatformLogIn.
 */
using System.Collections.Generic;
using Creatures;
using UnityEngine;


/// <summary>
/// YC SDK
/// </summary>
public class YcAccount : AccountPlatform
{
    /// <summary>
    /// Sent as the argument of the YCLogin and YCLogout calls.
    /// </summary>
    private string _msg = "login";
    /// <summary>
    /// Static so the guard set by the static YcLoginRole is shared with PlatformLogIn, which clears
    /// it.
    /// </summary>
    private static bool _isLoginRole = false;

    public override void PlatformConnect()
    {
    }

    /// <summary>
    /// ±âÁ¸ ¸Þ½ÃÁö ·çÆ¾ ÆË¾÷ Ã³¸®(Initialization message processing popup)
    /// </summary>        
    public static void YcInit()
    {
        AndroidProxy.Call("YCInit");
    }


    /// <summary>
    /// ·Î±×ÀÎ Ã³¸®(Login Processing)
    /// </summary>
    public override void PlatformLogIn()
    {
        // Cleared so the first YcLoginRole after this login reports again.
        _isLoginRole = false;
        Debug.Log("Login = " + _msg);
        AndroidProxy.Call("YCLogin", _msg);
    }

    public override void PlatformLoginForFriendList(VoidCallback callbackFunc)
    {
    }

    /// <summary>
    /// ·Î±×¾Æ¿ô(log out)
    /// </summary>
    public override void PlatformLogOut()
    {
        Debug.Log("Logout = " + _msg);
        AndroidProxy.Call("YCLogout", _msg);
    }

    /// <summary>
    /// ·Î±×¾Æ¿ô(log out)
    /// </summary>
    public static void YcLogout()
    {
        Debug.Log("Logout = ");
        // Unlike PlatformLogOut, this static version needs no instance and sends the fixed
        // argument "logout".
        AndroidProxy.Call("YCLogout", "logout");
    }

    /// <summary>
    /// YC SDK ·Î±×ÀÎ ¼º°ø.(YC SDK login success.)
    /// </summary>
    /// <param name="arg"></param>
    public static void YcLoginSuccessed(string arg)
    {
        if (string.IsNullOrEmpty(arg))
        {
            Debug.LogError(" Err> OnLoginSuccessed : arg is null or empty");
            return;
        }
        Debug.Log(" Log> YcLoginSuccessed : " + arg);
        var obj = MJson.Deserialize(arg) as System.Collections.Generic.Dictionary<string, object>;

        if (obj == null)
        {
            return;
        }

        // uid and logintype must both be present, or the dictionary indexer throws.
        string userId = (string)obj["uid"];
        string loginType = (string)obj["logintype"];

        creatures.Request.SnsType sns = creatures.Request.SnsType.UNKNOWN;

        // Exact matches only. IS_ACCOUNT_SYS maps to SnsType.PG, and any other value stays
        // UNKNOWN.
        if (loginType == "IS_GOOGLE")
        {
            sns = creatures.Request.SnsType.GOOGLE;
        }
		else if (loginType == "IS_FACEBOOK")
        {
            sns = creatures.Request.SnsType.FACEBOOK;
        }
		else if (loginType == "IS_GUEST")
		{
			sns = creatures.Request.SnsType.GUEST;
		}
		else if (loginType == "IS_ACCOUNT_SYS")
		{
			sns = creatures.Request.SnsType.PG;
		}

        Debug.Log("userID:" + userId);
        // The name is stored empty; only the ID and type come from the SDK.
        GSingleton<AccountInfo>.instance.SetUserAccount(string.Empty, userId, sns);
        AccountManager.LoginSucceed();
    }

    /// <summary>
    /// YC SDK 로그인 실패.(YC SDK login failed.)
    /// </summary>
    /// <param name="arg"></param>
    public static void YcLoginFailed(string arg)
    {
        if (string.IsNullOrEmpty(arg))
        {
            Debug.LogError(" Err> OnLoginFailed : arg is null or empty");
            return;
        }

        var obj = MJson.Deserialize(arg) as System.Collections.Generic.Dictionary<string, object>;

        if (obj == null)
        {
            return;
        }

        // The failure payload uses the keys code and msg, unlike the success payload.
        long errorCode = (long)obj["code"];
        string message = (string)obj["msg"];

        Debug.Log(" Log> OnLoginFailed : " + arg);
        Debug.Log("errorCode:" + errorCode + ", message: " + message);
        AccountManager.LoginFailed(message);
    }

    /// <summary>
    /// YC sdk ·Î±×ÀÎ Ãë¼Ò(YC sdk login cancel)
    /// </summary>
    /// <param name="arg"></param>
    public static void YcLoginCancel(string arg)
    {
        // The argument is only logged; a cancel needs no parsing and has no null check.
        Debug.Log(" Log> OnLoginCancel : " + arg);
        AccountManager.LoginCanceled();
    }

    /// <summary>
    /// ¹®ÆÄ½º ¿ªÇÒ ¸í Ãâ·ÂÇÔ¼ö(puzel query role name output fuction)
    /// </summary>
    public static void YcCreateRole()
    {
        Debug.Log("YcCreateRole");

        // Values are sent as strings in this order: user ID, nickname, VIP level, gems.
        AndroidProxy.Call("YCCreateRole", GSingleton<StorageUser>.instance.userId.ToString(), GSingleton<StorageUser>.instance.nickName, GSingleton<StorageUser>.instance.vipLevel.ToString(), GSingleton<StorageUser>.instance.gem.ToString());
    }

    /// <summary>
    /// ¹®ÆÄ½º ¿ªÇÒ ¸í Ãâ·ÂÇÔ¼ö(puzel query role name output fuction)
    /// </summary>
    public static void YcLoginRole()
    {
        // Returns without calling the SDK when the role was already reported since the last
        // PlatformLogIn.
        if (_isLoginRole == true)
        {
            Debug.Log("YcLoginRole RETURN");
            return;
        }

        _isLoginRole = true;
        Debug.Log("YcLoginRole");

        string guildIdString = string.Empty;
        string guildNameString = string.Empty;

        // Without guild data, both guild arguments are sent as empty strings.
        if (GSingleton<StorageUser>.instance.guildData != null)
        {
            guildIdString = GSingleton<StorageUser>.instance.guildId.ToString();
            guildNameString = GSingleton<StorageUser>.instance.guildData.name;
        }

        AndroidProxy.Call("YCLoginRole", GSingleton<StorageUser>.instance.userId.ToString(), GSingleton<StorageUser>.instance.nickName, guildIdString, guildNameString, GSingleton<StorageUser>.instance.rank.ToString(), GSingleton<StorageUser>.instance.vipLevel.ToString(), GSingleton<StorageUser>.instance.gem.ToString());
    }

    /// <summary>
    /// ¹®ÆÄ½º ·¹º§¾÷ ¸í Ç¥½Ã(puzel level up role name output)
    /// </summary>
    public static void YcLevelRole()
    {
        // Sends the same seven arguments as YcLoginRole but has no once-only guard, so every call
        // reaches the SDK.
        Debug.Log("YcLevelRole");

        string guildIdString = string.Empty;
        string guildNameString = string.Empty;

        if (GSingleton<StorageUser>.instance.guildData != null)
        {
            guildIdString = GSingleton<StorageUser>.instance.guildId.ToString();
            guildNameString = GSingleton<StorageUser>.instance.guildData.name;
        }

        AndroidProxy.Call("YCLevelRole", GSingleton<StorageUser>.instance.userId.ToString(), GSingleton<StorageUser>.instance.nickName, guildIdString, guildNameString, GSingleton<StorageUser>.instance.rank.ToString(), GSingleton<StorageUser>.instance.vipLevel.ToString(), GSingleton<StorageUser>.instance.gem.ToString());
    }

    /// <summary>
    /// ÆäÀÌ½º ºÏ °ø¿ë°ø¿ë °øÀ¯Ã³¸®(facebook share)
    /// </summary>
    public static void YcFBShare()
    {
        Debug.Log("YcFBShare");
        // No player data is passed with this call or with YCFbFriendList below.
        AndroidProxy.Call("YCShare");
    }

    /// <summary>
    /// ÆäÀÌ½º ºÏ °ø¿ë°ø¿ë ¸¹ÀÌ°¡±â ½ÇÇàÃ³¸®(facebook friend and nearly friend)
    /// </summary>
    public static void YcFBFrendList()
    {
        Debug.Log("YcFBFrendList");
        AndroidProxy.Call("YCFbFriendList");
    }

    
}
