/*
 * Base for store purchase modules: any subclass constructor first logs the module type and runs
 * the subclass's InitializePurchase, and readIOSReceipt returns a receipt file's bytes as Base64
 * text.
 */
using System;
using System.IO;
using Creatures;

/// <summary>
/// 구매 인터페이스.
/// </summary>
public abstract class IPurchase
{
    public IPurchase()
    {
        Util.LOG.DebugUI(" IPurchase.cs> IPurchase() : Purchase Module Create : " + this.ToString());

        // The subclass override runs here, before the subclass constructor body does.
        this.InitializePurchase();
    }

    public abstract bool IsInitializedPurchase { get; }
    
    /// <summary>
    /// 구매 모듈 초기화.
    /// </summary>
    public abstract void InitializePurchase();

    /// <summary>
    /// 아이디에 해당하는 물건 구매하기.
    /// </summary>
    /// <param name="storeTableId"></param>
    public abstract void PurchaseGood(int storeTableId);

    protected static string readIOSReceipt(string originalReceiptUrl)
    {
        string localUrl = string.Empty;

        if (originalReceiptUrl.StartsWith("file://"))
        {
            localUrl = originalReceiptUrl.Substring(7);
        }
        else
        {
            localUrl = originalReceiptUrl;
        }

        return System.Convert.ToBase64String(File.ReadAllBytes(localUrl));
    }
}
