// Stand-in for the game's servers: the game commands, one handler method each, on the accounts in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

using creatures;
using Creatures;

namespace GameServer
{
    /// <summary>
    /// Marks a method of Commands as the handler of a command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandAttribute : Attribute
    {
        public readonly C2S_Command command;

        public CommandAttribute(C2S_Command command)
        {
            this.command = command;
        }
    }

    /// <summary>
    /// Answers each C2S_Command from its request and the session's account. To add a command, add
    /// its method and its line in the table of the constructor, or, in another part of this class,
    /// a method marked [Command(C2S_Command.X)].
    /// </summary>
    public partial class Commands
    {
        delegate void Handler(Session session, Request request, Response response);

        readonly Dictionary<C2S_Command, Handler> _handlers;
        readonly Dictionary<string, Account> _accountsBySnsId = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> _accountsByUserId = new Dictionary<int, Account>();
        int _nextUserId = 1001;

        public Commands()
        {
            _handlers = new Dictionary<C2S_Command, Handler>
            {
                { C2S_Command.LOGIN, Login },
                { C2S_Command.CREATE_USER, CreateUser },
                { C2S_Command.SNS_LOGIN, SnsLogin },
                { C2S_Command.GET_MY_INFO, GetMyInfo },
                { C2S_Command.GET_CREATURE_LIST, GetCreatureList },
                { C2S_Command.GET_ITEM_LIST, GetItemList },
                { C2S_Command.GET_EVENT_REGIONS, GetEventRegions },
                { C2S_Command.GET_NEW_MARK_LIST, GetNewMarkList },
                { C2S_Command.GET_CONTENTS_CONTROL, GetContentsControl },
                { C2S_Command.GET_CREATURE_BOOK, GetCreatureBook },
                { C2S_Command.GET_ACHIEVE_PACKAGE, GetAchievePackage },
            };
            foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                foreach (CommandAttribute attribute in method.GetCustomAttributes(typeof(CommandAttribute), false))
                    _handlers[attribute.command] = (Handler)method.CreateDelegate(typeof(Handler), this);
        }

        /// <summary>
        /// One command at a time over all sessions. After a protocol-version mismatch every
        /// command fails with kInvalidVersion; a command without a handler fails with
        /// kNotAbleInCurrentState; before LOGIN, CREATE_USER or SERVER_LOGIN bound an account,
        /// the others but the migration code's two fail with kWrongAuthInfo. A command of a bound
        /// account first gives back the points the time has brought (Account.RegainPoints).
        /// </summary>
        /// <summary>
        /// A player's account, as the servers keep it.
        /// </summary>
        public Account AccountOf(int userId)
        {
            lock (this)
                return _accountsByUserId[userId];
        }

        public Response Handle(Session session, C2S_Command command, Request request)
        {
            var response = new Response();
            Handler handler;
            lock (this)
            {
                if (session.isVersionMismatch)
                    response.error_code = (int)ErrorCode.kInvalidVersion;
                else if (!_handlers.TryGetValue(command, out handler))
                {
                    Console.Error.WriteLine("GameServer: no handler for " + command);
                    response.error_code = (int)ErrorCode.kNotAbleInCurrentState;
                }
                else if (session.account == null && command != C2S_Command.LOGIN && command != C2S_Command.CREATE_USER && command != C2S_Command.SERVER_LOGIN
                    && command != C2S_Command.VERIFY_GUEST_SERIAL && command != C2S_Command.CHANGE_GUEST)
                    response.error_code = (int)ErrorCode.kWrongAuthInfo;
                else
                {
                    if (session.account != null)
                        session.account.RegainPoints();
                    handler(session, request, response);
                }
            }
            return response;
        }

        /// <summary>
        /// An SNS id never seen fails with kInvalidUserId, upon which the client creates it.
        /// </summary>
        void Login(Session session, Request request, Response response)
        {
            Account account;
            if (request.sns_id == null || !_accountsBySnsId.TryGetValue(request.sns_id, out account))
            {
                response.error_code = (int)ErrorCode.kInvalidUserId;
                return;
            }
            session.account = account;
            SetServerInfo(session, response);
        }

        void CreateUser(Session session, Request request, Response response)
        {
            if (string.IsNullOrEmpty(request.sns_id))
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            if (_accountsBySnsId.ContainsKey(request.sns_id))
            {
                response.error_code = (int)ErrorCode.kDuplicatedEmail;
                return;
            }
            var account = new Account(_nextUserId++, request.sns_id);
            _accountsBySnsId.Add(account.snsId, account);
            _accountsByUserId.Add(account.userId, account);
            session.account = account;
            SetServerInfo(session, response);
        }

