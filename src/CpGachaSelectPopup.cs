/*
 * Offers a single-pull and a ten-pull choice between two shop products. SetPopup sets the title
 * from the single product and fills each button's cost icon and amount, showing "Free" for the
 * single button when flagged. OnInitialize wires no clicks, so SetButtonDelegate has to be called
 * for the buttons to do anything. Each button runs its callback and then closes the popup.
 */
using UnityEngine;

using Network;

namespace Creatures
{
    public class CpGachaSelectPopup : PopupBase
    {
        private enum Parts
        {
        	Title = 1,
            OneButton = 3,
            TenButton,
        }

        private enum ChildParts
        {
            CostIcon = 0,
            CostValue,
            ButtonName,
        }
        
        private UILabel     _titleLabel = null;
        private UIButton    _oneButton = null;
        private UIButton    _tenButton = null;
        
        private EventDelegate.Callback _oneButtonFunc = null;
        private EventDelegate.Callback _tenButtonFunc = null;
        
        public override void OnInitialize()
        {
            _titleLabel = GetPart<UILabel>((int)Parts.Title);
            _oneButton = GetPart<UIButton>((int)Parts.OneButton);
            _tenButton = GetPart<UIButton>((int)Parts.TenButton);
        }
        
        public override void OpenPopup(bool isIndependant)
        {
            base.OpenPopup(isIndependant);
        }
        
        public void SetPopup(int oneIndex, int tenIndex, bool isFree)
        {
            _titleLabel.text = TableShop.GetProductName(oneIndex);
            // The button's first sprite child keeps its current atlas and switches to the sprite
            // for the product's cost type. The label at index 1 holds the cost text.
            Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(_oneButton.gameObject)[0], UI.GetUIChildList<UISprite>(_oneButton.gameObject)[0].atlas.name, Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(oneIndex)));
            if (isFree)
            {
                UI.GetUIChildList<UILabel>(_oneButton.gameObject)[1].text  = "Free";
            }
            else
            {
                UI.GetUIChildList<UILabel>(_oneButton.gameObject)[1].text  = TableShop.GetBuyCostAmount(oneIndex).ToString();
            }
            
            Util.ATLAS.ChangeAtlasWithSprite(UI.GetUIChildList<UISprite>(_tenButton.gameObject)[0], UI.GetUIChildList<UISprite>(_tenButton.gameObject)[0].atlas.name, Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(tenIndex)));
            UI.GetUIChildList<UILabel>(_tenButton.gameObject)[1].text  = TableShop.GetBuyCostAmount(tenIndex).ToString();
        }
        
        public void SetButtonDelegate(EventDelegate.Callback oneButtonFunc, EventDelegate.Callback tenButtonFunc)
        {
            // Each list is cleared first, so repeated calls replace the old callbacks rather than
            // stacking them.
            _oneButton.onClick.Clear();
            EventDelegate.Add(_oneButton.onClick, oneButtonFunc);
            _tenButton.onClick.Clear();
            EventDelegate.Add(_tenButton.onClick, tenButtonFunc);
            
            // ClosePopup is added after the caller's callback, so NGUI runs that callback first
            // and the close comes after it.
            EventDelegate.Add(_oneButton.onClick, ClosePopup);
            EventDelegate.Add(_tenButton.onClick, ClosePopup);
        }
    }
}
