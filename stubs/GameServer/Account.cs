// Stand-in for the game's servers: one player's state, kept in memory while the stand-in runs.
using System;
using System.Collections.Generic;

using creatures;

namespace GameServer
{
    /// <summary>
    /// A player as the servers keep it. A new account starts with StartingGold, StartingGem,
    /// StartingActionPoint and one deck of the StartingCreatureDataIds creatures, at level 1.
    /// </summary>
    public partial class Account
    {
        public static readonly int[] StartingCreatureDataIds = { 1, 2, 3, 4 };
        public const int StartingGold = 5000;
        public const int StartingGem = 50;
        public const int StartingActionPoint = 30;

        public readonly int userId;
        public readonly string snsId;
        public readonly DateTime createdTime = DateTime.UtcNow;
        public string nickname;
        public int rank = 1;
        public int exp;
        public int gold = StartingGold;
        public int gem = StartingGem;
        public int actionPoint = StartingActionPoint;
        public Guild guild;
        public int selectedDeckId = 1;
        /// <summary>
        /// Set once the player has reached the game server; until then the login server says the
        /// player has no data, and the client offers the tutorial.
        /// </summary>
        public bool hasPlayed;
        public readonly List<Creature> creatures = new List<Creature>();
        public readonly List<Item> items = new List<Item>();
        public readonly List<Response.Deck> decks = new List<Response.Deck>();

        int _nextCreatureId = 1;

        public Account(int userId, string snsId)
        {
            this.userId = userId;
            this.snsId = snsId;
            nickname = "Guest" + userId;

            var deck = new Response.Deck();
            deck.deck_id = selectedDeckId;
            deck.creature1_id = AddCreature(StartingCreatureDataIds[0]).creature_id;
            deck.creature2_id = AddCreature(StartingCreatureDataIds[1]).creature_id;
            deck.creature3_id = AddCreature(StartingCreatureDataIds[2]).creature_id;
            deck.creature4_id = AddCreature(StartingCreatureDataIds[3]).creature_id;
            decks.Add(deck);
            AddStartingSpareCreatures();
        }

        public Creature AddCreature(int creatureDataId)
        {
            var creature = new Creature();
            creature.creature_id = _nextCreatureId++;
            creature.creature_data_id = creatureDataId;
            creature.level = 1;
            creature.skill_level = 1;
            creatures.Add(creature);
            AddToBook(creatureDataId);
            return creature;
        }

        /// <summary>
        /// The creature book as a bit list (BookWords) of the kinds ever owned.
        /// </summary>
        public List<uint> CreatureBook()
        {
            return BookWords(bookDataIds);
        }

        public int PlayTimeSeconds()
        {
            return (int)(DateTime.UtcNow - createdTime).TotalSeconds;
        }
    }
}
