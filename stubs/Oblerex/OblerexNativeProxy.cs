// Stand-in for the Oblerex (Zalo) SDK's native proxy: there is no native side headless, so each call is only recorded and logged, and no login or payment ever answers.
using UnityEngine;

public static class OblerexNativeProxy
{
    /// <summary>The last call asked of the native side, e.g. "ShowWallet(user, 100, product, txn, {...})"; for tests.</summary>
    public static string LastCall;

    public static void OblerexLogin()
    {
        Record("OblerexLogin");
    }

    public static void OblerexLogout()
    {
        Record("OblerexLogout");
    }

    public static void ShowWallet(string userId, int amount, string productId, string transactionId, string extraData)
    {
        Record("ShowWallet", userId, amount, productId, transactionId, extraData);
    }

    public static void ShowWalletDirectSMS(string userId, int amount, string productId, string transactionId, string extraData)
    {
        Record("ShowWalletDirectSMS", userId, amount, productId, transactionId, extraData);
    }

    public static void ShowCustomerSupport()
    {
        Record("ShowCustomerSupport");
    }

    public static void InitializeOpenInviteFriendsPopup()
    {
        Record("InitializeOpenInviteFriendsPopup");
    }

    public static void InviteFriendsFacebook()
    {
        Record("InviteFriendsFacebook");
    }

    public static void InviteFriendsZalo()
    {
        Record("InviteFriendsZalo");
    }

    static void Record(string method, params object[] args)
    {
        LastCall = method + "(" + string.Join(", ", args) + ")";
        Debug.Log("Oblerex: " + LastCall);
    }
}
