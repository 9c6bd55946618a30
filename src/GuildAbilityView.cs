namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The guild's abilities (tab 1 of the guild frame): one GuildAbilitySimpleInfo slot a
    /// 512_GuildAbility row, locked below its opening guild level; a slot's tap shows the ability
    /// in GuildAbilityEquipPopup.
    /// </summary>
    public class GuildAbilityView : ContentsViewBase
    {
        private List<int> _abilityIndexList;

        public override void OnInitialize()
        {
            _abilityIndexList = new List<int>(TableGuildAbility.GetSheet().Keys);
            for (int i = 0; i < _abilityIndexList.Count && parts.ContainsKey(i); i++)
            {
                int abilityIndex = _abilityIndexList[i];
                EventDelegate.Add(GetPart<UIButton>(i).onClick, () => OpenEquipPopup(abilityIndex));
            }
        }

        public override void OpenView()
        {
            base.OpenView();

            GuildMainView guildMain = GetView<GuildMainView>(ViewNo.GuildMain);
            _contentsFrame.OpenTabFrame(1, "Tab_Guild", "Tab_GuildAbility", "Tab_Raid", "Tab_MEMBER", "Tab_Request");
            _contentsFrame.SetTabdelegate(guildMain.OpenView,
                                          null,
                                          () => guildMain.OpenTabView(ViewNo.GuildRaidView),
                                          () => guildMain.OpenTabView(ViewNo.GuildMemberListViewer),
                                          () => guildMain.OpenTabView(ViewNo.GuildRequestUpgradeView));

            for (int i = 0; i < _abilityIndexList.Count && parts.ContainsKey(i); i++)
            {
                GetPart<GuildAbilitySimpleInfo>(i).SetSimpleInfo(_abilityIndexList[i]);
            }
        }

        private void OpenEquipPopup(int abilityIndex)
        {
            int abilityLevel;
            GSingleton<StorageUser>.instance.guildData.guildAbilityList.TryGetValue(abilityIndex, out abilityLevel);
            GuildAbilityEquipPopup popup = PopupBase.GetPopup<GuildAbilityEquipPopup>(PopupUINo.GuildAbilityEquipPopup);
            popup.OpenPopup(false);
            popup.SetPopup(abilityIndex, abilityLevel);
        }
    }
}
