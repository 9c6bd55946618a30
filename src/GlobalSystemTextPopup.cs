/*
 * Follows the same singleton pattern as the system popup, but for a text popup. Awake loads the
 * text popup prefab under this object, parents it to the scene's UIRoot and opens it. Static calls
 * then forward title, message, buttons, callbacks and depth to it, and each forwarding setter logs
 * an error and returns while the popup is null. A stored id is kept apart from the popup and is
 * cleared only by the parameterless ClosePopup.
 */
namespace Creatures
{
using UnityEngine;

public class GlobalSystemTextPopup : MonoSingleton<GlobalSystemTextPopup> {

    //인스턴스화된 팝업
    public static SystemTextPopup popup;
    static int _id = 0;

    public void Awake() {
        popup = ResourceLoader.CreatePrefab("UI/Popup/", "GlobalSystemTextPopup.prefab", transform).GetComponent<SystemTextPopup>();
        if (null != FindObjectOfType<UIRoot>()) {
            // Parenting keeps the world position, so local position and scale are reset afterwards
            // to align with the UIRoot.
            transform.parent = FindObjectOfType<UIRoot>().transform;
        }
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        popup.OpenPopup(true);
    }

    public static void SetOneButtonLayout(bool isTrue)
    {
        if (isTrue) {
            popup.HideCancelButton(true);
        } else {
            popup.HideCancelButton(false);
        }
    }

    public static void OpenPopup() {
        // Activates this object and the popup before OpenPopup, so a deactivated popup is shown
        // again.
        GlobalSystemTextPopup.instance.gameObject.SetActive(true);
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
            UnityEngine.Debug.LogError(" Err> GlobalSystemTextPopup : popup is null");
            return;
        }

        // isCancel is passed through to the popup together with the title and message.
        popup.SetPopup(title, message, isCancel);
    }

    public static void SetConfirmationFunc(EventDelegate.Callback func)
    {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemTextPopup : popup is null");
            return;
        }
        popup.SetConfirmationFunc(func);
    }

    public static void SetCancelFunc(EventDelegate.Callback func)
    {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemTextPopup : popup is null");
            return;
        }
        popup.SetCancelFunc(func);
    }

    public static void SetCloseAfterFunc(EventDelegate.Callback func) {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemTextPopup : popup is null");
            return;
        }
        popup.SetCloseAfterFunc(func);
    }

    public static void SetDepth(int depth) {
        if (popup == null) {
            UnityEngine.Debug.LogError(" Err> GlobalSystemTextPopup : popup is null");
            return;
        }
        popup.GetComponent<UIPanel>().depth = depth;
    }

    /// <summary>
    /// The id is only stored; GetPopupId returns it until the parameterless ClosePopup sets it back
    /// to 0.
    /// </summary>
    public static void SetPopupId(int popupId) {
        _id = popupId;
    }

    public static int GetPopupId() {
        return _id;
    }
}

}
