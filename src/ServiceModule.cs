using System.Collections.Generic;

using UnityEngine;

using creatures;

namespace Creatures
{
    /// <summary>
    /// The game's bridge to the device: native log lines, local reminders, and the package popups
    /// the server offers at login.
    /// </summary>
    public class ServiceModule : GSingleton<ServiceModule>
    {
        public class PackagePopupReward
        {
            public long seq;
            public int shopIndex;
            public List<Response.EventReward> rewardList;
        }

        public class PackagePopup
        {
            public int popupId;
            public string url;
            public int popupType;
            public int firstPeriod;
            public int secondPeriod;
            public long lastPurchasedTime;
            public List<PackagePopupReward> packageList;
        }

        public List<PackagePopup> packagePopupMainOpenList = new List<PackagePopup>();
        public List<PackagePopup> packagePopupShopOpenList = new List<PackagePopup>();
        public List<PackagePopup> packagePopupFailOpenList = new List<PackagePopup>();

        public static void NativeLog(string log)
        {
            Debug.Log(log);
        }

        public static void NativeLogError(string log)
        {
            Debug.LogError(log);
        }

        /// <summary>
        /// Local reminders are the device's; headless none is reserved, so there is no id to keep
        /// or to cancel.
        /// </summary>
        public static void AddLocalPushRetention24h()
        {
        }

        public static void AddLocalPushRetention7day()
        {
        }

        public static void CancelReservedNotification(int notificationId)
        {
        }

        public static void AddLocalPushActionPoint(int seconds)
        {
        }

        public static void CancelLocalPushActionPoint()
        {
        }

        public static void AddLocalPushFreeGemGacha()
        {
        }

        public static void AddLocalPushFreeCpGacha()
        {
        }

        public static void CancelAllLocalNotification()
        {
        }

        /// <summary>
        /// The store's product id of a StoreInfo row.
        /// </summary>
        public static string GetProductID(int storeTableId)
        {
            return TableStoreInfo.GetProductIdForIOS(storeTableId);
        }
    }
}
