/*
 * Slot parts are numbered from 0 upward in the order of the 512_GuildAbility sheet's keys, and
 * each slot's tap remembers its ability as the selection, redraws the slots and opens the equip
 * popup. The level-up button and the popup's confirm both end in RequestAbility, which sends the
 * chosen command with the ability index. The single ResponseAbility handler stores the returned
 * guild abilities and redraws. Until a slot is tapped, _selectedAbilityIndex stays at -1 and the
 * level-up request is not sent.
 */
namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The guild's abilities (tab 1 of the guild frame): one GuildAbilitySimpleInfo slot a
    /// 512_GuildAbility row, locked below its opening guild level; a slot's tap selects the ability
    /// and shows it in GuildAbilityEquipPopup, whose Done makes it one of the guild's two
    /// representative abilities (CHANGE_GUILD_ABILITY); the level-up button raises the selected
    /// ability a level (LEVEL_UP_ABILITY).
    /// </summary>
    public class GuildAbilityView : ContentsViewBase
    {
        /// <summary>
        /// The level-up button sits at part id 10, above the slot ids that count up from 0.
        /// </summary>
        private const int LevelUpButton = 10;

        private List<int> _abilityIndexList;
        /// <summary>
        /// A value of -1 means no ability is selected yet.
        /// </summary>
        private int _selectedAbilityIndex = -1;

        public override void OnInitialize()
        {
            _abilityIndexList = new List<int>(TableGuildAbility.GetSheet().Keys);
            // The loop stops at whichever runs out first, so 12 sheet rows and 8 slot parts give 8
            // bound slots.
            for (int i = 0; i < _abilityIndexList.Count && parts.ContainsKey(i); i++)
            {
                // A local copy of the row is taken so that each lambda captures its own ability,
                // not the loop variable i.
                int abilityIndex = _abilityIndexList[i];
                EventDelegate.Add(GetPart<UIButton>(i).onClick, () => OpenEquipPopup(abilityIndex));
            }
            // The selection is read when the button is clicked, not when the handler is added.
            EventDelegate.Add(GetPart<UIButton>(LevelUpButton).onClick, () => RequestAbility(creatures.C2S_Command.LEVEL_UP_ABILITY, _selectedAbilityIndex));
        }

        public override void OpenView()
        {
            base.OpenView();

            GuildMainView guildMain = GetView<GuildMainView>(ViewNo.GuildMain);
            _contentsFrame.OpenTabFrame(1, "Tab_Guild", "Tab_GuildAbility", "Tab_Raid", "Tab_MEMBER", "Tab_Request");
            // Tab 1, this view, gets no delegate, and the other tabs route through GuildMainView.
            _contentsFrame.SetTabdelegate(guildMain.OpenView,
                                          null,
                                          () => guildMain.OpenTabView(ViewNo.GuildRaidView),
                                          () => guildMain.OpenTabView(ViewNo.GuildMemberListViewer),
                                          () => guildMain.OpenTabView(ViewNo.GuildRequestUpgradeView));

            RefreshSlots();
        }

        private void RefreshSlots()
        {
            for (int i = 0; i < _abilityIndexList.Count && parts.ContainsKey(i); i++)
            {
                GetPart<GuildAbilitySimpleInfo>(i).SetSimpleInfo(_abilityIndexList[i]);
                // Only the slot whose ability equals the current selection is highlighted.
                GetPart<GuildAbilitySimpleInfo>(i).SelectSimpleInfo(_abilityIndexList[i] == _selectedAbilityIndex);
            }
        }

        private void OpenEquipPopup(int abilityIndex)
        {
            _selectedAbilityIndex = abilityIndex;
            RefreshSlots();

            int abilityLevel;
            // When the guild does not own this ability, TryGetValue leaves the level at 0.
            GSingleton<StorageUser>.instance.guildData.guildAbilityList.TryGetValue(abilityIndex, out abilityLevel);
            GuildAbilityEquipPopup popup = PopupBase.GetPopup<GuildAbilityEquipPopup>(PopupUINo.GuildAbilityEquipPopup);
            popup.OpenPopup(false);
            // The ability index is captured now, so confirming changes the ability that was tapped
            // even if the selection moves later.
            popup.SetConfirmationFunc(() => RequestAbility(creatures.C2S_Command.CHANGE_GUILD_ABILITY, abilityIndex));
            popup.SetPopup(abilityIndex, abilityLevel);
        }

        private void RequestAbility(creatures.C2S_Command command, int abilityIndex)
        {
            // A negative index, such as the initial -1, sends nothing.
            if (abilityIndex < 0)
            {
                return;
            }
            creatures.Request request = new creatures.Request();
            request.ability_index = abilityIndex;
            SendGameServer(command, request, ResponseAbility, false);
        }

        /// <summary>
        /// Both replies carry the guild with its abilities.
        /// </summary>
        private void ResponseAbility(creatures.Response msg)
        {
            // The stored guild abilities are replaced before the slots are redrawn, so the slots
            // show the new levels.
            GSingleton<StorageUser>.instance.SetGuildAbilities(msg.my_guild_info);
            RefreshSlots();
        }
    }
}
