// Stand-in for the game's servers: a player's part in guild life (level-up request and the creatures received for it, raid damage).
using System;
using System.Collections.Generic;

using creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The creature whose level-up the player asked the guild for (0: none), the chat line
        /// that asks, and when it was asked.
        /// </summary>
        public int requestedCreatureId;
        public long requestedCreatureChatId;
        public DateTime requestedCreatureTime = DateTime.MinValue;
        /// <summary>
        /// Creatures guild members gave to the request, not yet used.
        /// </summary>
        public readonly List<Creature> receivedSupportCreatures = new List<Creature>();
        /// <summary>
        /// Raid damage dealt by week (Raid.week).
        /// </summary>
        public readonly Dictionary<int, long> raidDamageByWeek = new Dictionary<int, long>();

        /// <summary>
        /// Whether a creature may leave the account: owned, unlocked and in no deck.
        /// </summary>
        public bool CanGiveAway(Creature creature)
        {
            return creature != null && !creature.creature_lock && !decks.Exists(deck => deck.creature1_id == creature.creature_id || deck.creature2_id == creature.creature_id || deck.creature3_id == creature.creature_id || deck.creature4_id == creature.creature_id);
        }

        /// <summary>
        /// Adds experience to a creature by 112_CreatureExp (the exp a level needs to the next, per
        /// its expTable row), up to its maxLevel, where the rest is dropped.
        /// </summary>
        public static void AddCreatureExpByTable(Creature creature, int gainExp)
        {
            GameTable creatureTable = GameTable.Get("110_Creature");
            GameTable expTable = GameTable.Get("112_CreatureExp");
            string[] expRow = expTable.Row(creatureTable.Int(creature.creature_data_id, "expTable"));
            int maxLevel = creatureTable.Int(creature.creature_data_id, "maxLevel");
            creature.exp += gainExp;
            while (creature.level < maxLevel)
            {
                int needExp = int.Parse(expRow[creature.level]);
                if (creature.exp < needExp) break;
                creature.exp -= needExp;
                creature.level++;
            }
            if (creature.level >= maxLevel) creature.exp = 0;
        }
    }
}
