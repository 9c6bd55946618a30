// Stand-in for the game's servers: PvP on the game server (matching, records, daily win quest, replays shared to the guild) and the arena server's duel commands.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using creatures;
using Creatures;

namespace GameServer
{
    /// <summary>
    /// A match goes: REQUEST_MATCH (game server) → NOTIFY_SUCCEED_MATCHING with the arena server's
    /// address (this server) → the arena connection's SERVER_LOGIN → NOTIFY_OPPONENT_INFO with the
    /// duel → READY → Duel.ReadyOk → LOADING_COMPLETE → NOTIFY_START_DUEL → DUEL_COMMAND and
    /// SYNC_CHECK each turn → NOTIFY_GAME_OVER once a side is down or the player gives up.
    /// </summary>
    public partial class Commands
    {
        /// <summary>
        /// Each player's latest duel, by user id.
        /// </summary>
        readonly Dictionary<int, Duel> _duels = new Dictionary<int, Duel>();
        /// <summary>
        /// Each finished duel's snapshot, both sides and the commands it ran, by duel id: its replay.
        /// </summary>
        readonly Dictionary<long, Response.DuelSnapshot> _replays = new Dictionary<long, Response.DuelSnapshot>();
        long _lastDuelId;
        /// <summary>
        /// How long a ranked search waits for its opponent; meanwhile it can be called off.
        /// </summary>
        const int MatchWaitMilliseconds = 2000;

        /// <summary>
        /// Notifies that follow a command's reply, sent by Session right after the reply.
        /// </summary>
        readonly List<Action> _afterReply = new List<Action>();

        void AfterReply(Action action)
        {
            _afterReply.Add(action);
        }

        public void RunAfterReply()
        {
            lock (this)
            {
                List<Action> actions = new List<Action>(_afterReply);
                _afterReply.Clear();
                foreach (Action action in actions)
                    action();
            }
        }

        /// <summary>
        /// Matches the player with the stand-in's opponent: for a friendly match the friend's
        /// deck (user_id: a friend, kNoFriend, who is online, kFriendNotConnected), for a tutorial
        /// match a level 1 bot, else the other account with a deck whose ladder score is nearest,
        /// or a bot at the player's leader's level. Friendly and tutorial matches are made at once, a
        /// ranked one after MatchWaitMilliseconds, unless CANCEL_MATCHING came first.
        /// </summary>
        [Command(C2S_Command.REQUEST_MATCH)]
        void RequestMatch(Session session, Request request, Response response)
        {
            Account account = session.account;
            Account opponent = null;
            if (request.friendly_match)
            {
                opponent = OtherAccount(session, request.user_id);
                if (opponent == null || !account.friendIds.Contains(opponent.userId))
                    response.error_code = (int)ErrorCode.kNoFriend;
                else if (!IsOnline(session, opponent))
                    response.error_code = (int)ErrorCode.kFriendNotConnected;
                if (response.error_code != 0)
                    return;
            }
            else if (!request.tutorial_match)
                foreach (Account other in _accountsByUserId.Values)
                    if (other != account && other.DeckCreatures().Count > 0 && (opponent == null || Math.Abs(other.ladderScore - account.ladderScore) < Math.Abs(opponent.ladderScore - account.ladderScore)))
                        opponent = other;
            List<Creature> deckCreatures = account.DeckCreatures();
            int battleCost = request.friendly_match ? 0 : TableFile.Get("102_InitCost").Find(1).Int("battleCostBp");
            if (deckCreatures.Count == 0)
                response.error_code = (int)ErrorCode.kFormationError;
            else if (account.battlePoint < battleCost)
                response.error_code = (int)ErrorCode.kInsufficientBattlePoint;
            if (response.error_code != 0)
                return;

            var duel = new Duel(++_lastDuelId, account, opponent, session, request.friendly_match);
            duel.playerInfo = Dueler(account);
            duel.opponentInfo = opponent != null ? Dueler(opponent) : Duel.BotDueler(request.tutorial_match ? 1 : deckCreatures[0].level, account.league);
            _duels[account.userId] = duel;
            Action match = () =>
            {
                if (duel.isOver || _duels[account.userId] != duel) return;
                duel.isMatched = true;
                account.Pay(ItemType.Bp, battleCost);
                var notify = new Response();
                notify.arena_server_info = ServerInfo(session);
                session.Notify(S2C_Command.NOTIFY_SUCCEED_MATCHING, notify);
            };
            if (request.friendly_match || request.tutorial_match)
                AfterReply(match);
            else
                AfterReply(() => Task.Delay(MatchWaitMilliseconds).ContinueWith(_ => { lock (this) match(); }));
        }

