/*
 * Builds and runs the challenge arena result popup. OnInitialize attaches a label component to
 * each of the gold, kill, wave, score and high score parts. Each of those fills its UILabel from
 * GameHandler.data in its OnInit. OnInitialize also finds this region's clear reward in the weekly
 * event dungeon table and prepares four reward slots, closed, with the two buttons hidden.
 * RequestClear sends the run's results and the blue team's stats to the game server, and a normal
 * response opens the popup. OpenPopup starts a coroutine that reveals the labels, then the
 * rewarded slots, then the main and retry buttons, which each set a result state and return to the
 * contents scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using creatures;
using Creatures;

namespace Creatures
{
    /// <summary>
    /// 챌린지 결과팝업
    /// </summary>

    public class ChallengeArenaResultPopup : PopupBase
    {
        /// <summary>
        /// Label components keyed by their type name, so each type can be added once; a second Add
        /// with the same name throws. OpenDirectionCoroutine opens them in the dictionary's
        /// enumeration order.
        /// </summary>
        private Dictionary<string, UIBaseObject> _dicUIObjectList = new Dictionary<string, UIBaseObject>();
        /// <summary>
        /// Reward slot components, one per RewardList child in child order, each added closed; the
        /// coroutine later opens or closes each one.
        /// </summary>
        private List<ResultRewardUI> _rewardUIList = new List<ResultRewardUI>();

        /// <summary>
        /// Atlas handed to every slot that gets a reward through SetClearRewardIcon.
        /// </summary>
        public UIAtlas _launchedIconAtlas;

        /// <summary>
        /// Filled only when a table row matches the user's arena region; otherwise the amount stays
        /// 0 and the index -1, and no slot shows a reward.
        /// </summary>
        private int _clearRewardAmount;
        private int _clearRewardTableIndex = -1;
        private ItemType _clearRewarditemType;

        private UIButton _mainButton;
        private UIButton _retryButton;

        /// <summary>
        /// Shows the gold acquired this run; if the object has no UILabel, nothing is written.
        /// </summary>
        class DropGoldUI : UIBaseObject
        {
            UILabel _labelAcquireGold;

            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.NONE;
                _labelAcquireGold = gameObject.GetComponent<UILabel>();
                if (_labelAcquireGold != null)
                {
                    _labelAcquireGold.text = GameHandler.data.acquireGold.ToString();
                }
            }
        }

        /// <summary>
        /// Shows the enemy kill count; an object without a UILabel is left untouched.
        /// </summary>
        class KillCountUI : UIBaseObject
        {
            UILabel _labelKillCount;

            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.NONE;
                _labelKillCount = gameObject.GetComponent<UILabel>();
                if (_labelKillCount != null)
                {
                    _labelKillCount.text = GameHandler.data.enemyKillCount.ToString();
                }
            }
        }

        /// <summary>
        /// Shows the wave count as stored in GameHandler.data, unlike RequestClear, which sends it
        /// reduced by one or fixed.
        /// </summary>
        class WaveCountUI : UIBaseObject
        {
            UILabel _labelWaveCount;

            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.NONE;
                _labelWaveCount = gameObject.GetComponent<UILabel>();
                if (_labelWaveCount != null)
                {
                    _labelWaveCount.text = GameHandler.data.waveCount.ToString();
                }
            }
        }

        /// <summary>
        /// Displayed score is kill points plus kill points times the bonus rate, floored after
        /// adding as floats: 101 points at rate 0.5 gives 101 + 50.5 = 151.5, shown as 151.
        /// </summary>
        class ScoreUI : UIBaseObject
        {
            UILabel _labelScore;

            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.NONE;
                _labelScore = gameObject.GetComponent<UILabel>();
                if (_labelScore != null)
                {
                    float tmpScore = GameHandler.data.enemyKillPoint + (GameHandler.data.enemyKillPoint * GameHandler.data.challengeArenaScoreBonusRate);
                    _labelScore.text = Mathf.FloorToInt(tmpScore).ToString();
                }
            }
        }

        /// <summary>
        /// Shows the larger of this run's score and the stored arenaMaxScore; on a tie the stored
        /// value is shown.
        /// </summary>
        class HighScoreUI : UIBaseObject
        {
            UILabel _labelHighScore;

            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.NONE;
                _labelHighScore = gameObject.GetComponent<UILabel>();
                if (_labelHighScore != null)
                {
                    // Unlike ScoreUI, the base and the bonus are truncated to int separately
                    // before adding: 100.6 points at rate 0.8 gives 100 + 80 = 180 here, while
                    // ScoreUI shows 181.
                    int tmpScore = (int)GameHandler.data.enemyKillPoint;
                    tmpScore += (int)(GameHandler.data.enemyKillPoint * GameHandler.data.challengeArenaScoreBonusRate);

                    if (tmpScore > GSingleton<StorageUser>.instance.arenaMaxScore)
                    {
                        _labelHighScore.text = tmpScore.ToString();
                    }
                    else
                    {
                        _labelHighScore.text = GSingleton<StorageUser>.instance.arenaMaxScore.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// One reward slot. OnInit reads the fields that SetClearRewardIcon sets, so the icons
        /// match the reward only if SetClearRewardIcon has run before OnInit.
        /// </summary>
        class ResultRewardUI : UIBaseObject
        {
            public bool _isHaveReward = false;
            public UISprite _sprCreatureIcon;
            public UISprite _sprRairityStar;
            public UISprite _sprRairityStartMax;
            public UISprite _sprRewardIcon;
            public int _rewardTableIndex = -1;
            public ItemType _itemtype;
            public UIAtlas _launchedIconAtlas;

            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.NONE;

                // The first four UISprite children, in order, become the creature icon, rarity
                // star, max rarity star and reward icon; a slot with fewer than four makes these
                // lookups fail.
                _sprCreatureIcon = UI.GetUIChildList<UISprite>(gameObject)[0];
                _sprRairityStar = UI.GetUIChildList<UISprite>(gameObject)[1];
                _sprRairityStartMax = UI.GetUIChildList<UISprite>(gameObject)[2];
                _sprRewardIcon = UI.GetUIChildList<UISprite>(gameObject)[3];

                // An empty slot hides all four sprites.
                if (_isHaveReward == false)
                {
                    _sprCreatureIcon.enabled = false;
                    _sprRairityStar.enabled = false;
                    _sprRairityStartMax.enabled = false;
                    _sprRewardIcon.enabled = false;
                }
                else
                {
                    int tmpRarity = 0;
                    switch (_itemtype)
                    {
                        // Creature rewards show a portrait taken from its own atlas, the grade and
                        // rarity star, and a max-star sprite with the max rarity padded to two
                        // digits: max rarity 5 gives "img_contents_portrait_maxraritystar_05". The
                        // plain reward icon is hidden.
                        case ItemType.Creature:
                            tmpRarity = TableCreature.GetRarity(_rewardTableIndex);

                            Util.ATLAS.ChangeAtlasWithSprite(_sprCreatureIcon, 
                                                               TableCreature.GetPotraitAtlasName(_rewardTableIndex),
                                                               TableCreature.GetPortraitName(_rewardTableIndex));
                            _sprRairityStar.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(_rewardTableIndex), TableCreature.GetRarity(_rewardTableIndex));
                            _sprRairityStartMax.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(_rewardTableIndex));
                            _sprRewardIcon.enabled = false;
                            break;
                        // Same layout as creatures, with every lookup taken from the creature item
                        // table.
                        case ItemType.CreatureItem:
                            tmpRarity = TableCreatureItem.GetItemRarity(_rewardTableIndex);

                            Util.ATLAS.ChangeAtlasWithSprite(_sprCreatureIcon,
                                                               TableCreatureItem.GetItemPotraitAtlasName(_rewardTableIndex),
                                                               TableCreatureItem.GetPortraitName(_rewardTableIndex));

                            _sprRairityStar.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreatureItem.GetItemGradeType(_rewardTableIndex), TableCreatureItem.GetItemRarity(_rewardTableIndex));
                            _sprRairityStartMax.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreatureItem.GetMaxRarity(_rewardTableIndex));
                            _sprRewardIcon.enabled = false;
                            break;
                        // Ticket rewards show the shop product image for the table index and hide
                        // the portrait sprites.
                        case ItemType.GachaTicket:
                        case ItemType.ItemGachaTicket:
                            _sprRewardIcon.spriteName = TableShop.GetProductImage(_rewardTableIndex);
                            _sprCreatureIcon.enabled = false;
                            _sprRairityStar.enabled = false;
                            _sprRairityStartMax.enabled = false;
                            break;
                        // Any other type shows a generic sprite chosen by item type alone; the
                        // table index is not used.
                        default :
                            _sprRewardIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(_itemtype);
                            _sprCreatureIcon.enabled = false;
                            _sprRairityStar.enabled = false;
                            _sprRairityStartMax.enabled = false;
                            break;
                    }
                }
            }

            /// <summary>
            /// Only records the reward and marks the slot as rewarded; the sprites change only in
            /// OnInit.
            /// </summary>
            public void SetClearRewardIcon(ItemType rewardtype, int rewardTableIndex, UIAtlas launchedIconAtlas)
            {
                _itemtype = rewardtype;
                _rewardTableIndex = rewardTableIndex;
                _launchedIconAtlas = launchedIconAtlas;

                _isHaveReward = true;
            }
        }

        public enum Parts
        {
            AcquireGold = 1,
            KillCount = 3,
            WaveCount = 4,
            Score = 5,
            HighScore = 6,
            RewardList = 7,
            MainButton = 8,
            RetryButton = 9,
        }

        /// <summary>
        /// Must run before OpenPopup, because the coroutine reads the dictionary, the reward list
        /// and both buttons filled here.
        /// </summary>
        public override void OnInitialize()
        {
            GameObject tmpGoldUI = GetPart<GameObject>(Parts.AcquireGold);
            DropGoldUI tmpGoldUIComp = tmpGoldUI.AddComponent<DropGoldUI>();
            _dicUIObjectList.Add(typeof(DropGoldUI).ToString(), tmpGoldUIComp);

            {
                GameObject tmpKillCountUI = GetPart<GameObject>(Parts.KillCount);
                KillCountUI tmpKillCountUIComp = tmpKillCountUI.AddComponent<KillCountUI>();
                _dicUIObjectList.Add(typeof(KillCountUI).ToString(), tmpKillCountUIComp);
            }

            {
                GameObject tmpWaveCountUI = GetPart<GameObject>(Parts.WaveCount);
                WaveCountUI tmpWaveCountUIComp = tmpWaveCountUI.AddComponent<WaveCountUI>();
                _dicUIObjectList.Add(typeof(WaveCountUI).ToString(), tmpWaveCountUIComp);
            }

            {
                GameObject tmpScoreUI = GetPart<GameObject>(Parts.Score);
                ScoreUI tmpScoreUIComp = tmpScoreUI.AddComponent<ScoreUI>();
                _dicUIObjectList.Add(typeof(ScoreUI).ToString(), tmpScoreUIComp);
            }

            {
                GameObject tmpHighScoreUI = GetPart<GameObject>(Parts.HighScore);
                HighScoreUI tmpHighScoreUIComp = tmpHighScoreUI.AddComponent<HighScoreUI>();
                _dicUIObjectList.Add(typeof(HighScoreUI).ToString(), tmpHighScoreUIComp);
            }

            // Linear scan of the weekly event dungeon sheet; the first row whose openRegion equals
            // the user's arenaRegionTableIndex supplies the reward, and any later match is
            // ignored.
            Dictionary<int, TableWeeklyEventDungeonListData>.Enumerator tmpEnum = TableWeeklyEventDungeonList.GetSheet().GetEnumerator();
            while (tmpEnum.MoveNext())
            {
                if (tmpEnum.Current.Value.openRegion == GSingleton<StorageUser>.instance.arenaRegionTableIndex)
                {
                    _clearRewardAmount = tmpEnum.Current.Value.arenaClearRewardAmount;
                    _clearRewardTableIndex = tmpEnum.Current.Value.arenaClearRewardNo;
                    _clearRewarditemType = tmpEnum.Current.Value.arenaClearRewardType;
                    break;
                }
            }

            // Exactly four slots are built, so the RewardList part needs at least four children.
            // With an amount of 2, slots 0 and 1 get the reward and slots 2 and 3 stay empty; any
            // amount above 4 still shows four.
            for (int r = 0; r < 4; r++)
            {
                GameObject tmpRewardsUI = GetPart<GameObject>(Parts.RewardList);
                GameObject tmpRewardUI = UI.GetUIChildList<GameObject>(tmpRewardsUI)[r];
                ResultRewardUI tmpRewardUIComp = tmpRewardUI.AddComponent<ResultRewardUI>();

                if (r < _clearRewardAmount)
                {
                    tmpRewardUIComp.SetClearRewardIcon(_clearRewarditemType, _clearRewardTableIndex, _launchedIconAtlas);
                }

                // Every slot starts closed, including rewarded ones; the coroutine opens the
                // rewarded slots one at a time.
                tmpRewardUIComp.CloseUI(null);
                _rewardUIList.Add(tmpRewardUIComp);
            }

            // Both buttons start hidden and are shown only at the end of OpenDirectionCoroutine.
            _mainButton = GetPart<UIButton>(Parts.MainButton);
            EventDelegate.Add(_mainButton.onClick, MainDungeon);
            _mainButton.gameObject.SetActive(false);

            _retryButton = GetPart<UIButton>(Parts.RetryButton);
            EventDelegate.Add(_retryButton.onClick, RetryDungeon);
            _retryButton.gameObject.SetActive(false);
        }

        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
            // Each call starts a new coroutine, so opening twice runs the reveal twice.
            StartCoroutine(OpenDirectionCoroutine());
        }

        /// <summary>
        /// The reveal opens each label with 0.1 s between them and waits another 0.15 s. Then each
        /// rewarded slot spawns an effect, waits 0.25 s and opens, while empty slots close at once.
        /// With five labels and two rewards, the buttons appear after 5×0.1 + 0.15 + 2×0.25 = 1.15
        /// s.
        /// </summary>
        IEnumerator OpenDirectionCoroutine()
        {
            Dictionary<string, UIBaseObject>.Enumerator enumer = _dicUIObjectList.GetEnumerator();
            while (enumer.MoveNext())
            {
                enumer.Current.Value.OpenUI(true);
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.15f);

            int r = 0;
            while (r < _rewardUIList.Count)
            {
                if (_rewardUIList[r]._isHaveReward == true)
                {
                    // The effect prefab is parented under the slot and placed on the "EffectUpper"
                    // sorting layer.
                    GameObject effectObject = ResourceLoader.CreatePrefab("EffectCombat/", "eff_ui_getcreature_01.prefab", _rewardUIList[r].transform);
                    Util.Layer.SetSortingLayer(effectObject, "EffectUpper");
                    yield return new WaitForSeconds(0.25f);
                    _rewardUIList[r].OpenUI(true);
                }
                else
                {
                    _rewardUIList[r].CloseUI(null);
                }
                
                r++;
            }

            _mainButton.gameObject.SetActive(true);
            _retryButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Records MainView as the result state before leaving; RetryDungeon differs only in
        /// recording AgainDungeon.
        /// </summary>
        public void MainDungeon()
        {
            GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.MainView;
            GameHandler.dungeonUI.GotoContentsScene();
        }

        void RetryDungeon()
        {
            GSingleton<StorageDungeon>.instance.dungeonResultState = DungeonResultState.AgainDungeon;
            GameHandler.dungeonUI.GotoContentsScene();
        }

        /// <summary>
        /// Builds the clear request and sends it. The popup itself opens only from the response
        /// handler, so this method is the entry point for showing results.
        /// </summary>
        public void RequestClear()
        {
            creatures.Request tmpSend = new creatures.Request();

            if(tmpSend.challenge_arena_info == null)
            {
                tmpSend.challenge_arena_info = new Request.ChallengeArena();
            }

            tmpSend.challenge_arena_info.kill_count = GameHandler.data.enemyKillCount;
            // Rank points are the kill points truncated to int, without the bonus rate that the
            // score labels add.
            tmpSend.challenge_arena_info.rank_point = (int)GameHandler.data.enemyKillPoint;

            // A ChallengeArenaClear result sends a fixed wave count of 100; any other result sends
            // waveCount − 1, so wave 7 is sent as 6.
            if(GameHandler.data.resultState == ResultState.ChallengeArenaClear)
            {
                tmpSend.challenge_arena_info.wave_count = 100;
            }
            else
            {
                tmpSend.challenge_arena_info.wave_count = GameHandler.data.waveCount - 1;
            }

            if (tmpSend.read_data == null)
            {
                tmpSend.read_data = new List<Request.ReadData>();
            }

            // One ReadData entry per blue team creature, in list order, carrying its id, levels
            // and base stats as computed by Util.GameContents.
            CreatureData onCreature = null;
            for (int r = 0; r < GameHandler.data.blueTeamCreatures.Count; r++)
            {
                onCreature = GameHandler.data.blueTeamCreatures[r].GetCreatureGameData().creaturedata;

                Request.ReadData readData = new Request.ReadData();
                readData.creature_id = onCreature.creatureId;
                readData.attack = Util.GameContents.GetCreatureBaseAttack(onCreature);
                readData.defence = Util.GameContents.GetCreatureBaseDefense(onCreature);
                readData.hp = Util.GameContents.GetCreatureBaseHp(onCreature);
                readData.critical = Util.GameContents.GetCreatureCriticalChance(onCreature);
                readData.level = onCreature.level;
                readData.plus_level = onCreature.upgradePlus;
                readData.transcendence_level = onCreature.transLevel;
                tmpSend.read_data.Add(readData);
            }

            SendGameServer(creatures.C2S_Command.CLEAR_CHALLENGE_ARENA, tmpSend, new ResponseDelegate(ResponseChallengeArenaResult), false);
        }

        /// <summary>
        /// A response with error code 600 opens the dungeon UI's hack warning popup and never opens
        /// this one; every other response opens it.
        /// </summary>
        private void ResponseChallengeArenaResult(creatures.Response msg)
        {
            if (msg.error_code == 600)
            {
                GameHandler.dungeonUI.OpenHackWarningPopup();
                return;
            }
            
            OpenPopup(false);
        }
    }
}
