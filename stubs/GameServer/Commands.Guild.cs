// Stand-in for the game's servers: the guild commands (settings, members, logs, level-up requests and support) and the guild raid commands.
using System;
using System.Collections.Generic;
using System.Linq;

using creatures;
using Creatures;

namespace GameServer
{
    /// <summary>
    /// A player in no guild is answered kNotBelongGuild, or an empty raid list.
    /// </summary>
    public partial class Commands
    {
        readonly Dictionary<int, Guild> _guilds = new Dictionary<int, Guild>();
        int _nextGuildId = 1;

        Guild MyGuild(Session session, Response response)
        {
            Guild guild = session.account.guild;
            if (guild == null) response.error_code = (int)ErrorCode.kNotBelongGuild;
            return guild;
        }

        /// <summary>
        /// The player's guild, answering kPermissionDenied below the given member level.
        /// </summary>
        Guild MyGuild(Session session, Response response, GuildMemberLevel lowestLevel)
        {
            Guild guild = MyGuild(session, response);
            if (guild != null && guild.members[session.account.userId] > lowestLevel)
            {
                response.error_code = (int)ErrorCode.kPermissionDenied;
                return null;
            }
            return guild;
        }

        string NicknameOf(int userId)
        {
            Account account;
            return _accountsByUserId.TryGetValue(userId, out account) ? account.nickname : string.Empty;
        }

        /// <summary>
        /// The player's guild; the guild's chat lines, but the answered requests, go to the
        /// player's chat connection (NOTIFY_CHAT), as the chat server keeps them for a member who
        /// was away.
        /// </summary>
        [Command(C2S_Command.GET_MY_GUILD_INFO)]
        void GetMyGuild(Session session, Request request, Response response)
        {
            Guild guild = session.account.guild;
            if (guild == null) return;
            response.my_guild_info = guild.Info(NicknameOf(guild.masterUserId));
            var notify = new Response();
            notify.guild_log_list = guild.Aged(guild.chat.FindAll(line => !line.deleted));
            foreach (Session other in session.server.Sessions())
                if (other != session && other.account == session.account)
                    other.Notify(S2C_Command.NOTIFY_CHAT, notify);
        }

        /// <summary>
        /// Every guild, the highest level and then the most members first.
        /// </summary>
        [Command(C2S_Command.GET_GUILD_LIST)]
        void GetGuildList(Session session, Request request, Response response)
        {
            response.guild_list = _guilds.Values.OrderByDescending(guild => guild.level).ThenByDescending(guild => guild.members.Count).Select(guild => guild.Info(NicknameOf(guild.masterUserId))).ToList();
        }

        /// <summary>
        /// Every guild by rank: the highest level and then the most guild exp first; my_ranking is
        /// the place of the player's guild (0: none).
        /// </summary>
        [Command(C2S_Command.GET_GUILD_RANKING)]
        void GetGuildRanking(Session session, Request request, Response response)
        {
            List<Guild> ranked = _guilds.Values.OrderByDescending(guild => guild.level).ThenByDescending(guild => guild.exp).ToList();
            response.guild_list = ranked.Select(guild => guild.Info(NicknameOf(guild.masterUserId))).ToList();
            response.my_ranking = ranked.IndexOf(session.account.guild) + 1;
        }

        /// <summary>
        /// A player in no guild makes one of a new name (the name trimmed, not empty) and becomes
        /// its master.
        /// </summary>
        [Command(C2S_Command.CREATE_GUILD)]
        void CreateGuild(Session session, Request request, Response response)
        {
            string name = (request.guild_name ?? string.Empty).Trim();
            if (session.account.guild != null)
                response.error_code = (int)ErrorCode.kAlreadyGuildMember;
            else if (name.Length == 0)
                response.error_code = (int)ErrorCode.kFieldMissing;
            else if (_guilds.Values.Any(guild => string.Equals(guild.name, name, StringComparison.OrdinalIgnoreCase)))
                response.error_code = (int)ErrorCode.kDuplicatdGuildName;
            if (response.error_code != 0) return;
            var created = new Guild(_nextGuildId++, name, session.account);
            _guilds[created.id] = created;
            session.account.guild = created;
            response.my_guild_info = created.Info(session.account.nickname);
        }