        /// <summary>
        /// The league season: seasons of 101_InitData pvpSeasonTermSec follow each other from the
        /// Unix epoch, so one is always on; its start and the seconds left. The battle field of
        /// the season (207_BattleFieldList no) goes round with the seasons.
        /// </summary>
        void SetPvpInfo(Response.MyInfo info)
        {
            long term = TableFile.Get("101_InitData").Find(1).Int("pvpSeasonTermSec");
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            info.season_start_time = now - now % term;
            info.season_remain_time = info.season_start_time + term - now;
            List<TableRow> battleFields = TableFile.Get("207_BattleFieldList").rows;
            info.battle_field_no = battleFields[(int)(now / term % battleFields.Count)].no;
        }

        Response.DuelSnapshot.DuelerInfo Dueler(Account account)
        {
            Response.DuelSnapshot.DuelerInfo info = Duel.Dueler(account.userId, account.nickname, account.rank, account.league, account.ladderScore, account.DeckCreatures(), account.items);
            if (account.guild != null)
            {
                info.guild_name = account.guild.name;
                info.guild_mark = account.guild.mark;
            }
            return info;
        }

        /// <summary>
        /// Calls off a search not yet matched; NOTIFY_CANCEL_MATCHING follows.
        /// </summary>
        [Command(C2S_Command.CANCEL_MATCHING)]
        void CancelMatching(Session session, Request request, Response response)
        {
            Duel duel;
            if (!_duels.TryGetValue(session.account.userId, out duel) || duel.isMatched || duel.isOver)
            {
                response.error_code = (int)ErrorCode.kNotAbleInCurrentState;
                return;
            }
            duel.isOver = true;
            AfterReply(() => session.Notify(S2C_Command.NOTIFY_CANCEL_MATCHING, new Response()));
        }

        /// <summary>
        /// SERVER_LOGIN binds the account of user_id; a matched player's next connection is the
        /// arena one, which gets NOTIFY_OPPONENT_INFO with the duel, and one logging in again
        /// during the duel takes its place.
        /// </summary>
        [Command(C2S_Command.SERVER_LOGIN)]
        void ServerLoginToArena(Session session, Request request, Response response)
        {
            ServerLogin(session, request, response);
            Duel duel;
            if (response.error_code != 0 || !_duels.TryGetValue(session.account.userId, out duel) || !duel.isMatched || duel.isOver || session == duel.gameSession) return;
            bool isFirstLogin = duel.arenaSession == null;
            duel.arenaSession = session;
            if (!isFirstLogin) return;
            AfterReply(() =>
            {
                var notify = new Response();
                notify.duel_snapshot = duel.snapshot;
                session.Notify(S2C_Command.NOTIFY_OPPONENT_INFO, notify);
            });
        }

        /// <summary>
        /// The player's duel under way on the arena server, or kInvalidDuelID.
        /// </summary>
        Duel ArenaDuel(Session session, Response response)
        {
            Duel duel;
            if (_duels.TryGetValue(session.account.userId, out duel) && duel.isMatched && !duel.isOver)
            {
                duel.arenaSession = session;
                return duel;
            }
            response.error_code = (int)ErrorCode.kInvalidDuelID;
            return null;
        }

