/*
 * Keeps one system popup that any code reaches through static calls. Awake loads the popup prefab
 * as a child, moves this object under the scene's UIRoot and opens the popup. The static setters
 * then forward title, message, cost, callbacks and depth to that popup, logging an error and doing
 * nothing while it is null. A separate static id can be stored and read back, and the
 * parameterless ClosePopup resets it to 0.
 */
namespace Creatures
{
using UnityEngine;

public class GlobalSystemPopup : MonoSingleton<GlobalSystemPopup> {

    //인스턴스화된 팝업
    public static SystemPopup popup;
    /// <summary>
    /// Set by SetPopupId; only the parameterless ClosePopup resets it to 0, while the closeKey
    /// overload leaves it unchanged.
    /// </summary>
    static int _id = 0;

    public void Awake() {
        popup = ResourceLoader.CreatePrefab("UI/Popup/", "00_SystemSmallPopup.prefab", transform).GetComponent<SystemPopup>();
        if (null != FindObjectOfType<UIRoot>()) {
            // Setting parent keeps the world position in Unity, so local position and scale are
            // reset right after to sit at the UIRoot's origin at unit scale.
            transform.parent = FindObjectOfType<UIRoot>().transform;
        }
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        popup.OpenPopup(true);
    }

    public static void SetOneButtonLayout(bool isTrue)
    {
        if (isTrue) {
            // true hides the cancel button for a one-button layout, and false shows it again.
            popup.HideCancelButton(true);
        } else {
            popup.HideCancelButton(false);
        }
    }

    public static void OpenPopup() {
        // Activates the singleton object and the popup before opening, since either may have been
        // deactivated.
        GlobalSystemPopup.instance.gameObject.SetActive(true);
        popup.gameObject.SetActive(true);
        popup.OpenPopup(true);
    }

    public static void ClosePopup()
    {
        _id = 0;
        if (null != popup) {
            popup.ClosePopup();
        }
    }

    public static void ClosePopup(int closeKey) {
        if (!popup.isOpen)
            return;

        if (null != popup) {
            popup.ClosePopup();
        }
    }

    public static void SetPopup(string title, string message, bool isCancel=true) {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemPopup : popup is null");
            return;
        }

        popup.SetPopupLabel(title, message, isCancel);
    }

    public static void SetCostValue(string value, ItemType itemType = ItemType.Gold) {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemPopup : popup is null");
            return;
        }
        // Cash costs are not shown; the call logs and leaves the popup's cost as it was.
        if (itemType == ItemType.Cash) {
            UnityEngine.Debug.Log(" GlobalSystemPopup : cash type");
            return;
        }
        popup.SetCostValue(value, itemType);
    }

    public static void SetConfirmationFunc(EventDelegate.Callback func)
    {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemPopup : popup is null");
            return;
        }
        popup.SetConfirmationFunc(func);
    }

    public static void SetCancelFunc(EventDelegate.Callback func)
    {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemPopup : popup is null");
            return;
        }
        popup.SetCancelFunc(func);
    }

    public static void SetCloseAfterFunc(EventDelegate.Callback func) {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemPopup : popup is null");
            return;
        }
        popup.SetCloseAfterFunc(func);
    }

    public static void SetDepth(int depth) {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemPopup : popup is null");
            return;
        }
        // Sets the depth on the popup's UIPanel, which decides which panels it draws over.
        popup.GetComponent<UIPanel>().depth = depth;
    }

    public static void SetPopupId(int popupId) {
        _id = popupId;
    }

    public static int GetPopupId() {
        return _id;
    }
}

}