        /// <summary>
        /// Asks to join the guild of a name: a public guild takes the player at once (my_guild_info),
        /// a private one gets a join request in its chat for the master or an officer to answer
        /// (ACCEPT_GUILD_MEMBER). The player's rank and ladder score must meet the guild's
        /// conditions, and the guild must have room (511_GuildLevel).
        /// </summary>
        [Command(C2S_Command.APPLY_TO_JOINING_GUILD)]
        void ApplyToJoiningGuild(Session session, Request request, Response response)
        {
            Account account = session.account;
            Guild guild = _guilds.Values.FirstOrDefault(named => named.name == request.guild_name);
            if (guild == null)
                response.error_code = (int)ErrorCode.kNotExistGuild;
            else if (account.guild != null)
                response.error_code = (int)ErrorCode.kAlreadyGuildMember;
            else if (account.rank < guild.rankCondition || account.ladderScore < guild.ladderScoreCondition)
                response.error_code = (int)ErrorCode.kConditionsBelow;
            else if (guild.members.Count >= TableFile.Get("511_GuildLevel").Find(guild.level).Int("memberMaxCount"))
                response.error_code = (int)ErrorCode.kGuildMemberFull;
            else if (guild.chat.Exists(line => line.writer_id == account.userId && line.parsing_type == (int)MessageParsingType.JoinRequest && !line.deleted))
                response.error_code = (int)ErrorCode.kApplicantFull;
            if (response.error_code != 0) return;
            if (guild.autoJoining)
            {
                guild.members[account.userId] = GuildMemberLevel.Normal;
                account.guild = guild;
                guild.Log(LogRemainType.GuildLog, MessageParsingType.NewJoinedMember, account.nickname);
                response.my_guild_info = guild.Info(NicknameOf(guild.masterUserId));
                return;
            }
            Response.ChatMessage joinRequest = guild.NewLine(null, MessageParsingType.JoinRequest, account.nickname);
            joinRequest.writer_id = account.userId;
            joinRequest.writer_name = account.nickname;
            joinRequest.leader_creature_data_id = account.leaderCreatureDataId;
            PostGuildLine(session, guild, joinRequest);
        }

        /// <summary>
        /// A member other than the master leaves the guild.
        /// </summary>
        [Command(C2S_Command.LEAVE_GUILD)]
        void LeaveGuild(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            if (guild.members[session.account.userId] == GuildMemberLevel.Master)
            {
                response.error_code = (int)ErrorCode.kMasterCannotLeave;
                return;
            }
            guild.members.Remove(session.account.userId);
            session.account.guild = null;
            guild.Log(LogRemainType.GuildLog, MessageParsingType.LeaveGuild, session.account.nickname);
        }

        /// <summary>
        /// The guild's members, by position and then rank: seconds since each left the game (0:
        /// online) and whether each attended today.
        /// </summary>
        [Command(C2S_Command.GET_GUILD_MEMBERS)]
        void GetGuildMembers(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            foreach (KeyValuePair<int, GuildMemberLevel> member in guild.members.OrderBy(member => member.Value).ThenByDescending(member => _accountsByUserId[member.Key].rank))
            {
                Account account = _accountsByUserId[member.Key];
                var info = new Response.OneLineUserInfo();
                info.user_id = account.userId;
                info.nickname = account.nickname;
                info.rank = account.rank;
                info.league = account.league;
                info.leader_creature_data_id = account.leaderCreatureDataId;
                info.guild_member_level = (int)member.Value;
                info.last_logout_time = IsOnline(session, account) ? 0 : Math.Max(1, (long)(DateTime.UtcNow - account.lastLogoutTime).TotalSeconds);
                info.guild_attended = account.guildAttendedDay == DateTime.UtcNow.Date;
                response.guild_member_list.Add(info);
            }
        }