        /// <summary>
        /// The player is ready with the creatures of read_data (data ids and levels, checked
        /// against the account: kReadData); the stand-in's opponent is always ready, so
        /// Duel.ReadyOk follows.
        /// </summary>
        [Command(C2S_Command.READY)]
        void Ready(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            if (!session.account.MatchesReadData(request.read_data, true))
            {
                response.error_code = (int)ErrorCode.kReadData;
                return;
            }
            AfterReply(() => session.Notify(Duel.ReadyOk, new Response()));
        }

        /// <summary>
        /// The player's battle has loaded: NOTIFY_START_DUEL follows, with the opponent connected
        /// (the stand-in plays it, see Duel).
        /// </summary>
        [Command(C2S_Command.LOADING_COMPLETE)]
        void LoadingComplete(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            AfterReply(() =>
            {
                var notify = new Response();
                notify.connected_opponent = true;
                session.Notify(S2C_Command.NOTIFY_START_DUEL, notify);
            });
        }

        /// <summary>
        /// A move, skill or stay of the player (of either side once the client plays the opponent),
        /// kept in the duel's commands (its replay); the player's move or stay ends its turn.
        /// </summary>
        [Command(C2S_Command.DUEL_COMMAND)]
        void DuelCommand(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            if (request.command == null)
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            duel.snapshot.commands.Add(request.command);
            if (request.command.type == Command.CommandType.MOVE && !duel.isOpponentPlayedByClient)
                duel.playerTiles[request.command.target_creature] = request.command.target_pos;
            if (request.command.type != Command.CommandType.SKILL)
                duel.isOpponentsTurn = !duel.isOpponentPlayedByClient;
        }

        /// <summary>
        /// Both sides' health at a turn (four each, 0 for a fallen or missing creature). The stand-in
        /// corrects none (is_pvp_hp_revision false); a side all at 0 ends the duel: a win for the
        /// other, a draw if both are down.
        /// </summary>
        [Command(C2S_Command.SYNC_CHECK)]
        void SyncCheck(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            if (request.sync_check == null)
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            response.is_pvp_hp_revision = false;
            bool isBlueDown = request.sync_check.blue_hp.TrueForAll(hp => hp <= 0);
            bool isRedDown = request.sync_check.red_hp.TrueForAll(hp => hp <= 0);
            bool isPlayerDown = duel.isPlayerBlue ? isBlueDown : isRedDown;
            bool isOpponentDown = duel.isPlayerBlue ? isRedDown : isBlueDown;
            if (isPlayerDown || isOpponentDown)
                AfterReply(() => EndDuel(duel, isPlayerDown && isOpponentDown ? Response.DuelResult.Result.DRAW : isPlayerDown ? Response.DuelResult.Result.DEFEAT : Response.DuelResult.Result.VICTORY));
            else if (duel.isOpponentsTurn)
            {
                duel.isOpponentsTurn = false;
                List<Command> commands = duel.isPlayerBlue ? duel.OpponentTurn(request.sync_check.blue_hp, request.sync_check.red_hp) : duel.OpponentTurn(request.sync_check.red_hp, request.sync_check.blue_hp);
                duel.snapshot.commands.AddRange(commands);
                AfterReply(() => commands.ForEach(command => session.Notify(S2C_Command.NOTIFY_DUEL_COMMAND, new Response { command = command })));
            }
        }

        /// <summary>
        /// The client waited too long for the opponent: NOTIFY_DISCONNECTED_OPPONENT follows, upon
        /// which the client's AI plays it.
        /// </summary>
        [Command(C2S_Command.TIMEOUT_OPPONENT)]
        void TimeoutOpponent(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            duel.isOpponentPlayedByClient = true;
            AfterReply(() => session.Notify(S2C_Command.NOTIFY_DISCONNECTED_OPPONENT, new Response()));
        }

