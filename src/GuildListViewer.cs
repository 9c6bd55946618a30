/*
 * Sends GET_GUILD_LIST when the view opens and turns each returned GuildInfo into a
 * GuildSimpleData row for the list base class. The join callback registered at initialize later
 * sends APPLY_TO_JOINING_GUILD for the row the player clicked, and
 * GuildMainView.ResponseJoinedGuild receives the answer.
 */
using System.Collections.Generic;
using creatures;

namespace Creatures
{
    /// <summary>
    /// The guilds a player without one may join (GET_GUILD_LIST), one GuildSimpleInfo row each;
    /// a row's join button asks to join that guild (APPLY_TO_JOINING_GUILD).
    /// </summary>
    public class GuildListViewer : ListViewerBase
    {
        public override void OnInitialize()
        {
            base.OnInitialize();

            SetSimpleInfoGap(110, 1);
            SetSimpleInfoFunc(RequestApplyToJoiningGuild);
        }

        public override void OpenView()
        {
            base.OpenView();

            Request request = new Request();
            request.serial = 1;
            SendGameServer(C2S_Command.GET_GUILD_LIST, request, ResponseGetGuildList);
        }

        private void ResponseGetGuildList(Response msg)
        {
            List<GuildSimpleData> guildList = new List<GuildSimpleData>();
            for (int i = 0; i < msg.guild_list.Count; ++i)
            {
                // The second argument is the 1-based position in the server's order, so the third
                // guild in the answer gets 3.
                guildList.Add(new GuildSimpleData(msg.guild_list[i], i + 1));
            }

            SetDataListWithRefresh(ResponsePacketType.GuildSimpleInfo, guildList);
        }

        private void RequestApplyToJoiningGuild()
        {
            Request request = new Request();
            // The guild name comes from GuildSimpleInfo.current, the row whose button fired, so
            // this only makes sense once a row has been clicked.
            request.guild_name = GuildSimpleInfo.current._currentGuildData._name;
            SendGameServer(C2S_Command.APPLY_TO_JOINING_GUILD, request, GetView<GuildMainView>(ViewNo.GuildMain).ResponseJoinedGuild);
        }
    }
}
