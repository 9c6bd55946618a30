using System.Collections.Generic;
using UnityEngine;
using creatures;

namespace Creatures
{
    /// <summary>
    /// The service's device-side helpers: the native log, the local reminders, and the package
    /// popups the game server announced at login (by popup type: main, shop and fail).
    /// </summary>
    public class ServiceModule : GSingleton<ServiceModule>
    {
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

        public class PackagePopupReward
        {
            public long seq;
            public int shopIndex;
            public List<Response.EventReward> rewardList;
        }

        public List<PackagePopup> packagePopupMainOpenList = new List<PackagePopup>();
        public List<PackagePopup> packagePopupShopOpenList = new List<PackagePopup>();
        public List<PackagePopup> packagePopupFailOpenList = new List<PackagePopup>();

        public static void NativeLog(string message)
        {
            Debug.Log(message);
        }

        public static void NativeLogError(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Local reminders are shown by the device's notification service; headless there is none,
        /// so reserving and cancelling them is only logged.
        /// </summary>
        public static void AddLocalPushRetention24h()
        {
            NativeLog(" Log> Local push: come-back reminder in 24 hours");
        }

        public static void AddLocalPushRetention7day()
        {
            NativeLog(" Log> Local push: come-back reminder in 7 days");
        }

        public static void CancelReservedNotification(int notificationId)
        {
            NativeLog(" Log> Local push cancelled: " + notificationId);
        }
    }
}