        [Command(C2S_Command.GIVE_UP)]
        void GiveUp(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            AfterReply(() => EndDuel(duel, Response.DuelResult.Result.DEFEAT));
        }

        /// <summary>
        /// After a draw the client sends both sides' creatures (write_data); the player's side must
        /// match the account (kReadData).
        /// </summary>
        [Command(C2S_Command.READ_DATA)]
        void ReadData(Session session, Request request, Response response)
        {
            Duel duel;
            Request.WriteData data = request.write_data;
            if (data == null || !_duels.TryGetValue(session.account.userId, out duel) || duel.id != data.duel_id)
            {
                response.error_code = (int)ErrorCode.kInvalidDuelID;
                return;
            }
            if (!session.account.MatchesReadData(duel.isPlayerBlue ? data.blue_read_data : data.red_read_data, true))
                response.error_code = (int)ErrorCode.kReadData;
        }

        /// <summary>
        /// The stand-in's opponent answers a macro (503_PvpChatMacro no) with one of the same kind.
        /// </summary>
        [Command(C2S_Command.SEND_MACRO_CHAT)]
        void SendMacroChat(Session session, Request request, Response response)
        {
            Duel duel = ArenaDuel(session, response);
            if (duel == null) return;
            TableFile macros = TableFile.Get("503_PvpChatMacro");
            TableRow sent = macros.Find(request.macro_chat_no);
            if (sent == null)
            {
                response.error_code = (int)ErrorCode.kInvalidIndex;
                return;
            }
            List<TableRow> answers = macros.rows.FindAll(row => row.Int("pvpMacroType") == sent.Int("pvpMacroType"));
            var notify = new Response();
            notify.macro_chat_no = answers[Account.random.Next(answers.Count)].no;
            AfterReply(() => session.Notify(S2C_Command.NOTIFY_MACRO_CHAT, notify));
        }

        /// <summary>
        /// Settles a duel: a ranked win adds LadderScoreForVictory and the league's win bonus
        /// (501_League bonusRewardGold and bonusRewardCp) and counts for the PvP daily reward
        /// tiers and the guild quests, a ranked defeat takes LadderScoreForDefeat; friendly duels change neither. The player's
        /// record gets the duel, and NOTIFY_GAME_OVER tells the result.
        /// </summary>
        void EndDuel(Duel duel, Response.DuelResult.Result result)
        {
            if (duel.isOver) return;
            duel.isOver = true;
            Account account = duel.player;
            int ladderScoreBefore = account.ladderScore;
            var duelResult = new Response.DuelResult();
            duelResult.duel_id = duel.id;
            duelResult.victory_of_defeat = result;
            if (result == Response.DuelResult.Result.VICTORY)
            {
                account.win++;
                account.successiveVictories++;
                if (!duel.isFriendly)
                {
                    TableRow league = TableFile.Get("501_League").Find(account.league);
                    duelResult.reward_gold = league.Int("bonusRewardGold");
                    duelResult.reward_cp = league.Int("bonusRewardCp");
                    account.gold += duelResult.reward_gold;
                    account.creaturePoint += duelResult.reward_cp;
                    account.ladderScore += Account.LadderScoreForVictory;
                    account.pvpQuests.Add(Account.GuildMatchWinFunction, 1);
                    account.guildQuests.Add(Account.GuildMatchWinFunction, 1);
                }
            }
            else if (result == Response.DuelResult.Result.DEFEAT)
            {
                account.lose++;
                account.successiveVictories = 0;
                if (!duel.isFriendly) account.ladderScore = Math.Max(0, account.ladderScore - Account.LadderScoreForDefeat);
            }
            duelResult.ladder_score = account.ladderScore;
            duelResult.league = account.league;

            var record = new Response.DuelRecord();
            record.duel_id = duel.id;
            record.nickname = duel.opponentInfo.nickname;
            record.league = duel.opponentInfo.league;
            record.leader_data_id = duel.opponentInfo.creature_list[0].creature_data_id;
            record.victory_of_defeat = (Response.DuelRecord.Result)(int)result;
            record.reward_ladder_score = account.ladderScore - ladderScoreBefore;
            record.date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            account.duelRecords.Insert(0, record);
            _replays[duel.id] = duel.snapshot;

            var notify = new Response();
            notify.duel_result = duelResult;
            (duel.arenaSession ?? duel.gameSession).Notify(S2C_Command.NOTIFY_GAME_OVER, notify);
        }

