// Stand-in for the game's servers: friends, friendly-match requests, guild and channel chat, mail.
using System;
using System.Collections.Generic;

using Creatures;
using creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// The other players a lone client can meet: besides the guests who logged in, a few made
        /// by the stand-in with plain names, the first time anyone looks at friends.
        /// </summary>
        static readonly string[] StandInPlayerNames = { "Alice", "Bruno", "Chloe", "Daniel" };
        const int RecommendPageSize = 10;

        bool _standInPlayersMade;
        long _nextChatId = 1;

        void MakeStandInPlayers()
        {
            if (_standInPlayersMade) return;
            _standInPlayersMade = true;
            foreach (string name in StandInPlayerNames)
            {
                var account = new Account(_nextUserId++, "stand-in:" + name);
                account.nickname = name;
                account.isStandInPlayer = true;
                _accountsBySnsId.Add(account.snsId, account);
                _accountsByUserId.Add(account.userId, account);
            }
        }

        /// <summary>
        /// The other account named by request.user_id, or null.
        /// </summary>
        Account OtherAccount(Session session, int userId)
        {
            MakeStandInPlayers();
            Account other;
            return userId != session.account.userId && _accountsByUserId.TryGetValue(userId, out other) ? other : null;
        }

        static bool IsOnline(Session session, Account account)
        {
            return session.server.Sessions().Exists(other => other.account == account);
        }

        Response.FriendInfo FriendInfo(Session session, Account other)
        {
            var info = new Response.FriendInfo();
            info.user_id = other.userId;
            info.nickname = other.nickname;
            info.rank = other.rank;
            info.leader_creature_data_id = other.leaderCreatureDataId;
            info.is_online = IsOnline(session, other);
            info.rent_time = session.account.HelperRentSeconds(other.userId);
            DateTime presentTime;
            if (session.account.presentTimes.TryGetValue(other.userId, out presentTime))
                info.present_time = (long)(DateTime.UtcNow - presentTime).TotalSeconds;
            return info;
        }

        void AddFriendInfos(Session session, Response response, IEnumerable<int> userIds)
        {
            foreach (int userId in userIds) response.friend_info_list.Add(FriendInfo(session, _accountsByUserId[userId]));
        }

        /// <summary>
        /// The player's friends, with how long ago each was hired as a helper (rent_time).
        /// </summary>
        [Command(C2S_Command.GET_FRIENDS)]
        void GetFriends(Session session, Request request, Response response)
        {
            AddFriendInfos(session, response, session.account.friendIds);
        }

        [Command(C2S_Command.GET_REQUEST_FRIEND_LIST)]
        void GetRequestFriendList(Session session, Request request, Response response)
        {
            AddFriendInfos(session, response, session.account.requestedIds);
        }

        [Command(C2S_Command.GET_RESPONSE_FRIEND_LIST)]
        void GetResponseFriendList(Session session, Request request, Response response)
        {
            AddFriendInfos(session, response, session.account.requesterIds);
        }

        /// <summary>
        /// Players who are neither friends nor asked, a page at a time: the count sent back is
        /// where the next page starts.
        /// </summary>
        [Command(C2S_Command.GET_RECOMMEND_FRIENDS)]
        void GetRecommendFriends(Session session, Request request, Response response)
        {
            MakeStandInPlayers();
            Account account = session.account;
            var candidates = new List<int>();
            foreach (int userId in _accountsByUserId.Keys)
                if (userId != account.userId && !account.friendIds.Contains(userId) && !account.requestedIds.Contains(userId) && !account.requesterIds.Contains(userId))
                    candidates.Add(userId);
            int start = candidates.Count == 0 ? 0 : request.recommend_friend_request_count % candidates.Count;
            int count = Math.Min(RecommendPageSize, candidates.Count);
            for (int i = 0; i < count; i++) response.friend_info_list.Add(FriendInfo(session, _accountsByUserId[candidates[(start + i) % candidates.Count]]));
            response.recommend_friend_request_count = start + count;
        }

        /// <summary>
        /// Players whose nickname holds the text, ignoring case.
        /// </summary>
        [Command(C2S_Command.SEARCH_FRIEND)]
        void SearchFriend(Session session, Request request, Response response)
        {
            MakeStandInPlayers();
            if (string.IsNullOrWhiteSpace(request.search_friend_nickname))
            {
                response.error_code = (int)ErrorCode.kEmptySearchNickname;
                return;
            }
            foreach (Account other in _accountsByUserId.Values)
                if (other != session.account && other.nickname.IndexOf(request.search_friend_nickname.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                    response.friend_info_list.Add(FriendInfo(session, other));
            response.recommend_friend_request_count = request.recommend_friend_request_count;
        }

        /// <summary>
        /// The recommend event: the nickname of another player; an unknown one or the player's own
        /// is refused as a player not found.
        /// </summary>
        [Command(C2S_Command.RECOMMEND_USER)]
        void RecommendUser(Session session, Request request, Response response)
        {
            MakeStandInPlayers();
            foreach (Account other in _accountsByUserId.Values)
                if (other != session.account && other.nickname == request.search_friend_nickname) return;
            response.error_code = (int)ErrorCode.kNotExistUser;
        }

        /// <summary>
        /// A stand-in player accepts at once.
        /// </summary>
        [Command(C2S_Command.REQUEST_FRIEND)]
        void RequestFriend(Session session, Request request, Response response)
        {
            Account account = session.account;
            Account other = OtherAccount(session, request.user_id);
            if (other == null) response.error_code = (int)ErrorCode.kNotExistUser;
            else if (account.friendIds.Contains(other.userId)) response.error_code = (int)ErrorCode.kAlreadyFriendUser;
            else if (account.requestedIds.Contains(other.userId)) response.error_code = (int)ErrorCode.kAlreadyRequestFriend;
            else if (account.requesterIds.Contains(other.userId)) response.error_code = (int)ErrorCode.kAlreadyMyRequestFriendList;
            else if (account.friendIds.Count + account.requestedIds.Count >= Account.FriendMax) response.error_code = (int)ErrorCode.kRequestFriendFull;
            else if (other.friendIds.Count >= Account.FriendMax) response.error_code = (int)ErrorCode.kOpponentFriendFull;
            else if (other.isStandInPlayer) MakeFriends(account, other);
            else
            {
                account.requestedIds.Add(other.userId);
                other.requesterIds.Add(account.userId);
            }
        }

        static void MakeFriends(Account one, Account other)
        {
            one.friendIds.Add(other.userId);
            other.friendIds.Add(one.userId);
            one.requestedIds.Remove(other.userId);
            one.requesterIds.Remove(other.userId);
            other.requestedIds.Remove(one.userId);
            other.requesterIds.Remove(one.userId);
        }

        [Command(C2S_Command.DELETE_REQUEST_FRIEND)]
        void DeleteRequestFriend(Session session, Request request, Response response)
        {
            Account other = OtherAccount(session, request.user_id);
            if (other == null || !session.account.requestedIds.Remove(other.userId)) response.error_code = (int)ErrorCode.kNoExistResponseFriendList;
            else other.requesterIds.Remove(session.account.userId);
        }

        [Command(C2S_Command.ALL_DELETE_REQUEST_LIST)]
        void AllDeleteRequestList(Session session, Request request, Response response)
        {
            foreach (int userId in session.account.requestedIds) _accountsByUserId[userId].requesterIds.Remove(session.account.userId);
            session.account.requestedIds.Clear();
        }

        [Command(C2S_Command.RESPONSE_FRIEND_ACCEPT)]
        void ResponseFriendAccept(Session session, Request request, Response response)
        {
            Account account = session.account;
            Account other = OtherAccount(session, request.user_id);
            if (other == null || !account.requesterIds.Contains(other.userId)) response.error_code = (int)ErrorCode.kNoExistResponseFriendList;
            else if (account.friendIds.Count >= Account.FriendMax) response.error_code = (int)ErrorCode.kFriendFull;
            else if (other.friendIds.Count >= Account.FriendMax) response.error_code = (int)ErrorCode.kOpponentFriendFull;
            else MakeFriends(account, other);
        }

        [Command(C2S_Command.RESPONSE_FRIEND_REJECT)]
        void ResponseFriendReject(Session session, Request request, Response response)
        {
            Account other = OtherAccount(session, request.user_id);
            if (other == null || !session.account.requesterIds.Remove(other.userId)) response.error_code = (int)ErrorCode.kNoExistResponseFriendList;
            else other.requestedIds.Remove(session.account.userId);
        }

        [Command(C2S_Command.ALL_DELETE_RESPONSE_LIST)]
        void AllDeleteResponseList(Session session, Request request, Response response)
        {
            if (session.account.requesterIds.Count == 0) response.error_code = (int)ErrorCode.kNoExistResponseFriendList;
            foreach (int userId in session.account.requesterIds) _accountsByUserId[userId].requestedIds.Remove(session.account.userId);
            session.account.requesterIds.Clear();
        }

        [Command(C2S_Command.DELETE_FRIEND)]
        void DeleteFriend(Session session, Request request, Response response)
        {
            Account other = OtherAccount(session, request.user_id);
            if (other == null || !session.account.friendIds.Remove(other.userId)) response.error_code = (int)ErrorCode.kNoFriend;
            else other.friendIds.Remove(session.account.userId);
        }

        /// <summary>
        /// A present goes to the friend's mail once in friendPresentResetTime (101_InitData); a
        /// stand-in player sends one back on the same terms.
        /// </summary>
        [Command(C2S_Command.PRESENT_FRIEND)]
        void PresentFriend(Session session, Request request, Response response)
        {
            Account other = OtherAccount(session, request.user_id);
            if (other == null || !session.account.friendIds.Contains(other.userId)) response.error_code = (int)ErrorCode.kNoFriend;
            else if (!SendPresent(session.account, other)) response.error_code = (int)ErrorCode.kCooldown;
        }

        [Command(C2S_Command.ALL_PRESENT_FRIEND)]
        void AllPresentFriend(Session session, Request request, Response response)
        {
            foreach (int userId in session.account.friendIds) SendPresent(session.account, _accountsByUserId[userId]);
        }

        static bool SendPresent(Account account, Account friend)
        {
            DateTime last;
            if (account.presentTimes.TryGetValue(friend.userId, out last) && (DateTime.UtcNow - last).TotalSeconds < Account.InitData("friendPresentResetTime")) return false;
            account.presentTimes[friend.userId] = DateTime.UtcNow;
            friend.AddMail(Account.PresentMessageNo, account.nickname, Account.PresentItemType, Account.PresentValue);
            if (friend.isStandInPlayer) SendPresent(friend, account);
            return true;
        }

        /// <summary>
        /// A guild line goes to the guild's chat (Guild.NewLine numbers it) and to its members
        /// (NOTIFY_CHAT), a channel line to every player (NOTIFY_CHANNEL_CHAT), on each of their
        /// connections; the line rides in guild_log_list.
        /// </summary>
        [Command(C2S_Command.CHAT)]
        void Chat(Session session, Request request, Response response)
        {
            Account account = session.account;
            bool isGuildChat = request.chat_type == Request.ChatType.GUILD_CHAT;
            if (string.IsNullOrEmpty(request.chat_ment))
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            if (isGuildChat && account.guild == null)
            {
                response.error_code = (int)ErrorCode.kNotBelongGuild;
                return;
            }

            Response.ChatMessage line;
            if (isGuildChat)
                line = account.guild.NewLine(account, MessageParsingType.Normal, null);
            else
            {
                line = new Response.ChatMessage();
                line.chat_id = _nextChatId++;
                line.parsing_type = (int)MessageParsingType.Normal;
                line.writer_id = account.userId;
                line.writer_name = account.nickname;
                line.leader_creature_data_id = account.leaderCreatureDataId;
            }
            line.ment = request.chat_ment;
            line.level = account.rank;
            if (isGuildChat)
            {
                PostGuildLine(session, account.guild, line);
                return;
            }
            var notify = new Response();
            notify.guild_log_list.Add(line);
            foreach (Session other in session.server.Sessions())
                if (other.account != null)
                    other.Notify(S2C_Command.NOTIFY_CHANNEL_CHAT, notify);
        }

        /// <summary>
        /// Adds a line to the guild's chat and sends it to the members online (NOTIFY_CHAT).
        /// </summary>
        static void PostGuildLine(Session session, Guild guild, Response.ChatMessage line)
        {
            guild.chat.Add(line);
            NotifyGuildLine(session, guild, line);
        }

        /// <summary>
        /// Sends a guild line, new or changed, to the members online (NOTIFY_CHAT): the client takes
        /// a changed line in place of the one it holds, and drops it once deleted (an answered
        /// request).
        /// </summary>
        static void NotifyGuildLine(Session session, Guild guild, Response.ChatMessage line)
        {
            var notify = new Response();
            notify.guild_log_list = guild.Aged(new List<Response.ChatMessage> { line });
            foreach (Session other in session.server.Sessions())
                if (other.account != null && other.account.guild == guild)
                    other.Notify(S2C_Command.NOTIFY_CHAT, notify);
        }

        /// <summary>
        /// A player's profile as a friend row or a chat line shows it: rank, PvP record, guild,
        /// the deck (its leader first), and whether that player is a friend and online.
        /// </summary>
        [Command(C2S_Command.GET_USER_INFO)]
        void GetUserInfo(Session session, Request request, Response response)
        {
            MakeStandInPlayers();
            Account other;
            if (!_accountsByUserId.TryGetValue(request.user_id, out other))
            {
                response.error_code = (int)ErrorCode.kNotExistUser;
                return;
            }
            var info = new Response.UserInfo();
            info.user_id = other.userId;
            info.nickname = other.nickname;
            info.rank = other.rank;
            info.league = other.league;
            info.ladder_score = other.ladderScore;
            info.win = other.win;
            info.lose = other.lose;
            info.leader_creature_data_id = other.leaderCreatureDataId;
            if (other.guild != null)
            {
                info.guild_name = other.guild.name;
                info.guild_mark = other.guild.mark;
                info.guild_level = other.guild.level;
                info.guild_member_count = other.guild.members.Count;
            }
            info.is_friend = session.account.friendIds.Contains(other.userId);
            info.is_online = IsOnline(session, other);
            info.creature_list.AddRange(other.DeckCreatures());
            response.user_info = info;
        }

        /// <summary>
        /// The mail after mail_id (the newest the client holds).
        /// </summary>
        [Command(C2S_Command.GET_MAIL)]
        void GetMail(Session session, Request request, Response response)
        {
            foreach (Account.SentMail sent in session.account.KeptMails())
                if (sent.mail.mail_id > request.mail_id) response.mails.Add(sent.mail);
        }

        /// <summary>
        /// The items of mail mail_id, or of every mail; the mail goes.
        /// </summary>
        [Command(C2S_Command.RECEIVE_ITEM_OF_MAIL)]
        void ReceiveItemOfMail(Session session, Request request, Response response)
        {
            Account account = session.account;
            List<Account.SentMail> received = account.KeptMails().FindAll(sent => request.receive_mail_all || sent.mail.mail_id == request.mail_id);
            if (received.Count == 0)
            {
                response.error_code = (int)ErrorCode.kNotExistMail;
                return;
            }
            foreach (Account.SentMail sent in received)
            {
                for (int i = 0; i < sent.mail.item_type.Count; i++) response.rewards.AddRange(account.GiveRewardOfValue((ItemType)sent.mail.item_type[i], sent.mail.item_value[i]));
                account.mails.Remove(sent);
            }
            account.SetGoods(response);
        }
    }
}
