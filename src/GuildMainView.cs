namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// The guild home (tab 0 of the guild frame). A member sees the guild fetched by
    /// GET_MY_GUILD_INFO and the buttons of the guild popups; a player without a guild sees only
    /// the way to the guild list.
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
        }

        private UILabel _guildName;
        private UILabel _guildLevel;
        private UILabel _masterName;
        private UILabel _memberCount;
        private GameObject _noGuildGroup;

        public override void OnInitialize()
        {
            _guildName = GetPart<UILabel>(Parts.GuildName);
            _guildLevel = GetPart<UILabel>(Parts.GuildLevel);
            _masterName = GetPart<UILabel>(Parts.MasterName);
            _memberCount = GetPart<UILabel>(Parts.MemberCount);
            _noGuildGroup = GetPart<GameObject>(Parts.NoGuildGroup);

            EventDelegate.Add(GetPart<UIButton>(Parts.SetupButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildOptionPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.RankingButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildRankingPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.ActivityLogButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildActivityLogListPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.AttendanceButton).onClick, () => PopupBase.GetPopup(PopupUINo.GuildAttendanceRewardPopup).OpenPopup(false));
            EventDelegate.Add(GetPart<UIButton>(Parts.FindGuildButton).onClick, () => GetView(ViewNo.GuildListViewer).OpenView());
        }

        public override void OpenView()
        {
            base.OpenView();

            bool isMember = 0 < GSingleton<StorageUser>.instance.guildId;
            _noGuildGroup.SetActive(false == isMember);

            if (false == isMember)
            {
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
        }

        private void ResponseGetRaid(creatures.Response msg)
        {
            RaidView raidView = GetView<RaidView>(ViewNo.GuildRaidView);
            raidView.ResponseGetRaid(msg);
            raidView.OpenView();
        }
    }
}