        [Command(C2S_Command.GET_DUEL_RECORD)]
        void GetDuelRecord(Session session, Request request, Response response)
        {
            response.duel_records = session.account.duelRecords;
        }

        /// <summary>
        /// Today's wins and, for each 502_LeagueDailyReward tier, whether it was received.
        /// </summary>
        [Command(C2S_Command.GET_PVP_QUEST_PROGRESS)]
        void GetPvpQuestProgress(Session session, Request request, Response response)
        {
            Account account = session.account;
            response.pvp_quest = new Response.PvpQuest();
            response.pvp_quest.tier = TableFile.Get("502_LeagueDailyReward").rows.ConvertAll(row => row.no);
            response.pvp_quest.receive_reward = response.pvp_quest.tier.ConvertAll(account.pvpQuests.received.Contains);
            response.pvp_quest.quest_count = account.pvpQuests.Progress(Account.GuildMatchWinFunction);
        }

        /// <summary>
        /// The reward of a tier (quest_func) whose functionValue wins were reached today, once a day.
        /// </summary>
        [Command(C2S_Command.RECEIVE_PVP_QUEST_REWARD)]
        void ReceivePvpQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow tier = TableFile.Get("502_LeagueDailyReward").Find(request.quest_func);
            if (tier == null)
                response.error_code = (int)ErrorCode.kInvalidQuestFunc;
            else if (account.pvpQuests.Progress(Account.GuildMatchWinFunction) < tier.Int("functionValue"))
                response.error_code = (int)ErrorCode.kInCompleteQuest;
            else if (account.pvpQuests.received.Contains(tier.no))
                response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            if (response.error_code != 0) return;
            account.pvpQuests.received.Add(tier.no);
            AddTableReward(account, response, tier.Int("rewardType"), 0, tier.Int("rewardAmount"));
        }

        /// <summary>
        /// A finished duel's replay (a shared one, from the guild chat), as the duel ran.
        /// </summary>
        [Command(C2S_Command.DOWNLOAD_REPLAY)]
        void DownloadReplay(Session session, Request request, Response response)
        {
            Response.DuelSnapshot snapshot;
            if (_replays.TryGetValue(request.duel_id, out snapshot))
                response.replay_data = Response.DuelSnapshot.SerializeToBytes(snapshot);
            else
                response.error_code = (int)ErrorCode.kInvalidDuelID;
        }

        /// <summary>
        /// Shares a duel of the player's record to the guild chat as a ReplayShare line.
        /// </summary>
        [Command(C2S_Command.SHARE_REPLAY)]
        void ShareReplay(Session session, Request request, Response response)
        {
            Guild guild = MyGuild(session, response);
            if (guild == null) return;
            Account account = session.account;
            Request.ReplayInfo replay = request.replay_info;
            Response.DuelRecord record = replay == null ? null : account.duelRecords.Find(duelRecord => duelRecord.duel_id == replay.duel_id);
            if (record == null)
            {
                response.error_code = (int)ErrorCode.kInvalidDuelID;
                return;
            }
            Response.ChatMessage line = guild.NewLine(account, MessageParsingType.ReplayShare, account.nickname);
            line.ment = replay.ment;
            line.duel_id = record.duel_id;
            line.opponent_nickname = replay.nickname;
            line.reward_ladder_score = record.reward_ladder_score;
            line.ladder_score = account.ladderScore;
            line.league = account.league;
            PostGuildLine(session, guild, line);
        }
    }
}
