/*
 * Keeps one popup-menu button shared by all UIs, created from a prefab under this singleton on
 * first need. OpenPopupMenu places it and binds one caller action, and ClosePopupMenu hides it.
 */
namespace Creatures {
    using UnityEngine;

    /// <summary>
    /// 여러 UI에서 사용하고 있는 부분으로 글로벌로 스크립트 작성
    /// </summary>
    public class GlobalPopupMenu : MonoSingleton<GlobalPopupMenu> {
        public static UIButton popupMenu = null;
        public void Awake() {
            InitMenuPopup();
        }

        private void InitMenuPopup() {
            if(null != popupMenu) {
                return;
            }
            popupMenu = ResourceLoader.CreatePrefab("UI/", "PopupMenu.prefab", transform).GetComponent<UIButton>();
        }

        /// <summary>
        /// Old handlers are cleared first, so only this caller's delegate runs. It runs before
        /// ClosePopupMenu, which hides the menu after every click.
        /// </summary>
        public static void OpenPopupMenu(EventDelegate del, Vector3 pos) {
            GlobalPopupMenu.instance.InitMenuPopup();
            popupMenu.gameObject.SetActive(true);
            popupMenu.transform.position = pos;
            popupMenu.onClick.Clear();
            EventDelegate.Add(popupMenu.onClick, del);
            EventDelegate.Add(popupMenu.onClick, ClosePopupMenu);
        }

        public static void ClosePopupMenu() {
            popupMenu.onClick.Clear();

            popupMenu.gameObject.SetActive(false);
        }
    }
}
