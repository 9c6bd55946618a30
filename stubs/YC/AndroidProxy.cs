// Stand-in for the Android bridge to the YC SDK (login, roles, sharing, YCPay): there is no Java side headless, so each call is only recorded and logged, and no login or payment ever answers.
using UnityEngine;

public static class AndroidProxy
{
    /// <summary>The last call asked of the Java side, e.g. "YCPay(product, 100, txn, url)"; for tests.</summary>
    public static string LastCall;

    public static void Call(string method, params object[] args)
    {
        LastCall = method + "(" + string.Join(", ", args) + ")";
        Debug.Log("YC: " + LastCall);
    }
}
