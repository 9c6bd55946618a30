// Stand-in for Stan's Assets Ultimate Mobile: the billing service connects; the game service (Google Play sign-in) answers not signed in.
using System;
using SA.Common.Pattern;
using UnityEngine;

public class UM_InAppPurchaseManager : Singleton<UM_InAppPurchaseManager>
{
    public event Action<UM_BillingConnectionResult> OnServiceConnected;

    public bool IsConnected { get; private set; }

    public static UM_InAppPurchaseManager Client
    {
        get { return Instance; }
    }

    /// <summary>The billing service connects at once.</summary>
    public void Connect()
    {
        IsConnected = true;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
}

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTING,
    CONNECTED
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;

    public UM_ConnectionState ConnectionSate { get; private set; }

    /// <summary>The signed-in player: none.</summary>
    public UM_Player Player
    {
        get { return null; }
    }

    /// <summary>Tries to sign in: on the next frame the connection is refused.</summary>
    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTING;
        CallNextFrame(() =>
        {
            ConnectionSate = UM_ConnectionState.DISCONNECTED;
            OnPlayerDisconnected?.Invoke();
        });
    }

    public void Disconnect()
    {
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
    }
}

public class UM_Player
{
    public string PlayerId = "";
    public string Name = "";
    public Texture2D SmallPhoto;

    public void LoadSmallPhoto()
    {
    }
}
