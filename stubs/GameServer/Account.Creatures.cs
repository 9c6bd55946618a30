// Stand-in for the game's servers: a player's creature inventory, book and growth.
using System.Collections.Generic;

using creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// No table sets the creature slots a new player has.
        /// </summary>
        public const int StartingCreatureInventorySize = 50;

        /// <summary>
        /// No table gives these: the chances in percent that a level-up feeding turns out great
        /// (x1.5 exp) or super (x2), and the reinforce chance a failed reinforce adds to the next
        /// try, kept x100 as plus_bonus_rate.
        /// </summary>
        public const int GreatUpgradePercent = 10;
        public const int SuperUpgradePercent = 5;
        public const int ReinforceFailBonusRate = 1000;

        public int creatureInventorySize = StartingCreatureInventorySize;
        /// <summary>
        /// The data id of every creature the player has ever held: the creature book.
        /// </summary>
        public readonly HashSet<int> bookDataIds = new HashSet<int>();
        /// <summary>
        /// The last mix's result and the rarity it was mixed from, which a paid remix draws again.
        /// </summary>
        public int lastMixResultId;
        public int lastMixSeedRarity;

        /// <summary>
        /// The kinds ever held at their maximum level (MaxLevelBook).
        /// </summary>
        public readonly HashSet<int> maxLevelDataIds = new HashSet<int>();

        /// <summary>
        /// A book as a bit list: bit n (word n / 32, bit n % 32) is set for the kinds of dataIds
        /// whose creatureNo is n. The words cover every kind of the table, as the client sets the
        /// bits of kinds it sees grow without asking again.
        /// </summary>
        public static List<uint> BookWords(IEnumerable<int> dataIds)
        {
            var words = new List<uint>();
            foreach (TableRow row in TableFile.Get("110_Creature").rows)
                while (words.Count <= row.Int("creatureNo") / 32)
                    words.Add(0);
            foreach (int id in dataIds)
            {
                int no = CreatureRow(id).Int("creatureNo");
                words[no / 32] |= 1u << (no % 32);
            }
            return words;
        }

        /// <summary>
        /// The max-level book (my_info creature_max_level): the kinds held at their maximum level,
        /// now or before.
        /// </summary>
        public List<int> MaxLevelBook()
        {
            foreach (Creature creature in creatures)
                if (CreatureRow(creature.creature_data_id).Int("maxLevel") <= creature.level)
                    maxLevelDataIds.Add(creature.creature_data_id);
            return BookWords(maxLevelDataIds).ConvertAll(word => (int)word);
        }

        /// <summary>
        /// A kind held for the first time enters the book and counts for the collecting achievement.
        /// </summary>
        public void AddToBook(int creatureDataId)
        {
            if (bookDataIds.Add(creatureDataId))
                achievements.Add(AchieveCreatureCollectFunction, 1);
        }

        /// <summary>
        /// Besides the deck, a new player holds creatures to grow the others with: a Flame Sprite
        /// to feed (level-up, reinforce, sale); two at their maximum level and reinforcement
        /// (evolution: base and material; mix: base and feed), the first transcended once with its
        /// skill at the top (skill upgrade); two Water Sprites and a Forest Warden; two Abyss
        /// Dragons, the first at its maximum level and reinforcement (transcendence, which rarity 6
        /// and above have, fed with the other); and a Flame Sprite, which with the first and the
        /// Water Sprites and the Forest Warden makes the fixed special-mix recipe.
        /// </summary>
        void AddStartingSpareCreatures()
        {
            AddCreature(1);
            Grown(AddCreature(1), 10, 1);
            Grown(AddCreature(1), 0, 0);
            AddCreature(2);
            AddCreature(2);
            AddCreature(3);
            Grown(AddCreature(5), 0, 0);
            AddCreature(5);
            AddCreature(1);
        }

        /// <summary>
        /// The creature at its maximum level and reinforcement, with skill level skillLevel (1 when
        /// 0) and transcendence level transcendenceLevel.
        /// </summary>
        static void Grown(Creature creature, int skillLevel, int transcendenceLevel)
        {
            TableRow row = CreatureRow(creature.creature_data_id);
            creature.level = row.Int("maxLevel");
            creature.plus_level = TableFile.Get("114_CreatureUpgrade").Find(row.Int("rarity")).Int("maxUpgradeTier");
            creature.skill_level = System.Math.Max(1, skillLevel);
            creature.transcendence_level = transcendenceLevel;
        }

        public static TableRow CreatureRow(int creatureDataId)
        {
            return TableFile.Get("110_Creature").Find(creatureDataId);
        }

        public Creature FindCreature(int creatureId)
        {
            return creatures.Find(creature => creature.creature_id == creatureId);
        }

        public bool IsInDeck(int creatureId)
        {
            foreach (Response.Deck deck in decks)
                if (deck.creature1_id == creatureId || deck.creature2_id == creatureId || deck.creature3_id == creatureId || deck.creature4_id == creatureId)
                    return true;
            return false;
        }

        /// <summary>
        /// The creatures of ids, when each is held, differs from exceptId, is not locked and not in a
        /// deck; otherwise the error the client shows.
        /// </summary>
        public ErrorCode FindFeeds(List<int> ids, int exceptId, out List<Creature> feeds)
        {
            feeds = new List<Creature>();
            foreach (int id in ids)
            {
                Creature feed = FindCreature(id);
                if (feed == null || id == exceptId || feeds.Contains(feed))
                    return ErrorCode.kInvalidCreatureID;
                if (feed.creature_lock)
                    return ErrorCode.kLockedCreatureOrItem;
                if (IsInDeck(id))
                    return ErrorCode.kCreatureCannotSold;
                feeds.Add(feed);
            }
            return ErrorCode.kOk;
        }

        /// <summary>
        /// The items a removed creature wore stay in the item inventory, worn by nobody.
        /// </summary>
        public void RemoveCreatures(List<Creature> removed)
        {
            foreach (Creature creature in removed)
                creatures.Remove(creature);
        }

        /// <summary>
        /// Spends exp level by level along the creature's exp table (112_CreatureExp); at the
        /// maximum level the exp left is dropped.
        /// </summary>
        public static void GainCreatureExp(Creature creature, int gained)
        {
            TableRow row = CreatureRow(creature.creature_data_id);
            TableRow expTable = TableFile.Get("112_CreatureExp").Find(row.Int("expTable"));
            creature.exp += gained;
            while (creature.level < row.Int("maxLevel") && 0 < expTable.IntAt("nextLevelExpList", creature.level - 1) && expTable.IntAt("nextLevelExpList", creature.level - 1) <= creature.exp)
            {
                creature.exp -= expTable.IntAt("nextLevelExpList", creature.level - 1);
                creature.level++;
            }
            if (row.Int("maxLevel") <= creature.level)
                creature.exp = 0;
        }

        /// <summary>
        /// The same for transcendence levels along 113_TranscendenceExp, up to maxTrancendCount.
        /// </summary>
        public static void GainTranscendenceExp(Creature creature, int gained)
        {
            TableRow row = CreatureRow(creature.creature_data_id);
            TableRow expTable = TableFile.Get("113_TranscendenceExp").Find(row.Int("trancendExpTable"));
            creature.transcendence_exp += gained;
            while (creature.transcendence_level < row.Int("maxTrancendCount") && 0 < NextTranscendenceExp(creature) && NextTranscendenceExp(creature) <= creature.transcendence_exp)
            {
                creature.transcendence_exp -= NextTranscendenceExp(creature);
                creature.transcendence_level++;
            }
            if (row.Int("maxTrancendCount") <= creature.transcendence_level)
                creature.transcendence_exp = 0;
        }

        /// <summary>
        /// The exp the creature's next transcendence level needs, -1 at the last one.
        /// </summary>
        public static int NextTranscendenceExp(Creature creature)
        {
            TableRow row = CreatureRow(creature.creature_data_id);
            if (row.Int("maxTrancendCount") <= creature.transcendence_level)
                return -1;
            return TableFile.Get("113_TranscendenceExp").Find(row.Int("trancendExpTable")).IntAt("nextTranscendenceLevelExpList", creature.transcendence_level);
        }

        /// <summary>
        /// The book's points: the rarity of each creature kind ever held, summed.
        /// </summary>
        public int CreatureBookPoint()
        {
            int point = 0;
            foreach (int id in bookDataIds)
                point += CreatureRow(id) == null ? 0 : CreatureRow(id).Int("rarity");
            return point;
        }

        /// <summary>
        /// The creature kind a mix of seedRarity gives: 516_CreatureMixRate lists the outcomes (mix
        /// class and rarity); the first comes at the resultMixRate percent of 151_CreatureMixProcess,
        /// else one of the others. The kind is drawn among the non-material creatures of that class
        /// and rarity by mixGetFrequency. 0 when there is none.
        /// </summary>
        public static int DrawMixResult(int seedRarity)
        {
            TableRow outcomes = TableFile.Get("516_CreatureMixRate").rows.Find(row => row.Int("seedRarity") == seedRarity);
            TableRow process = TableFile.Get("151_CreatureMixProcess").rows.Find(row => row.Int("rarity") == seedRarity);
            if (outcomes == null || outcomes.Ints("getCreatureRarity").Count == 0)
                return 0;
            int count = outcomes.Ints("getCreatureRarity").Count;
            int order = count == 1 || (process != null && random.Next(100) < process.Int("resultMixRate")) ? 0 : 1 + random.Next(count - 1);
            return Draw(TableFile.Get("110_Creature").rows.FindAll(row => row.Int("rarity") == outcomes.IntAt("getCreatureRarity", order)
                && row.Int("creatureMixClass") == outcomes.IntAt("getCreatureMix", order) && row.Int("race") != (int)Creatures.RaceType.Material), "mixGetFrequency");
        }

        /// <summary>
        /// Adds the mix result of seedRarity at the outcome's level and reinforcement
        /// (mixResultCreatureLv, mixResultCreatureEnforce) and remembers it for a remix.
        /// </summary>
        public Creature AddMixResult(int creatureDataId, int seedRarity)
        {
            TableRow outcomes = TableFile.Get("516_CreatureMixRate").rows.Find(row => row.Int("seedRarity") == seedRarity);
            Creature result = AddCreature(creatureDataId);
            result.level = System.Math.Max(1, outcomes.Int("mixResultCreatureLv"));
            result.plus_level = System.Math.Max(0, outcomes.Int("mixResultCreatureEnforce"));
            lastMixResultId = result.creature_id;
            lastMixSeedRarity = seedRarity;
            return result;
        }

        /// <summary>
        /// The leader of the selected deck, which helps friends in battle.
        /// </summary>
        public Creature Leader()
        {
            return FindCreature(selectedDeck.creature1_id);
        }
    }
}
