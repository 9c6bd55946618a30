/*
 * Sets up the main formation screen. The side panel's child objects are collected into a
 * dictionary keyed by number, and the one under key 1 becomes the VIP benefit button that opens
 * the benefit popup. Each opening fills the formation from the current deck.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class MainCreatureFormationView : CreatureFormationViewBase
	{
		enum ParentParts
		{
			UISide = 1,
		}

        enum Parts
        {
            OpenVIPBenefit = 1,
        }

        Dictionary<int, GameObject> _uiObjectDic;

        UIButton _vipBenefitButton;

		public MainCreatureFormationView()
		{
		}

		public override void OnInitializeFormationView()
		{
            GameObject parentUI = GetPart<GameObject>(ParentParts.UISide);
            _uiObjectDic = UI.GetUIChildList<GameObject>(parentUI); 

            // The child is looked up by the int value of Parts.OpenVIPBenefit, so that value must
            // match the button's key.
            _vipBenefitButton = _uiObjectDic[(int)Parts.OpenVIPBenefit].GetComponent<UIButton>(); 
            EventDelegate.Add(_vipBenefitButton.onClick, new EventDelegate.Callback(OpenBenefitPopup));
		}

        private void OpenBenefitPopup()
        {
            VipBenefitPopup popup = (VipBenefitPopup)PopupBase.GetPopup(PopupUINo.BenefitPopup);
            popup.OpenPopup(false);
        }

		public override void OpenView()
		{
			base.OpenView();
			SetCreatureByFormationDeck(FormationDeck.current);
		}

		public override void CloseView()
		{
			base.CloseView();
		}	
	}
}