        /// <summary>
        /// A member's attendance of the day, once a day.
        /// </summary>
        [Command(C2S_Command.ATTEND_GUILD)]
        void AttendGuild(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            if (session.account.guildAttendedDay == DateTime.UtcNow.Date)
            {
                response.error_code = (int)ErrorCode.kAlreadyAttended;
                return;
            }
            session.account.guildAttendedDay = DateTime.UtcNow.Date;
        }

        [Command(C2S_Command.CHANGE_GUILD_SETTING)]
        void ChangeGuildSetting(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response, GuildMemberLevel.Master);
            if (guild == null) return;
            Request.ChangedGuildSetting setting = request.changed_guild_setting;
            if (setting == null)
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            guild.autoJoining = setting.auto_joining;
            guild.mark = setting.guild_mark;
            guild.rankCondition = setting.rank_condition;
            guild.ladderScoreCondition = setting.ladder_score_condition;
        }

        /// <summary>
        /// The paid rename (a ChangeGuildName product): the master gives the guild a new name
        /// (guild_name, trimmed, not empty, no other guild's).
        /// </summary>
        [ShopProduct(ItemType.ChangeGuildName)]
        ErrorCode ChangeGuildName(Session session, Request request, Response response, TableRow product)
        {
            Guild guild = session.account.guild;
            string name = (request.guild_name ?? string.Empty).Trim();
            if (guild == null) return ErrorCode.kNotBelongGuild;
            if (guild.members[session.account.userId] != GuildMemberLevel.Master) return ErrorCode.kPermissionDenied;
            if (name.Length == 0) return ErrorCode.kFieldMissing;
            if (_guilds.Values.Any(other => other != guild && string.Equals(other.name, name, StringComparison.OrdinalIgnoreCase))) return ErrorCode.kDuplicatdGuildName;
            guild.name = name;
            guild.Log(LogRemainType.GuildLog, MessageParsingType.ChangeGuildName, name);
            return ErrorCode.kOk;
        }

        /// <summary>
        /// The player's guild when its master asks to change an ability (ability_index,
        /// 512_GuildAbility) open at the guild's level (openAbilityLevel); else null, with the error.
        /// </summary>
        Guild GuildOfAbilityChange(Session session, Request request, Response response, out TableRow ability)
        {
            Guild guild = MyGuild(session, response, GuildMemberLevel.Master);
            ability = TableFile.Get("512_GuildAbility").Find(request.ability_index);
            if (guild == null || (ability != null && ability.Int("openAbilityLevel") <= guild.level)) return guild;
            response.error_code = (int)ErrorCode.kCannotChangeAbility;
            return null;
        }

        /// <summary>
        /// An ability's change costs the guild gold of the guild's level: guildAbilityChangeGold of
        /// 511_GuildLevel, the tables' one price of an ability.
        /// </summary>
        bool PayAbilityChange(Session session, Guild guild, Response response)
        {
            ErrorCode error = session.account.Pay(ItemType.GuildGold, TableFile.Get("511_GuildLevel").Find(guild.level).Int("guildAbilityChangeGold"));
            response.error_code = (int)error;
            return error == ErrorCode.kOk;
        }

        /// <summary>
        /// An ability one level up, to its skill's maxSkillLevel (111_CreatureSkill; the tables give
        /// an assist ability none).
        /// </summary>
        [Command(C2S_Command.LEVEL_UP_ABILITY)]
        void LevelUpAbility(Session session, Request request, Response response)
        {
            TableRow ability;
            Guild guild = GuildOfAbilityChange(session, request, response, out ability);
            if (guild == null) return;
            int level = guild.abilityLevels.GetValueOrDefault(ability.no);
            TableRow skill = TableFile.Get("111_CreatureSkill").Find(ability.Int("guildAbilityIndex"));
            if (skill != null && skill.Int("maxSkillLevel") <= level)
                response.error_code = (int)ErrorCode.kMaxAbilityLevel;
            else if (PayAbilityChange(session, guild, response))
            {
                guild.abilityLevels[ability.no] = level + 1;
                response.my_guild_info = guild.Info(NicknameOf(guild.masterUserId));
            }
        }

