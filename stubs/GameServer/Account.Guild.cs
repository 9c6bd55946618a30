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
        /// The day of the last guild attendance, and when the player last left the game.
        /// </summary>
        public DateTime guildAttendedDay = DateTime.MinValue;
        public DateTime lastLogoutTime = DateTime.UtcNow;

        /// <summary>
        /// Whether a creature may leave the account: owned, unlocked and in no deck.
        /// </summary>
        public bool CanGiveAway(Creature creature)
        {
            return creature != null && !creature.creature_lock && !IsInDeck(creature.creature_id);
        }
    }
}
