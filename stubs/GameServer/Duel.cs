// Stand-in for the game's servers: the arena server's state of one PvP match, from REQUEST_MATCH to GAME_OVER.
using System;
using System.Collections.Generic;

using creatures;

namespace GameServer
{
    /// <summary>
    /// A player matched against an opponent the stand-in plays itself: another account's deck or a
    /// made-up bot deck. The client reports its moves (DUEL_COMMAND) and both sides' health at each
    /// turn (SYNC_CHECK), from which the arena server decides the result; at the opponent's turn
    /// the stand-in sends the opponent's commands (OpponentTurn). Once the client has timed the
    /// opponent out, the client's battle AI plays it and reports its moves too.
    /// </summary>
    public class Duel
    {
        /// <summary>
        /// The notify PvpSelectDeckView waits for after READY: both sides are ready, the arena
        /// starts loading.
        /// </summary>
        public const S2C_Command ReadyOk = S2C_Command.NOTIFY_START_LOADING_ARENA;

        public readonly long id;
        public readonly Account player;
        /// <summary>
        /// The account whose deck the opponent fights with; null for a bot.
        /// </summary>
        public readonly Account opponent;
        public readonly bool isFriendly;
        public readonly bool isPlayerBlue;
        public readonly Response.DuelSnapshot snapshot = new Response.DuelSnapshot();
        public readonly Session gameSession;
        public Session arenaSession;
        public bool isMatched;
        public bool isOver;
        /// <summary>
        /// The player's turn ended (a move or a stay): the next turn is the opponent's.
        /// </summary>
        public bool isOpponentsTurn;
        public bool isOpponentPlayedByClient;

        /// <summary>
        /// The client's battle field (GameData tileXCount, TileYCount): the player's creatures start
        /// on the bottom row by slot, the opponent's on the top row.
        /// </summary>
        const int TileXCount = 5;
        const int TileYCount = 6;
        public readonly int[] playerTiles = { 25, 26, 27, 28 };
        public readonly int[] opponentTiles = { 0, 1, 2, 3 };

        public Duel(long id, Account player, Account opponent, Session gameSession, bool isFriendly)
        {
            this.isFriendly = isFriendly;
            this.id = id;
            this.player = player;
            this.opponent = opponent;
            this.gameSession = gameSession;
            // The client plays its own side as the blue team, which moves first (GameData.playerTeam).
            isPlayerBlue = true;
            snapshot.commands = new List<Command>();
        }

        /// <summary>
        /// The opponent's turn, from its deck's creatures and the board as the stand-in follows it
        /// (the tiles the moves went to, the health of the turn's SYNC_CHECK, slot by slot): each
        /// living creature tries its skill (the client casts only a charged one), then the one
        /// nearest to a free tile next to the player's weakest living creature moves there, or the
        /// first living one stays on its tile when none is free.
        /// </summary>
        public List<Command> OpponentTurn(List<int> playerHp, List<int> opponentHp)
        {
            var commands = new List<Command>();
            var occupied = new List<int>();
            int weakest = -1;
            for (int slot = 0; slot < 4; slot++)
            {
                if (opponentHp[slot] > 0)
                {
                    commands.Add(new Command { type = Command.CommandType.SKILL, target_creature = slot });
                    occupied.Add(opponentTiles[slot]);
                }
                if (playerHp[slot] > 0)
                {
                    occupied.Add(playerTiles[slot]);
                    if (weakest < 0 || playerHp[slot] < playerHp[weakest]) weakest = slot;
                }
            }
            var move = new Command { type = Command.CommandType.MOVE, target_creature = commands[0].target_creature, target_pos = opponentTiles[commands[0].target_creature] };
            int bestDistance = int.MaxValue;
            for (int tile = 0; tile < TileXCount * TileYCount; tile++)
                if (Distance(tile, playerTiles[weakest]) == 1 && !occupied.Contains(tile))
                    foreach (Command skill in commands.ToArray())
                        if (skill.type == Command.CommandType.SKILL && Distance(tile, opponentTiles[skill.target_creature]) < bestDistance)
                        {
                            bestDistance = Distance(tile, opponentTiles[skill.target_creature]);
                            move.target_creature = skill.target_creature;
                            move.target_pos = tile;
                        }
            opponentTiles[move.target_creature] = move.target_pos;
            commands.Add(move);
            return commands;
        }

        static int Distance(int tile, int other)
        {
            return Math.Max(Math.Abs(tile % TileXCount - other % TileXCount), Math.Abs(tile / TileXCount - other / TileXCount));
        }

        public Response.DuelSnapshot.DuelerInfo playerInfo
        {
            get { return isPlayerBlue ? snapshot.blue_dueler : snapshot.red_dueler; }
            set { if (isPlayerBlue) snapshot.blue_dueler = value; else snapshot.red_dueler = value; }
        }

        public Response.DuelSnapshot.DuelerInfo opponentInfo
        {
            get { return isPlayerBlue ? snapshot.red_dueler : snapshot.blue_dueler; }
            set { if (isPlayerBlue) snapshot.red_dueler = value; else snapshot.blue_dueler = value; }
        }

        /// <summary>
        /// One side as the duel shows it: copies of its creatures in slot order (position = slot)
        /// and the items they wear.
        /// </summary>
        public static Response.DuelSnapshot.DuelerInfo Dueler(int userId, string nickname, int rank, int league, int ladderScore, List<Creature> deckCreatures, List<Item> items)
        {
            var info = new Response.DuelSnapshot.DuelerInfo();
            info.user_id = userId;
            info.nickname = nickname;
            info.rank = rank;
            info.league = league;
            info.ladder_score = ladderScore;
            info.creature_list = new List<Creature>();
            info.item_list = new List<Item>();
            foreach (Creature owned in deckCreatures)
            {
                Creature creature = Creature.Deserialize(Creature.SerializeToBytes(owned));
                creature.position = info.creature_list.Count;
                info.creature_list.Add(creature);
                info.item_list.AddRange(items.FindAll(item => item.item_id != 0 && (item.item_id == creature.equip_item_id_weapon || item.item_id == creature.equip_item_id_protection || item.item_id == creature.equip_item_id_accessory || item.item_id == creature.equip_item_id_rune)));
            }
            return info;
        }

        /// <summary>
        /// A made-up opponent: the creatures of 110_Creature in random order, up to four, at the
        /// given level, under a name of 209_DummyFriend.
        /// </summary>
        public static Response.DuelSnapshot.DuelerInfo BotDueler(int level, int league)
        {
            var bot = new List<Creature>();
            foreach (TableRow row in TableFile.Get("110_Creature").rows)
            {
                var creature = new Creature();
                creature.creature_id = bot.Count + 1;
                creature.creature_data_id = row.no;
                creature.level = Math.Min(level, row.Int("maxLevel"));
                creature.skill_level = 1;
                bot.Insert(Account.random.Next(bot.Count + 1), creature);
            }
            List<TableRow> names = TableFile.Get("209_DummyFriend").rows;
            string name = names[Account.random.Next(names.Count)].Text("name");
            return Dueler(0, name, level, league, 0, bot.GetRange(0, Math.Min(4, bot.Count)), new List<Item>());
        }
    }
}