        /// <summary>
        /// A learned ability becomes the first of the two representative abilities (ability_slot);
        /// the first moves to second. Both replies carry the guild.
        /// </summary>
        [Command(C2S_Command.CHANGE_GUILD_ABILITY)]
        void ChangeGuildAbility(Session session, Request request, Response response)
        {
            TableRow ability;
            Guild guild = GuildOfAbilityChange(session, request, response, out ability);
            if (guild == null) return;
            if (!guild.abilityLevels.ContainsKey(ability.no) || guild.abilitySlot.Contains(ability.no))
                response.error_code = (int)ErrorCode.kCannotChangeAbility;
            else if (PayAbilityChange(session, guild, response))
            {
                guild.abilitySlot.Insert(0, ability.no);
                guild.abilitySlot.RemoveAt(guild.abilitySlot.Count - 1);
                response.my_guild_info = guild.Info(NicknameOf(guild.masterUserId));
            }
        }

        /// <summary>
        /// Only the master of a guild of one may break it up.
        /// </summary>
        [Command(C2S_Command.DELETE_GUILD)]
        void DeleteGuild(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response, GuildMemberLevel.Master);
            if (guild == null) return;
            if (guild.members.Count > 1)
            {
                response.error_code = (int)ErrorCode.kCannotDeleteGuild;
                return;
            }
            _guilds.Remove(guild.id);
            session.account.guild = null;
        }

        /// <summary>
        /// The master changes a member to officer (2) or normal (3), hands over the mastership (1,
        /// becoming an officer) or puts the member out (4).
        /// </summary>
        [Command(C2S_Command.CHANGE_MEMBER_LEVEL)]
        void ChangeMemberLevel(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response, GuildMemberLevel.Master);
            if (guild == null) return;
            var level = (GuildMemberLevel)request.changed_level;
            if (request.user_id == session.account.userId || !guild.members.ContainsKey(request.user_id) || level < GuildMemberLevel.Master || level > GuildMemberLevel.Kickout)
            {
                response.error_code = (int)ErrorCode.kInvalidIndex;
                return;
            }
            string nickname = NicknameOf(request.user_id);
            MessageParsingType log = level == GuildMemberLevel.Kickout ? MessageParsingType.KickOutMember : level == GuildMemberLevel.Master ? MessageParsingType.ChangeGuildMaster : level < guild.members[request.user_id] ? MessageParsingType.ChangeMemberLevelUp : MessageParsingType.ChangeMemberLevelDown;
            if (level == GuildMemberLevel.Kickout)
            {
                guild.members.Remove(request.user_id);
                _accountsByUserId[request.user_id].guild = null;
            }
            else
                guild.members[request.user_id] = level;
            if (level == GuildMemberLevel.Master) guild.members[session.account.userId] = GuildMemberLevel.Officer;
            guild.Log(LogRemainType.GuildLog, log, nickname);
        }

        /// <summary>
        /// The log lines of the asked kind newer than the client's newest (chat_id), newest first.
        /// </summary>
        [Command(C2S_Command.GET_ACTIVITY_LOG)]
        void GetActivityLog(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            List<Response.ChatMessage> log;
            guild.logs.TryGetValue((LogRemainType)request.log_remain_type, out log);
            response.guild_log_list = guild.Aged((log ?? new List<Response.ChatMessage>()).FindAll(line => line.chat_id > request.chat_id), true);
        }

        /// <summary>
        /// The master or an officer accepts or rejects (reject) the join request of a chat line;
        /// the guild's size is capped by 511_GuildLevel. The line becomes the answer
        /// (AcceptRequest or RejectRequest, by the answerer's nickname) for the members.
        /// </summary>
        [Command(C2S_Command.ACCEPT_GUILD_MEMBER)]
        void AcceptGuildMember(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response, GuildMemberLevel.Officer);
            if (guild == null) return;
            Response.ChatMessage line = guild.chat.Find(chat => chat.chat_id == request.chat_id && chat.parsing_type == (int)MessageParsingType.JoinRequest && !chat.deleted);
            Account applicant;
            if (line == null || !_accountsByUserId.TryGetValue(line.writer_id, out applicant))
            {
                response.error_code = (int)ErrorCode.kWrongChatID;
                return;
            }
            if (!request.reject)
            {
                if (applicant.guild != null)
                {
                    response.error_code = (int)ErrorCode.kAlreadyGuildMember;
                    return;
                }
                if (guild.members.Count >= TableFile.Get("511_GuildLevel").Find(guild.level).Int("memberMaxCount"))
                {
                    response.error_code = (int)ErrorCode.kGuildMemberFull;
                    return;
                }
                guild.members[applicant.userId] = GuildMemberLevel.Normal;
                applicant.guild = guild;
                guild.Log(LogRemainType.GuildLog, MessageParsingType.NewJoinedMember, applicant.nickname);
            }
            line.parsing_type = (int)(request.reject ? MessageParsingType.RejectRequest : MessageParsingType.AcceptRequest);
            line.parsing_string = session.account.nickname;
            NotifyGuildLine(session, guild, line);
        }

        /// <summary>
        /// Posts the player's level-up request for one creature to the guild chat: one open request
        /// at a time, guildEnforceRequestCooldown seconds (101_InitData) after the last, for a
        /// creature below its maxLevel.
        /// </summary>
        [Command(C2S_Command.REQUEST_CREATURE_UPGRADE)]
        void RequestCreatureUpgrade(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            Account account = session.account;
            Creature creature = account.FindCreature(request.creature_id);
            if (creature == null)
            {
                response.error_code = (int)ErrorCode.kInvalidCreatureID;
                return;
            }
            if (account.requestedCreatureId > 0 || creature.level >= Account.CreatureRow(creature.creature_data_id).Int("maxLevel"))
            {
                response.error_code = (int)ErrorCode.kCannotRequestUpgrade;
                return;
            }
            if (DateTime.UtcNow < account.requestedCreatureTime.AddSeconds(Account.InitData("guildEnforceRequestCooldown")))
            {
                response.error_code = (int)ErrorCode.kCooldown;
                return;
            }
            Response.ChatMessage line = guild.NewLine(account, MessageParsingType.SupportRequest, account.nickname);
            line.ment = request.chat_ment;
            line.creature_data_id = creature.creature_data_id;
            line.level = creature.level;
            PostGuildLine(session, guild, line);
            account.requestedCreatureId = creature.creature_id;
            account.requestedCreatureChatId = line.chat_id;
            account.requestedCreatureTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Gives creatures (unlocked, in no deck, at most guildEnforceSupportMaxCount) to another
        /// member's open request, until it holds guildEnforceRequestMaxCount creatures.
        /// </summary>
        [Command(C2S_Command.SUPPORT_CREATURE_UPGRADE)]
        void SupportCreatureUpgrade(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            Account account = session.account;
            Request.SupportCreatureInfo support = request.support_creature_info;
            Account target;
            if (support == null || !_accountsByUserId.TryGetValue(support.target_user_id, out target) || target == account || target.guild != guild || target.requestedCreatureChatId != support.chat_id || target.requestedCreatureId <= 0)
            {
                response.error_code = (int)ErrorCode.kWrongChatID;
                return;
            }
            List<Creature> given = account.creatures.FindAll(owned => support.creature_ids.Contains(owned.creature_id));
            if (given.Count == 0 || given.Count != support.creature_ids.Count || !given.TrueForAll(account.CanGiveAway) || given.Count > Account.InitData("guildEnforceSupportMaxCount") || target.receivedSupportCreatures.Count + given.Count > Account.InitData("guildEnforceRequestMaxCount"))
            {
                response.error_code = (int)ErrorCode.kCannotSupportUpgrade;
                return;
            }
            foreach (Creature creature in given) account.creatures.Remove(creature);
            target.receivedSupportCreatures.AddRange(given);
            Response.ChatMessage line = guild.chat.Find(chat => chat.chat_id == support.chat_id);
            line.received_creature_count = target.receivedSupportCreatures.Count;
            NotifyGuildLine(session, guild, line);
        }

        [Command(C2S_Command.GET_RECEIVED_SUPPORT_CREATURES)]
        void GetReceivedSupportCreatures(Session session, Request request, Response response)
        {
            response.received_creatures = session.account.receivedSupportCreatures;
        }

        /// <summary>
        /// Feeds the received creatures to the requested one, each worth (basicExp + (level - 1) *
        /// 0.1 * basicExp) * (1.1, plus 0.2 for the same elemental), as the client reckons it, and
        /// closes the request.
        /// </summary>
        [Command(C2S_Command.UPGRADE_RECEIVED_SUPPORT_CREATURE)]
        void UpgradeReceivedSupportCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            Creature creature = account.FindCreature(account.requestedCreatureId);
            if (creature == null || account.receivedSupportCreatures.Count == 0)
            {
                response.error_code = (int)ErrorCode.kNotAbleInCurrentState;
                return;
            }
            float gainExp = 0;
            foreach (Creature received in account.receivedSupportCreatures)
            {
                float basicExp = Account.CreatureRow(received.creature_data_id).Int("basicExp");
                bool isSameElemental = Account.CreatureRow(received.creature_data_id).Int("elemental") == Account.CreatureRow(creature.creature_data_id).Int("elemental");
                gainExp += (basicExp + (received.level - 1) * 0.1f * basicExp) * (isSameElemental ? 1.3f : 1.1f);
            }
            Account.GainCreatureExp(creature, (int)gainExp);
            account.receivedSupportCreatures.Clear();
            CloseUpgradeRequest(session);
            response.upgrade_creature = creature;
            response.upgrade_type = Response.UpgradeType.NORMAL_UPGRADE;
        }

        /// <summary>
        /// Withdraws the open request, which must not have received creatures yet.
        /// </summary>
        [Command(C2S_Command.CANCEL_REQUESTED_CREATURE_UPGRADE)]
        void CancelRequestedCreatureUpgrade(Session session, Request request, Response response)
        {
            Account account = session.account;
            if (account.requestedCreatureId <= 0 || account.receivedSupportCreatures.Count > 0)
            {
                response.error_code = (int)ErrorCode.kNotAbleInCurrentState;
                return;
            }
            CloseUpgradeRequest(session);
        }

        /// <summary>
        /// Ends the player's request; its chat line is deleted for the members.
        /// </summary>
        void CloseUpgradeRequest(Session session)
        {
            Account account = session.account;
            Guild guild = account.guild;
            Response.ChatMessage line = guild == null ? null : guild.chat.Find(chat => chat.chat_id == account.requestedCreatureChatId);
            if (line != null)
            {
                line.deleted = true;
                NotifyGuildLine(session, guild, line);
            }
            account.requestedCreatureId = 0;
            account.requestedCreatureChatId = 0;
        }

        /// <summary>
        /// The guild's raids, one per 510_RaidList row; none for a player in no guild.
        /// </summary>
        [Command(C2S_Command.GET_RAIDS)]
        void GetRaids(Session session, Request request, Response response)
        {
            Guild guild = session.account.guild;
            response.raid_list = guild == null ? new List<Response.RaidInfo>() : guild.raids.ConvertAll(raid => raid.Refresh());
        }

        /// <summary>
        /// The raid row of a raid id, the current raid's or a finished one's; kNotExistRaid for
        /// none.
        /// </summary>
        Raid MyRaid(Guild guild, long raidId, Response response)
        {
            Raid raid = guild == null ? null : guild.raids.Find(guildRaid => guildRaid.Refresh().raid_id == raidId || guildRaid.history.Exists(record => record.raid_id == raidId));
            if (guild != null && raid == null) response.error_code = (int)ErrorCode.kNotExistRaid;
            return raid;
        }

        /// <summary>
        /// Gives a key creature (the raid's keyCreatureNo) to a raid not yet summoned; the fifth
        /// summons the boss.
        /// </summary>
        [Command(C2S_Command.DONATE_CREATURE)]
        void DonateCreature(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            Raid raid = MyRaid(guild, request.raid_id, response);
            if (raid == null) return;
            Account account = session.account;
            Creature creature = account.FindCreature(request.creature_id);
            if (raid.info.raid_id != request.raid_id || raid.info.state != Response.RaidInfo.RaidState.Summoning || !account.CanGiveAway(creature) || creature.creature_data_id != raid.keyCreatureDataId)
            {
                response.error_code = (int)ErrorCode.kCannotDonate;
                return;
            }
            account.creatures.Remove(creature);
            raid.info.donation_count++;
            raid.info.donator_nickname.Add(account.nickname);
            raid.Member(account).donated_creature = true;
            guild.Log(LogRemainType.GuildRaidLog, MessageParsingType.GiveKeyCreature, account.nickname);
            if (raid.info.donation_count >= Guild.RaidDonationsToSummon) raid.Summon();
            response.donation_count = raid.info.donation_count;
            response.donator_nickname = raid.info.donator_nickname;
            response.server_guild_exp = guild.exp;
        }

        /// <summary>
        /// Starts an attempt on a raid boss in battle, for the raid's requireBp battle points; it
        /// counts for the guild quests.
        /// </summary>
        [Command(C2S_Command.TRY_RAID)]
        void TryRaid(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            Raid raid = MyRaid(guild, request.raid_id, response);
            if (raid == null) return;
            Account account = session.account;
            if (raid.info.raid_id != request.raid_id || raid.info.state != Response.RaidInfo.RaidState.Battle)
                response.error_code = (int)ErrorCode.kEndRaid;
            else if (account.battlePoint < raid.requiredBattlePoint)
                response.error_code = (int)ErrorCode.kInsufficientBattlePoint;
            else if (!account.MatchesReadData(request.read_data, false))
                response.error_code = (int)ErrorCode.kReadData;
            if (response.error_code != 0) return;
            account.battlePoint -= raid.requiredBattlePoint;
            raid.tryingUserIds.Add(account.userId);
            account.guildQuests.Add(Account.GuildRaidFunction, 1);
            response.try_raid_info = new Response.TryRaidInfo();
            response.try_raid_info.remain_boss_hp = raid.info.boss_hp;
            response.try_raid_info.gem_attack_id = raid.gemAttackId;
            response.try_raid_info.damage = raid.Member(account).damage;
            account.SetGoods(response);
            response.server_guild_exp = guild.exp;
        }

        /// <summary>
        /// Ends an attempt: its damage (at most the boss's health) goes to the boss, the member's
        /// total and the week's rankings; a boss brought to 0 ends the raid.
        /// </summary>
        [Command(C2S_Command.END_TRYING_RAID)]
        void EndTryingRaid(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            Raid raid = MyRaid(guild, request.raid_id, response);
            if (raid == null) return;
            Account account = session.account;
            if (raid.info.raid_id != request.raid_id || raid.info.state != Response.RaidInfo.RaidState.Battle || !raid.tryingUserIds.Remove(account.userId))
            {
                response.error_code = (int)ErrorCode.kEndRaid;
                return;
            }
            if (!account.MatchesReadData(request.read_data, false))
            {
                response.error_code = (int)ErrorCode.kReadData;
                return;
            }
            int damage = Math.Clamp(request.damage, 0, raid.info.boss_hp);
            Response.RaidMemberInfo member = raid.Member(account);
            member.damage += damage;
            member.attack_count++;
            // Damage grade S to C (0 to 3): the share of the boss's health, in 1/10000, against the
            // dealingForGradeList thresholds, highest first.
            long share = (long)member.damage * 10000 / raid.bossMaxHp;
            member.damage_grade = new[] { "dealingForGradeList", "dealingForGradeList2", "dealingForGradeList3" }.Count(column => share < Account.InitData(column));
            raid.info.boss_hp -= damage;
            account.raidDamageByWeek[Raid.week] = account.raidDamageByWeek.GetValueOrDefault(Raid.week) + damage;
            guild.raidDamageByWeek[Raid.week] = guild.raidDamageByWeek.GetValueOrDefault(Raid.week) + damage;
            response.raid_damage = member.damage;
            if (raid.info.boss_hp == 0) raid.Finish(true);
        }

        /// <summary>
        /// The paid last attack after a lost raid battle, sold only during the player's attempt.
        /// </summary>
        [ShopProduct(ItemType.RaidLastAttack)]
        ErrorCode RaidLastAttack(Session session, Request request, Response response, TableRow product)
        {
            Guild guild = session.account.guild;
            return guild != null && guild.raids.Exists(raid => raid.tryingUserIds.Contains(session.account.userId)) ? ErrorCode.kOk : ErrorCode.kEndRaid;
        }

        /// <summary>
        /// A finished raid of the raid row the client shows (raid_id), by history index, newest
        /// first.
        /// </summary>
        [Command(C2S_Command.GET_RAID_RECORD)]
        void GetRaidRecord(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            Raid raid = MyRaid(guild, request.raid_id, response);
            if (raid == null) return;
            if (request.raid_history_index < 0 || request.raid_history_index >= raid.history.Count)
            {
                response.error_code = (int)ErrorCode.kInvalidIndex;
                return;
            }
            response.raid_record = raid.history[request.raid_history_index];
        }

        [Command(C2S_Command.GET_USER_RAID_RANKING)]
        void GetUserRaidRanking(Session session, Request request, Response response)
        {
            response.user_raid_rank_list = UserRaidRanking(Raid.week);
        }

        [Command(C2S_Command.GET_PREV_USER_RAID_RANKING)]
        void GetPrevUserRaidRanking(Session session, Request request, Response response)
        {
            response.user_raid_rank_list = UserRaidRanking(Raid.week - 1);
        }

        [Command(C2S_Command.GET_GUILD_RAID_RANKING)]
        void GetGuildRaidRanking(Session session, Request request, Response response)
        {
            GuildRaidRanking(session, response, Raid.week);
        }

        [Command(C2S_Command.GET_PREV_GUILD_RAID_RANKING)]
        void GetPrevGuildRaidRanking(Session session, Request request, Response response)
        {
            GuildRaidRanking(session, response, Raid.week - 1);
        }

        /// <summary>
        /// The players who dealt raid damage in the week, most first.
        /// </summary>
        List<Response.UserRaidRankInfo> UserRaidRanking(int week)
        {
            List<Account> ranked = Ranked(account => account.raidDamageByWeek.ContainsKey(week), (a, b) => b.raidDamageByWeek[week].CompareTo(a.raidDamageByWeek[week]));
            return ranked.ConvertAll(account =>
            {
                var info = new Response.UserRaidRankInfo();
                info.ranking = ranked.IndexOf(account) + 1;
                info.rank = account.rank;
                info.nickname = account.nickname;
                info.leader_creature_data_id = account.leaderCreatureDataId;
                info.damage = account.raidDamageByWeek[week];
                return info;
            });
        }

        /// <summary>
        /// The guilds whose members dealt raid damage in the week, most first; my_ranking is the
        /// player's guild's place (0: unranked).
        /// </summary>
        void GuildRaidRanking(Session session, Response response, int week)
        {
            var ranked = new List<Guild>(_guilds.Values).FindAll(guild => guild.raidDamageByWeek.ContainsKey(week));
            ranked.Sort((a, b) => b.raidDamageByWeek[week].CompareTo(a.raidDamageByWeek[week]));
            response.my_ranking = ranked.IndexOf(session.account.guild) + 1;
            response.guild_raid_rank_list = ranked.ConvertAll(guild =>
            {
                var info = new Response.GuildRaidRankInfo();
                info.ranking = ranked.IndexOf(guild) + 1;
                info.guild_name = guild.name;
                info.guild_mark = guild.mark;
                info.guild_level = guild.level;
                info.member_count = guild.members.Count;
                info.raid_boss_level = guild.raids.Max(raid => raid.info.boss_level);
                info.damage = guild.raidDamageByWeek[week];
                return info;
            });
        }
    }
}
