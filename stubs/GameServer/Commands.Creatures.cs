// Stand-in for the game's servers: creature commands (lock, sell, skills, level-up, reinforce, evolve, transcend, mixes, formation).
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Commands
    {
        [Command(C2S_Command.SET_CREATURE_LOCK)]
        void SetCreatureLock(Session session, Request request, Response response)
        {
            Creature creature = session.account.FindCreature(request.creature_id);
            if (creature == null)
                response.error_code = (int)ErrorCode.kInvalidCreatureID;
            else
                creature.creature_lock = request.creature_lock;
        }

        /// <summary>
        /// Sells creature_list (none locked or in a deck) for each one's sellGold plus 5% a level
        /// above 1, as TableCreature.GetSellGoldWithLevel prices it.
        /// </summary>
        [Command(C2S_Command.SELL_CREATURE)]
        void SellCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            List<Creature> sold;
            ErrorCode error = account.FindFeeds(request.creature_list, 0, out sold);
            if (error == ErrorCode.kOk && sold.Count == 0)
                error = ErrorCode.kInvalidCreatureID;
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;
            foreach (Creature creature in sold)
            {
                float sellGold = Account.CreatureRow(creature.creature_data_id).Int("sellGold");
                account.gold += (int)(sellGold + (creature.level - 1) * 0.05f * sellGold);
            }
            account.RemoveCreatures(sold);
            account.SetGoods(response);
        }

        int MaxSkillLevel(Creature creature)
        {
            TableRow skill = TableFile.Get("111_CreatureSkill").Find(Account.CreatureRow(creature.creature_data_id).Int("unitSkill"));
            return skill == null ? 1 : skill.Int("maxSkillLevel");
        }

        /// <summary>
        /// The gold of a skill level-up or upgrade: skillLevelupCostGold x (skill level + 1) x
        /// (skill upgrade level + 1), as CreaturePopup shows it.
        /// </summary>
        static int SkillGold(Creature creature)
        {
            return Account.CreatureRow(creature.creature_data_id).Int("skillLevelupCostGold") * (creature.skill_level + 1) * (creature.skill_upgrade_level + 1);
        }

        [Command(C2S_Command.SKILL_LEVEL_UP)]
        void SkillLevelUp(Session session, Request request, Response response)
        {
            Creature creature = session.account.FindCreature(request.creature_id);
            ErrorCode error = creature == null ? ErrorCode.kInvalidCreatureID
                : MaxSkillLevel(creature) <= creature.skill_level ? ErrorCode.kCannotSkillLevelUp
                : session.account.Pay(ItemType.Gold, SkillGold(creature));
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;
            creature.skill_level++;
            session.account.SetGoods(response);
        }

        /// <summary>
        /// A skill at its maximum level goes up one upgrade level per transcendence level, for the
        /// skill gold and (int)(skillUpgradeCostDC x (upgrade level x 0.5 + 1)) crystals.
        /// </summary>
        [Command(C2S_Command.SKILL_UPGRADE)]
        void SkillUpgrade(Session session, Request request, Response response)
        {
            Creature creature = session.account.FindCreature(request.creature_id);
            ErrorCode error = creature == null ? ErrorCode.kInvalidCreatureID
                : creature.skill_level < MaxSkillLevel(creature) ? ErrorCode.kLowSkillLevel
                : creature.transcendence_level <= creature.skill_upgrade_level ? ErrorCode.kLowTranscendenceLevel
                : PayAll(session.account, new List<KeyValuePair<ItemType, int>> {
                    new KeyValuePair<ItemType, int>(ItemType.DC, (int)(Account.CreatureRow(creature.creature_data_id).Int("skillUpgradeCostDC") * (creature.skill_upgrade_level * 0.5f + 1f))),
                    new KeyValuePair<ItemType, int>(ItemType.Gold, SkillGold(creature)) });
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;
            creature.skill_upgrade_level++;
            session.account.SetGoods(response);
        }

        /// <summary>
        /// The creature of creature_id and the feeds of creature_list, or the error the client shows.
        /// </summary>
        static ErrorCode FindBaseAndFeeds(Account account, Request request, out Creature creature, out List<Creature> feeds)
        {
            creature = account.FindCreature(request.creature_id);
            feeds = null;
            if (creature == null)
                return ErrorCode.kInvalidCreatureID;
            ErrorCode error = account.FindFeeds(request.creature_list, creature.creature_id, out feeds);
            if (error == ErrorCode.kOk && (feeds.Count == 0 || Account.InitData("upgradeCreatureMaxCount") < feeds.Count))
                error = ErrorCode.kOverMeterial;
            return error;
        }

        /// <summary>
        /// Feeds creature_list to creature_id for their levelUpCostGold: each feed gives its basicExp
        /// plus 10% a level above 1, 20% more of the same element (UpgradeViewBase.CalculateGainExp);
        /// a great or super upgrade multiplies it by 1.5 or 2. It counts for the daily quests.
        /// </summary>
        [Command(C2S_Command.UPGRADE_CREATURE)]
        void UpgradeCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            Creature creature;
            List<Creature> feeds;
            ErrorCode error = FindBaseAndFeeds(account, request, out creature, out feeds);
            TableRow row = creature == null ? null : Account.CreatureRow(creature.creature_data_id);
            if (error == ErrorCode.kOk && row.Int("maxLevel") <= creature.level)
                error = ErrorCode.kCannotUpgrade;
            int gold = 0;
            float gain = 0;
            for (int i = 0; error == ErrorCode.kOk && i < feeds.Count; i++)
            {
                TableRow feed = Account.CreatureRow(feeds[i].creature_data_id);
                gold += feed.Int("levelUpCostGold");
                float basicExp = feed.Int("basicExp");
                gain += (basicExp + (feeds[i].level - 1) * 0.1f * basicExp) * (1.0f + (feed.Int("elemental") == row.Int("elemental") ? 0.2f : 0f));
            }
            if (error == ErrorCode.kOk)
                error = account.Pay(ItemType.Gold, gold);
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;

            int roll = Account.random.Next(100);
            response.upgrade_type = roll < Account.SuperUpgradePercent ? Response.UpgradeType.SUPER_UPGRADE
                : roll < Account.SuperUpgradePercent + Account.GreatUpgradePercent ? Response.UpgradeType.GREAT_UPGRADE : Response.UpgradeType.NORMAL_UPGRADE;
            float multiplier = response.upgrade_type == Response.UpgradeType.SUPER_UPGRADE ? 2f : response.upgrade_type == Response.UpgradeType.GREAT_UPGRADE ? 1.5f : 1f;
            Account.GainCreatureExp(creature, (int)((int)gain * multiplier));
            account.RemoveCreatures(feeds);
            account.dailyQuests.Add(Account.DailyCreatureUpgradeFunction, 1);
            response.upgrade_creature = creature;
            account.SetGoods(response);
        }

        /// <summary>
        /// Feeds creature_list to creature_id's transcendence for their trancendCostGold: a feed of
        /// another kind gives trancendBasicExp plus 10% a reinforce level, x trancendElementalBonusExpMulti
        /// of the same element; a feed of the same kind gives one whole level
        /// (UpgradeViewBase.CalculateGainTranscendenceExp).
        /// </summary>
        [Command(C2S_Command.TRANSCEND_CREATURE)]
        void TranscendCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            Creature creature;
            List<Creature> feeds;
            ErrorCode error = FindBaseAndFeeds(account, request, out creature, out feeds);
            if (error == ErrorCode.kOk && Account.NextTranscendenceExp(creature) <= 0)
                error = ErrorCode.kCannotTranscendCreature;
            TableRow row = creature == null ? null : Account.CreatureRow(creature.creature_data_id);
            int gold = 0;
            float gain = 0;
            var sameKind = new List<Creature>();
            for (int i = 0; error == ErrorCode.kOk && i < feeds.Count; i++)
            {
                TableRow feed = Account.CreatureRow(feeds[i].creature_data_id);
                gold += feed.Int("trancendCostGold");
                if (feeds[i].creature_data_id == creature.creature_data_id)
                    sameKind.Add(feeds[i]);
                else
                    gain += feed.Int("trancendBasicExp") * (1f + feeds[i].plus_level * 0.1f) * (feed.Int("elemental") == row.Int("elemental") ? (float)TableFile.Get("101_InitData").rows[0].Double("trancendElementalBonusExpMulti") : 1f);
            }
            if (error == ErrorCode.kOk)
                error = account.Pay(ItemType.Gold, gold);
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;

            Account.GainTranscendenceExp(creature, (int)gain);
            foreach (Creature feed in sameKind)
                if (0 < Account.NextTranscendenceExp(creature))
                    Account.GainTranscendenceExp(creature, Account.NextTranscendenceExp(creature));
            account.RemoveCreatures(feeds);
            response.upgrade_type = Response.UpgradeType.NORMAL_UPGRADE;
            response.upgrade_creature = creature;
            account.SetGoods(response);
        }

        /// <summary>
        /// Evolves creature_id (at its maximum level) into its evolution for evoGold, eating one
        /// creature at maximum level for each evoMaterial. The evolved creature starts again at
        /// level 1 with its reinforcement kept.
        /// </summary>
        [Command(C2S_Command.EVOLUTION_CREATURE)]
        void EvolutionCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            Creature creature = account.FindCreature(request.creature_id);
            TableRow row = creature == null ? null : Account.CreatureRow(creature.creature_data_id);
            List<Creature> feeds = null;
            ErrorCode error = creature == null ? ErrorCode.kInvalidCreatureID
                : Account.CreatureRow(row.Int("evolution")) == null ? ErrorCode.kCreatureCannotEvolve
                : creature.creature_lock ? ErrorCode.kLockedCreatureOrItem
                : creature.level < row.Int("maxLevel") ? ErrorCode.kLowCreatureLevel
                : account.FindFeeds(request.creature_list, creature.creature_id, out feeds);
            if (error == ErrorCode.kOk && !IsMaterialSet(feeds, row.Ints("evoMaterial")))
                error = ErrorCode.kWrongFeed;
            if (error == ErrorCode.kOk)
                error = account.Pay(ItemType.Gold, row.Int("evoGold"));
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;

            creature.creature_data_id = row.Int("evolution");
            creature.level = 1;
            creature.exp = 0;
            creature.skill_level = 1;
            creature.skill_upgrade_level = 0;
            creature.transcendence_level = 0;
            creature.transcendence_exp = 0;
            creature.plus_bonus_rate = 0;
            account.AddToBook(creature.creature_data_id);
            account.RemoveCreatures(feeds);
            response.upgrade_creature = creature;
            account.SetGoods(response);
        }

        /// <summary>
        /// True when the feeds are exactly one creature at its maximum level per material kind.
        /// </summary>
        static bool IsMaterialSet(List<Creature> feeds, List<int> materials)
        {
            var left = new List<int>(materials);
            foreach (Creature feed in feeds)
                if (feed.level < Account.CreatureRow(feed.creature_data_id).Int("maxLevel") || !left.Remove(feed.creature_data_id))
                    return false;
            return left.Count == 0;
        }

        /// <summary>
        /// Reinforces creature_id with feed_id (and, at the plus levels 122_FomulaReference asks a
        /// material for, special_feed_id of that kind) for the rarity's upgradeCostGoldList gold. The
        /// chance is MixAndReinforceView's: 100% for the same kind, else the feed's
        /// upgradeCorrectionRate / 100, else upgradeRateList / 100 x upgradeMulti; plus the bonus
        /// plus_bonus_rate / 100 that failures gather.
        /// </summary>
        [Command(C2S_Command.UPGRADE_PLUS_CREATURE)]
        void UpgradePlusCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            Creature creature = account.FindCreature(request.creature_id);
            TableRow row = creature == null ? null : Account.CreatureRow(creature.creature_data_id);
            TableRow tier = row == null ? null : TableFile.Get("114_CreatureUpgrade").Find(row.Int("rarity"));
            TableRow formula = creature == null ? null : TableFile.Get("122_FomulaReference").Find(creature.plus_level);
            List<Creature> feeds = null;
            var feedIds = new List<int> { request.feed_id };
            if (formula != null && formula.Int("upgradeMaterialNo") != -1)
                feedIds.Add(request.special_feed_id);
            ErrorCode error = creature == null ? ErrorCode.kInvalidCreatureID
                : tier == null || formula == null || tier.Int("maxUpgradeTier") <= creature.plus_level ? ErrorCode.kCannotUpgrade
                : account.FindFeeds(feedIds, creature.creature_id, out feeds);
            if (error == ErrorCode.kOk && 1 < feeds.Count && feeds[1].creature_data_id != formula.Int("upgradeMaterialNo"))
                error = ErrorCode.kLowUpgradeTier;
            if (error == ErrorCode.kOk)
                error = account.Pay(ItemType.Gold, tier.IntAt("upgradeCostGoldList", creature.plus_level));
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;

            TableRow feed = Account.CreatureRow(feeds[0].creature_data_id);
            int chance = feeds[0].creature_data_id == creature.creature_data_id ? 100
                : feed.Int("upgradeCorrectionRate") != 0 ? feed.Int("upgradeCorrectionRate") / 100
                : tier.IntAt("upgradeRateList", feed.Int("rarity") - 1) / 100 * formula.Int("upgradeMulti");
            if (Account.random.Next(100) < chance + creature.plus_bonus_rate / 100)
            {
                creature.plus_level++;
                creature.plus_bonus_rate = 0;
            }
            else
                creature.plus_bonus_rate += Account.ReinforceFailBonusRate;
            account.RemoveCreatures(feeds);
            response.upgrade_creature = creature;
            account.SetGoods(response);
        }

        /// <summary>
        /// The limited special-mix recipes (123_MixRecipe, LimitedMix) open this week.
        /// </summary>
        [Command(C2S_Command.GET_SPECIAL_MIX_RECIPE)]
        void GetSpecialMixRecipe(Session session, Request request, Response response)
        {
            foreach (TableRow recipe in TableFile.Get("123_MixRecipe").rows)
            {
                if (recipe.Int("recipeType") != (int)MixRecipeType.LimitedMix)
                    continue;
                var info = new Response.MixRecipeInfo();
                info.mix_recipe_id = recipe.no;
                long start, end, remain;
                ThisWeek(out start, out end, out remain);
                info.start_time = start;
                info.end_time = end;
                info.remain_time = remain;
                response.mix_recipe_list.Add(info);
            }
        }

        /// <summary>
        /// A mix product: with mix_recipe_no the special mix of that recipe, else the mix of
        /// creature_id with feed_id, two creatures of one rarity (the feed at its maximum level and
        /// reinforcement), into a creature drawn by Account.DrawMixResult.
        /// </summary>
        [ShopProduct(ItemType.CreatureMix)]
        ErrorCode MixCreature(Session session, Request request, Response response, TableRow product)
        {
            if (request.mix_recipe_no != 0)
                return SpecialMixCreature(session.account, request, response, product);

            Account account = session.account;
            List<Creature> pair;
            ErrorCode error = account.FindFeeds(new List<int> { request.creature_id, request.feed_id }, 0, out pair);
            if (error != ErrorCode.kOk)
                return error;
            TableRow baseRow = Account.CreatureRow(pair[0].creature_data_id);
            TableRow feedRow = Account.CreatureRow(pair[1].creature_data_id);
            if (Account.InitData("maxMixableRarity") < baseRow.Int("rarity") || baseRow.Int("race") == (int)RaceType.Material || feedRow.Int("race") == (int)RaceType.Material)
                return ErrorCode.kCannotMixCreature;
            if (feedRow.Int("rarity") != baseRow.Int("rarity") || pair[1].level < feedRow.Int("maxLevel")
                || pair[1].plus_level < TableFile.Get("114_CreatureUpgrade").Find(feedRow.Int("rarity")).Int("maxUpgradeTier"))
                return ErrorCode.kWrongFeed;
            int result = Account.DrawMixResult(baseRow.Int("rarity"));
            if (result == 0)
                return ErrorCode.kCannotMixCreature;

            account.RemoveCreatures(pair);
            response.rewards.Add(MixReward(account.AddMixResult(result, baseRow.Int("rarity"))));
            return ErrorCode.kOk;
        }

        static Response.Reward MixReward(Creature creature)
        {
            var reward = new Response.Reward();
            reward.type = (int)ItemType.Creature;
            reward.value = 1;
            reward.creature = creature;
            return reward;
        }

        /// <summary>
        /// The special mix of recipe mix_recipe_no, paid with its neededMixCost product: the
        /// creatures of creature_list are exactly its mixMaterialList, each at the listed level and
        /// reinforcement, and become one mixResult creature.
        /// </summary>
        ErrorCode SpecialMixCreature(Account account, Request request, Response response, TableRow product)
        {
            TableRow recipe = TableFile.Get("123_MixRecipe").Find(request.mix_recipe_no);
            if (recipe == null || recipe.Int("neededMixCost") != product.no)
                return ErrorCode.kInvalidIndex;
            List<Creature> feeds;
            ErrorCode error = account.FindFeeds(request.creature_list, 0, out feeds);
            if (error != ErrorCode.kOk)
                return error;
            var left = new List<Creature>(feeds);
            for (int i = 0; i < recipe.Ints("mixMaterialList").Count; i++)
            {
                Creature match = left.Find(creature => creature.creature_data_id == recipe.IntAt("mixMaterialList", i)
                    && recipe.IntAt("requireCreatureLevelList", i) <= creature.level && recipe.IntAt("requireUpgradeTierList", i) <= creature.plus_level);
                if (match == null)
                    return ErrorCode.kWrongFeed;
                left.Remove(match);
            }
            if (left.Count != 0)
                return ErrorCode.kWrongFeed;

            account.RemoveCreatures(feeds);
            response.rewards.Add(MixReward(account.AddCreature(recipe.Int("mixResult"))));
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Mixes the last mix's result (creature_id) again: it is replaced by a new draw of the same
        /// rarity.
        /// </summary>
        [ShopProduct(ItemType.AgainMix)]
        ErrorCode RemixCreature(Session session, Request request, Response response, TableRow product)
        {
            Account account = session.account;
            Creature last = account.FindCreature(request.creature_id);
            int result = Account.DrawMixResult(account.lastMixSeedRarity);
            if (last == null || last.creature_id != account.lastMixResultId || result == 0)
                return ErrorCode.kCannotMixCreature;
            account.RemoveCreatures(new List<Creature> { last });
            response.rewards.Add(MixReward(account.AddMixResult(result, account.lastMixSeedRarity)));
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Sets the selected deck to formation: four creature ids in slot order, 0 for an empty
        /// slot.
        /// </summary>
        [Command(C2S_Command.CHANGE_FORMATION)]
        void ChangeFormation(Session session, Request request, Response response)
        {
            Account account = session.account;
            Response.Deck deck = account.decks.Find(d => d.deck_id == account.selectedDeckId);
            var ids = new List<int>(request.formation);
            while (ids.Count < 4)
                ids.Add(0);
            for (int i = 0; i < ids.Count; i++)
            {
                if (ids[i] != 0 && (account.FindCreature(ids[i]) == null || ids.IndexOf(ids[i]) != i))
                    deck = null;
            }
            if (deck == null || ids.Count != 4)
            {
                response.error_code = (int)ErrorCode.kFormationError;
                return;
            }
            deck.creature1_id = ids[0];
            deck.creature2_id = ids[1];
            deck.creature3_id = ids[2];
            deck.creature4_id = ids[3];
        }
    }
}
