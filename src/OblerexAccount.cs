/*
 * Wraps a native SDK login. PlatformLogIn and PlatformLogOut call OblerexNativeProxy, and the
 * result comes back as a JSON string through the static OblerexLoginSuccessed and
 * OblerexLoginFailed methods. Success stores the user ID with an SnsType taken from the login type
 * prefix and calls LoginSucceed. Failure passes the SDK message to LoginFailed.
 */
using System;
using Creatures;
using UnityEngine;

public class OblerexAccount : AccountPlatform
{
    public override void PlatformConnect ()
    {
    }

    public override void PlatformLogIn ()
    {
        OblerexNativeProxy.OblerexLogin();
    }

    public override void PlatformLoginForFriendList (VoidCallback callbackFunc)
    {
    }

    public override void PlatformLogOut ()
    {
	    // The native session is closed before the game's own logout runs.
	    OblerexNativeProxy.OblerexLogout();
        Creatures.AccountManager.GameLogOut();
    }
    
    public static void OblerexLoginSuccessed(string arg)
    {
        if (string.IsNullOrEmpty(arg))
        {
            Debug.LogError(" Err> OnLoginSuccessed : arg is null or empty");
            return;
        }

        // A result that does not parse into a dictionary is dropped without reporting success or
        // failure.
        var obj = MJson.Deserialize(arg) as System.Collections.Generic.Dictionary<string, object>;

        if (obj == null)
        {
            return;
        }

        // userID, sessionID and loginType must be present, or the dictionary indexer throws;
        // userName is optional.
        string userId = (string)obj["userID"];
        string sessionId = (string)obj["sessionID"];
        string loginType = (string)obj["loginType"];
        string userName = string.Empty;
        if(obj.ContainsKey("userName") == true)
        {
            userName = (string)obj["userName"];    
        }


        creatures.Request.SnsType sns = creatures.Request.SnsType.UNKNOWN;

        // Matched by prefix, so a value starting with "GU" becomes GUEST. A type with none of the
        // five prefixes stays UNKNOWN.
        if (loginType.StartsWith("GU") == true)
        {
            sns = creatures.Request.SnsType.GUEST;
        }
        else if(loginType.StartsWith("ZM") == true)
        {
            sns = creatures.Request.SnsType.ZING;
        }
        else if (loginType.StartsWith("ZL") == true)
        {
            sns = creatures.Request.SnsType.ZALO;
        }
        else if (loginType.StartsWith("FB") == true)
        {
            sns = creatures.Request.SnsType.FACEBOOK;
        }
        else if (loginType.StartsWith("GG") == true)
        {
            sns = creatures.Request.SnsType.GOOGLE;
        }

        GSingleton<AccountInfo>.instance.SetUserAccount(string.Empty , userId, sns);
        AccountManager.LoginSucceed();
    }

    /// <summary>
    /// OBLEREX SDK 로그인 실패.
    /// </summary>
    /// <param name="arg"></param>
    public static void OblerexLoginFailed(string arg)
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

        // errorCode is only logged; the message is what LoginFailed receives.
        long errorCode = (long)obj["errorCode"];
        string message = (string)obj["message"];

        Debug.Log(" Log> OnLoginFailed : " + arg);
        Debug.Log("errorCode:" + errorCode + ", message: " + message);
        AccountManager.LoginFailed(message);
    }
}
