// Stand-in for the game's servers: a player's PvP state (ladder, record, daily win quest) and the points PvP and raids spend and give.
using System;
using System.Collections.Generic;

using creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// Ladder points a duel adds on a win and takes on a defeat; the game's tables hold only
        /// the leagues' promotion points, so these are the stand-in's.
        /// </summary>
        public const int LadderScoreForVictory = 20;
        public const int LadderScoreForDefeat = 10;
        public const int StartingBattlePoint = 10;

        public int battlePoint = StartingBattlePoint;
        public int creaturePoint;
        public int ladderScore;
        public int win;
        public int lose;
        public int successiveVictories;
        /// <summary>
        /// Newest first.
        /// </summary>
        public readonly List<Response.DuelRecord> duelRecords = new List<Response.DuelRecord>();

        DateTime _pvpQuestDay;
        int _pvpQuestWins;
        readonly List<int> _receivedPvpQuestTiers = new List<int>();

        /// <summary>
        /// The league (501_League no) of the ladder score: the first league, in table order, whose
        /// promotion point the score has not reached; the last one promotes no further (0).
        /// </summary>
        public int league
        {
            get
            {
                GameTable leagues = GameTable.Get("501_League");
                foreach (string[] row in leagues.rows)
                {
                    int promotion = leagues.Int(row, "ladderPointForPromotion");
                    if (promotion == 0 || ladderScore < promotion) return leagues.Int(row, "no");
                }
                return leagues.Int(leagues.rows[leagues.rows.Count - 1], "no");
            }
        }

        /// <summary>
        /// Today's wins and the 502_LeagueDailyReward tiers received today; a new day starts over.
        /// </summary>
        public int pvpQuestWins
        {
            get { StartPvpQuestDay(); return _pvpQuestWins; }
            set { StartPvpQuestDay(); _pvpQuestWins = value; }
        }

        public List<int> receivedPvpQuestTiers
        {
            get { StartPvpQuestDay(); return _receivedPvpQuestTiers; }
        }

        void StartPvpQuestDay()
        {
            if (_pvpQuestDay == DateTime.UtcNow.Date) return;
            _pvpQuestDay = DateTime.UtcNow.Date;
            _pvpQuestWins = 0;
            _receivedPvpQuestTiers.Clear();
        }

        public Response.Deck selectedDeck
        {
            get { return decks.Find(deck => deck.deck_id == selectedDeckId) ?? decks[0]; }
        }

        /// <summary>
        /// The selected deck's creatures in slot order (leader first), empty slots left out.
        /// </summary>
        public List<Creature> DeckCreatures()
        {
            var deckCreatures = new List<Creature>();
            Response.Deck deck = selectedDeck;
            foreach (int creatureId in new[] { deck.creature1_id, deck.creature2_id, deck.creature3_id, deck.creature4_id })
            {
                Creature creature = creatures.Find(owned => owned.creature_id == creatureId);
                if (creature != null) deckCreatures.Add(creature);
            }
            return deckCreatures;
        }

        public int leaderCreatureDataId
        {
            get
            {
                List<Creature> deckCreatures = DeckCreatures();
                return deckCreatures.Count > 0 ? deckCreatures[0].creature_data_id : 0;
            }
        }

        /// <summary>
        /// Whether the client's account of the creatures it fights with (read_data: data or owned
        /// ids, with levels) matches this account: each must be an owned creature at that level.
        /// </summary>
        public bool MatchesReadData(List<Request.ReadData> readData, bool byDataId)
        {
            foreach (Request.ReadData data in readData)
                if (!creatures.Exists(creature => (byDataId ? creature.creature_data_id : creature.creature_id) == data.creature_id && creature.level == data.level))
                    return false;
            return true;
        }
    }
}
