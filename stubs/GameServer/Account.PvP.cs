// Stand-in for the game's servers: a player's PvP state (ladder, record) and selected deck.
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

        public int ladderScore;
        public int win;
        public int lose;
        public int successiveVictories;
        /// <summary>
        /// Newest first.
        /// </summary>
        public readonly List<Response.DuelRecord> duelRecords = new List<Response.DuelRecord>();

        /// <summary>
        /// The league (501_League no) of the ladder score: the first league, in table order, whose
        /// promotion point the score has not reached; the last one promotes no further (0).
        /// </summary>
        public int league
        {
            get
            {
                List<TableRow> leagues = TableFile.Get("501_League").rows;
                foreach (TableRow row in leagues)
                {
                    int promotion = row.Int("ladderPointForPromotion");
                    if (promotion == 0 || ladderScore < promotion) return row.no;
                }
                return leagues[leagues.Count - 1].no;
            }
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
                Creature creature = FindCreature(creatureId);
                if (creature != null) deckCreatures.Add(creature);
            }
            return deckCreatures;
        }

        public int leaderCreatureDataId
        {
            get { return Leader() == null ? 0 : Leader().creature_data_id; }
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
