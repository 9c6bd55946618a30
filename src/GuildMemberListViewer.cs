/*
 * Opens the guild frame on its members tab and wires the other four tabs back to GuildMainView. It
 * then requests GET_GUILD_MEMBERS and shows each returned OneLineUserInfo as a UserData row
 * through the list base class.
 */
using System.Collections.Generic;
using creatures;

namespace Creatures
{
    /// <summary>
    /// The members tab (tab 3) of the guild frame: one GuildMemberSimpleInfo row a member of
    /// GET_GUILD_MEMBERS, with rank, position, last login and today's attendance.
    /// </summary>
    public class GuildMemberListViewer : ListViewerBase
    {
        public override void OnInitialize()
        {
            base.OnInitialize();

            SetSimpleInfoGap(93, 1);
        }

        public override void OpenView()
        {
            base.OpenView();

            GuildMainView guildMain = GetView<GuildMainView>(ViewNo.GuildMain);
            // Tab indices count from 0 in the order of the names that follow, so 3 selects
            // Tab_MEMBER.
            _contentsFrame.OpenTabFrame(3, "Tab_Guild", "Tab_GuildAbility", "Tab_Raid", "Tab_MEMBER", "Tab_Request");
            // The delegates follow the same order as the names. The fourth is null because the
            // members tab is this view, and the first reopens GuildMainView itself rather than one
            // of its tab views.
            _contentsFrame.SetTabdelegate(guildMain.OpenView,
                                          () => guildMain.OpenTabView(ViewNo.GuildAbilityView),
                                          () => guildMain.OpenTabView(ViewNo.GuildRaidView),
                                          null,
                                          () => guildMain.OpenTabView(ViewNo.GuildRequestUpgradeView));

            Request request = new Request();
            request.serial = 1;
            SendGameServer(C2S_Command.GET_GUILD_MEMBERS, request, ResponseGetGuildMembers);
        }

        private void ResponseGetGuildMembers(Response msg)
        {
            List<UserData> memberList = new List<UserData>();
            foreach (Response.OneLineUserInfo member in msg.guild_member_list)
            {
                memberList.Add(new UserData(member));
            }

            SetDataListWithRefresh(ResponsePacketType.GuildMemberSimpleInfo, memberList);
        }
    }
}
