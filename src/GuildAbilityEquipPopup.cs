/*
 * Shows one guild ability: its icon, its level and name, a description filled with the skill's
 * numbers at that level, and the gold cost of changing abilities at the player's guild level. The
 * done button closes the popup and can run a callback given by the caller.
 */
using UnityEngine;
using static Util;

namespace Creatures
{
	public class GuildAbilityEquipPopup : PopupBase
	{
		enum Parts
		{
			AbilityIcon,
			AbilityName,
			AbilityInfo,
			DoneButton,
			CostInfo
		}
		
		private UISprite _abilityIcon;
		private UILabel _abilityName;
		private UILabel _abilityInfo;
		private UIButton _doneButton;
		private UILabel _costInfo;
		
		public override void OnInitialize()
		{
			_abilityIcon = GetPart<UISprite>(Parts.AbilityIcon);
			_abilityName = GetPart<UILabel>(Parts.AbilityName);
			_abilityInfo = GetPart<UILabel>(Parts.AbilityInfo);
			_doneButton = GetPart<UIButton>(Parts.DoneButton);
			_costInfo = GetPart<UILabel>(Parts.CostInfo);
		}

		public override void OpenPopup(bool isIndependent)
		{
			base.OpenPopup(isIndependent);
			
			// Adds ClosePopup to the done button on every opening; SetConfirmationFunc clears that
			// list and rebuilds it.
			EventDelegate.Add(_doneButton.onClick, new EventDelegate.Callback(ClosePopup));			
		}

		/// <summary>
		/// abilityIndex maps to a creature skill id, and the skill's description is used as a
		/// format string whose slots 0, 1 and 2 receive the value, multiplier and ratio at
		/// abilityLevel.
		/// </summary>
		public void SetPopup(int abilityIndex, int abilityLevel) {
			int creatureSkillId = TableGuildAbility.GetGuildAbilityIndex(abilityIndex);
			_abilityIcon.spriteName = TableGuildAbility.GetAbilityicon(abilityIndex);
			_abilityName.text = "LV." + abilityLevel + " " + TableCreatureSkill.GetName(creatureSkillId);
			_abilityInfo.text = string.Format(TableCreatureSkill.GetDescription(creatureSkillId), 
												Util.GameContents.GetSkillValue(creatureSkillId, abilityLevel),
												Util.GameContents.GetSkillMulti(creatureSkillId, abilityLevel),
												Util.GameContents.GetSkillRatio(creatureSkillId, abilityLevel));
			_costInfo.text = Localize.GetLocalizeText("Cont_RepresentAbilityChangeValue", TableGuildLevel.GetGuildAbilityChangeGold(StorageUser.instance.guildData.guildLevel));
		}
		
		public virtual void SetConfirmationFunc(EventDelegate.Callback func)
		{
			_doneButton.onClick.Clear();
			
			// Delegates compare by target and method, so passing ClosePopup is skipped here and
			// the button still ends up with a single ClosePopup handler.
			if(func != new EventDelegate.Callback(ClosePopup) && func != null)
			{
				EventDelegate.Add(_doneButton.onClick, func);
			}
			
			// Added after func, so ClosePopup is always the last handler in the list.
			EventDelegate.Add(_doneButton.onClick, new EventDelegate.Callback(ClosePopup));
		}
	}
}