        /// <summary>
        /// The game, chat and arena servers are this one: their addresses are the one the client
        /// reached.
        /// </summary>
        void SetServerInfo(Session session, Response response)
        {
            response.server_info = ServerInfo(session);
            response.server_info.user_id = session.account.userId;
            response.server_info.has_user_info = session.account.hasPlayed;
            response.chatting_server_info = ServerInfo(session);
            response.option_view = OptionView();
        }

        Response.ServerInfo ServerInfo(Session session)
        {
            var info = new Response.ServerInfo();
            info.server_ip = session.localEndPoint.Address.ToString();
            info.server_port = session.localEndPoint.Port;
            return info;
        }

        void ServerLogin(Session session, Request request, Response response)
        {
            Account account;
            if (!_accountsByUserId.TryGetValue(request.user_id, out account))
            {
                response.error_code = (int)ErrorCode.kInvalidUserId;
                return;
            }
            session.account = account;
            account.hasPlayed = true;
        }

        /// <summary>
        /// Links the account to another SNS id. Only guest ids are taken: the stand-in cannot check
        /// another platform's sign-in, and refuses it with kExistSnsAccount.
        /// </summary>
        void SnsLogin(Session session, Request request, Response response)
        {
            if (request.sns_type != Request.SnsType.GUEST || string.IsNullOrEmpty(request.sns_id))
            {
                response.error_code = (int)ErrorCode.kExistSnsAccount;
                return;
            }
            _accountsBySnsId[request.sns_id] = session.account;
        }

        void GetMyInfo(Session session, Request request, Response response)
        {
            Account account = session.account;
            account.Attend();
            var info = new Response.MyInfo();
            info.nickname = account.nickname;
            info.rank = account.rank;
            info.exp = account.exp;
            info.gold = account.gold;
            info.gem = account.gem;
            info.action_point = account.actionPoint;
            info.action_point_time = account.NextPointSeconds(account.actionPoint, "maxAp", account.apRegainTime);
            info.battle_point_time = account.NextPointSeconds(account.battlePoint, "maxBp", account.bpRegainTime);
            info.guild_id = account.guild == null ? 0 : account.guild.id;
            info.battle_point = account.battlePoint;
            info.creature_point = account.creaturePoint;
            info.guild_point = account.Goods(ItemType.Gp);
            info.raid_point = account.Goods(ItemType.RP);
            info.requested_creature_id = account.requestedCreatureId;
            info.league = account.league;
            info.ladder_score = account.ladderScore;
            info.win = account.win;
            info.lose = account.lose;
            info.successive_victories_count = account.successiveVictories;
            info.selected_deck_id = account.selectedDeckId;
            info.decks = account.decks;
            info.creature_max_level = account.MaxLevelBook();
            SetLobbyAndStoryInfo(account, info);
            SetPvpInfo(info);
            SetShopInfo(account, info);
            response.my_info = info;
            response.is_first_purchase_event = account.isBeforeFirstPurchase;
        }

        void GetCreatureList(Session session, Request request, Response response)
        {
            response.creature_list = session.account.creatures;
        }

        void GetItemList(Session session, Request request, Response response)
        {
            response.item_list = session.account.items;
        }

        void GetEventRegions(Session session, Request request, Response response)
        {
            SetHotTimeEvents(session.account, response);
        }

        void GetNewMarkList(Session session, Request request, Response response)
        {
            response.new_mark_info = new Response.NewMarkInfo();
            response.play_time = session.account.PlayTimeSeconds();
            SetLobbyNewMarks(session.account, response);
            SetShopMarks(session.account, response);
        }

        /// <summary>
        /// Every content mode is switched on.
        /// </summary>
        void GetContentsControl(Session session, Request request, Response response)
        {
            var control = new Response.ContentsControl();
            control.advent = true;
            control.ruins = true;
            control.challenge_tower = true;
            control.challenge_arena = true;
            control.hard_mode = true;
            control.hell_mode = true;
            response.contents_control = control;
        }

        void GetCreatureBook(Session session, Request request, Response response)
        {
            response.creature_book = session.account.CreatureBook();
            SetAchievePackages(session.account, response);
            response.creature_book_point = session.account.CreatureBookPoint();
        }

        /// <summary>
        /// No package is bought yet; the reply carries the creature book as well.
        /// </summary>
        void GetAchievePackage(Session session, Request request, Response response)
        {
            response.creature_book = session.account.CreatureBook();
            SetAchievePackages(session.account, response);
        }
    }
}
