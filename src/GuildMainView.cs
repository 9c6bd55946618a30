namespace Creatures
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The guild home (tab 0 of the guild frame). A member sees the guild fetched by
    /// GET_MY_GUILD_INFO, the buttons of the guild popups, the day's attendance and the way out;
    /// a player without a guild sees only the way to the guild list and the making of a guild.
    /// </summary>
    public class GuildMainView : ContentsViewBase
    {
        private enum Parts
        {
            GuildName = 1,
            GuildLevel,
            MasterName,
            MemberCount,
            SetupButton,
            RankingButton,
            ActivityLogButton,
            AttendanceButton,
            NoGuildGroup,
            FindGuildButton,
            NewGuildNameInput,
            CreateGuildButton,
            AttendButton,
            LeaveButton,
        }

        private UILabel _guildName;
        private UILabel _guildLevel;
        private UILabel _masterName;
        private UILabel _memberCount;
        private UILabel _noGuild;
        private UIInput _newGuildNameInput;

        public override void OnInitialize()
        {
            _guildName = GetPart<UILabel>(Parts.GuildName);
            _guildLevel = GetPart<UILabel>(Parts.GuildLevel);
            _masterName = GetPart<UILabel>(Parts.MasterName);
            _memberCount = GetPart<UILabel>(Parts.MemberCount);
            _noGuild = GetPart<UILabel>(Parts.NoGuildGroup);
            _newGuildNameInput = GetPart<UIInput>(Parts.NewGuildNameInput);

            EventDelegate.Add(GetPart<UIButton>(Parts.SetupButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildOptionPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.RankingButton).onClick, RequestGuildRanking);
            EventDelegate.Add(GetPart<UIButton>(Parts.ActivityLogButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildActivityLogListPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.AttendanceButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildAttendanceRewardPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.FindGuildButton).onClick, () => GetView(ViewNo.GuildListViewer).OpenView());
            EventDelegate.Add(GetPart<UIButton>(Parts.CreateGuildButton).onClick, RequestCreateGuild);
            EventDelegate.Add(GetPart<UIButton>(Parts.AttendButton).onClick, RequestAttendGuild);
            EventDelegate.Add(GetPart<UIButton>(Parts.LeaveButton).onClick, ConfirmLeaveGuild);
        }

        public override void OpenView()
        {
            base.OpenView();

            bool isMember = 0 < GSingleton<StorageUser>.instance.guildId;
            // The parts from NoGuildGroup to CreateGuildButton are a non-member's; the others a
            // member's.
            foreach (KeyValuePair<int, GameObject> part in parts)
            {
                part.Value.SetActive((part.Key >= (int)Parts.NoGuildGroup && part.Key <= (int)Parts.CreateGuildButton) != isMember);
            }

            if (false == isMember)
            {
                // A player who has just left stays on this view, which base.OpenView leaves as it
                // was: the frame goes back to the title alone, without the member tabs.
                _contentsFrame.OpenTitleFrame("Mid_" + viewNo.ToString(), (int)viewNo);
                _noGuild.text = Localization.Get("Cont_NoGuild");
                return;
            }

            _contentsFrame.OpenTabFrame(0, "Tab_Guild", "Tab_GuildAbility", "Tab_Raid", "Tab_MEMBER", "Tab_Request");
            _contentsFrame.SetTabdelegate(null,
                                          () => OpenTabView(ViewNo.GuildAbilityView),
                                          () => OpenTabView(ViewNo.GuildRaidView),
                                          () => OpenTabView(ViewNo.GuildMemberListViewer),
                                          () => OpenTabView(ViewNo.GuildRequestUpgradeView));

            creatures.Request request = new creatures.Request();
            request.serial = 1;
            SendGameServer(creatures.C2S_Command.GET_MY_GUILD_INFO, request, ResponseGetMyGuildInfo, false);
        }

        /// <summary>
        /// Opens one of the guild tabs. The raid tab first needs GET_RAIDS; the raid view opens
        /// with its reply.
        /// </summary>
        public void OpenTabView(ViewNo no)
        {
            if (ViewNo.GuildRaidView == no)
            {
                creatures.Request request = new creatures.Request();
                request.serial = 1;
                SendGameServer(creatures.C2S_Command.GET_RAIDS, request, ResponseGetRaid, false);
                return;
            }

            GetView(no).OpenView();
        }

        private void ResponseGetMyGuildInfo(creatures.Response msg)
        {
            GSingleton<StorageUser>.instance.SetGuildData(msg.my_guild_info);

            StorageUser.GuildData guild = GSingleton<StorageUser>.instance.guildData;
            _guildName.text = guild.name;
            _guildLevel.text = guild.guildLevel.ToString();
            _masterName.text = guild.masterName;
            _memberCount.text = guild.memberCount.ToString();

            creatures.Request request = new creatures.Request();
            request.serial = 1;
            SendGameServer(creatures.C2S_Command.GET_GUILD_MEMBERS, request, ResponseGetGuildMembers, false);
        }

        /// <summary>
        /// The player's own position (master, officer, normal), which the guild chat's join
        /// requests and profiles ask for, is known from the member list only.
        /// </summary>
        private void ResponseGetGuildMembers(creatures.Response msg)
        {
            foreach (creatures.Response.OneLineUserInfo member in msg.guild_member_list)
            {
                if (member.user_id == GSingleton<StorageUser>.instance.userId)
                {
                    GSingleton<StorageUser>.instance.guildData.memberType = (GuildMemberLevel)member.guild_member_level;
                }
            }
        }

        private void RequestGuildRanking()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            SendGameServer(creatures.C2S_Command.GET_GUILD_RANKING, request, ResponseGetGuildRanking, false);
        }

        /// <summary>
        /// The guilds in their ranking order (guild_list) and the place of the player's guild
        /// (my_ranking), which the ranking popup shows.
        /// </summary>
        private void ResponseGetGuildRanking(creatures.Response msg)
        {
            StorageUser user = GSingleton<StorageUser>.instance;
            user.guildRankingList.Clear();
            for (int i = 0; i < msg.guild_list.Count; ++i)
            {
                creatures.Response.GuildInfo info = msg.guild_list[i];
                user.guildRankingList.Add(new GuildRankingData(info.guild_id, i + 1, info.mark, info.level, info.guild_name, info.master_name,
                    info.auto_joining, info.member_count, info.ability_slot[0], info.ability_slot[1]));
            }
            user.guildData.ranking = msg.my_ranking;
            PopupBase.GetPopup(PopupUINo.GuildRankingPopup).OpenPopup(false);
        }

        /// <summary>
        /// Makes a guild of the typed name; the player becomes its master.
        /// </summary>
        private void RequestCreateGuild()
        {
            creatures.Request request = new creatures.Request();
            request.guild_name = _newGuildNameInput.value.Trim();
            SendGameServer(creatures.C2S_Command.CREATE_GUILD, request, ResponseJoinedGuild, false);
        }

        /// <summary>
        /// The reply of CREATE_GUILD and of APPLY_TO_JOINING_GUILD: with my_guild_info the player
        /// is in that guild now; without, the request waits for the guild's answer.
        /// </summary>
        public void ResponseJoinedGuild(creatures.Response msg)
        {
            GlobalSystemPopup.OpenPopup();
            if (null == msg.my_guild_info)
            {
                GlobalSystemPopup.SetPopup("Title_GuildJoin", "Cont_GuildJoinRequested", false);
                return;
            }

            GSingleton<StorageUser>.instance.SetGuildData(msg.my_guild_info);
            GlobalSystemPopup.SetPopup("Title_GuildJoin", Util.Localize.GetLocalizeText("Cont_GuildJoined", msg.my_guild_info.guild_name), false);
            OpenView();
        }

        private void RequestAttendGuild()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            SendGameServer(creatures.C2S_Command.ATTEND_GUILD, request, ResponseAttendGuild, false);
        }

        private void ResponseAttendGuild(creatures.Response msg)
        {
            GSingleton<StorageUser>.instance.guildData.isTodayAttendance = true;
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_GuildAttendance", "Cont_GuildAttended", false);
        }

        private void ConfirmLeaveGuild()
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_GuildLeave", Util.Localize.GetLocalizeText("Cont_GuildLeave", GSingleton<StorageUser>.instance.guildData.name), true);
            GlobalSystemPopup.SetConfirmationFunc(RequestLeaveGuild);
        }

        private void RequestLeaveGuild()
        {
            creatures.Request request = new creatures.Request();
            request.serial = 1;
            SendGameServer(creatures.C2S_Command.LEAVE_GUILD, request, ResponseLeaveGuild, false);
        }

        private void ResponseLeaveGuild(creatures.Response msg)
        {
            GSingleton<StorageUser>.instance.SetGuildData(null);
            GSingleton<StorageUser>.instance.guildChatList.Clear();
            ChatData.RemoveFile();
            OpenView();
        }

        private void ResponseGetRaid(creatures.Response msg)
        {
            RaidView raidView = GetView<RaidView>(ViewNo.GuildRaidView);
            raidView.ResponseGetRaid(msg);
            raidView.OpenView();
        }
    }
}
