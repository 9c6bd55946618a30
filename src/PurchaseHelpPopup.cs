/*
 * Shows a popup after a failed battle that offers three ways out: inventory, shop or close.
 * Opening marks the dungeon battle as failed in StorageDungeon. Each button writes its choice to
 * dungeonResultState before closing, so code that reads the result after the popup closes knows
 * where to go next.
 */
using UnityEngine;

namespace Creatures
{
    public class PurchaseHelpPopup : PopupBase
    {
        #region [ SYSTEM ]
        enum Parts
        {
            Title = 1,
            GoToInvenButton,
            GoToShopButton,
            CloseButton,
        }

        #endregion

        #region [ MEMBER ]

        UIButton _goToInvenButton;
        UIButton _gotoShopButton;
        UIButton _closeButton;

        #endregion

        #region [ PROPERTY ]

        #endregion

        #region [ FUNCTION ]
        /// <summary>
        /// Each button is wired to a handler that records a result state and then closes.
        /// </summary>
        public override void OnInitialize()
        {
            _goToInvenButton = GetPart<UIButton>(Parts.GoToInvenButton);
            EventDelegate.Add(_goToInvenButton.onClick, MoveInventory);

            _gotoShopButton = GetPart<UIButton>(Parts.GoToShopButton);
            EventDelegate.Add(_gotoShopButton.onClick, MoveShop);

            _closeButton = GetPart<UIButton>(Parts.CloseButton);
            EventDelegate.Add(_closeButton.onClick, PopupClose);
        }

        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
            // The failure flag is set on every open, after the base open.
            StorageDungeon.instance.isBattleFail = true;
        }

        /// <summary>
        /// Popup닫기
        /// </summary>
        void PopupClose()
        {
            // Plain closing is recorded as abandoning the dungeon.
            StorageDungeon.instance.dungeonResultState = DungeonResultState.AbandonDungeon;
            ClosePopup();
        }

        /// <summary>
        /// 인벤토리로 이동하기.
        /// </summary>
        void MoveInventory()
        {
            StorageDungeon.instance.dungeonResultState = DungeonResultState.MoveInventory;
            ClosePopup();
        }

        /// <summary>
        /// 상점으로 이동하기
        /// </summary>
        void MoveShop()
        {
            StorageDungeon.instance.dungeonResultState = DungeonResultState.MoveShop;
            ClosePopup();
        }

        #endregion
    }
}
