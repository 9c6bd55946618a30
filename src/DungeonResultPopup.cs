/*
 * Shows the result popup after a dungeon battle: it reports the clear to the game server, then
 * animates the rewards that come back. OnInitialize caches the UI parts and decides through
 * _clearState whether a clear request is sent. If it is, RequestClearDungeon sends the team's
 * stats, and ResponseClearDungeon stores the exp, gold, tokens, level-ups and drops. OpenPopup
 * sets up the bonus icons, rank gauge, stars and creature slots, then starts
 * ProcessGameResultDirection. That coroutine waits for the response, reveals the drops and runs
 * the rank, reward-stone and level-up animations side by side. CheckDirectionComplete enables the
 * exit, retry and next buttons only after all three animations have set their completion flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using creatures;

namespace Creatures
{
    /// <summary>
    /// Popup driven by the shared result fields below. Server callbacks and coroutines both write
    /// these fields, and the _isComplete flags gate the buttons.
    /// </summary>
    public class DungeonResultPopup : PopupBase
    {
        /// <summary>
        /// Keys passed to GetPart. The explicit values restart the numbering, so Portrait1 to
        /// Portrait4 are 11 to 14, ResultStar is 15, AcquireToken is 16, and Bonus_List to
        /// BonusCrystal are 21 to 23.
        /// </summary>
        public enum Parts
        {
            RankLabel = 1,
            RankGague,
            NextRankExp,
            AcquireExp,
            AcquireGold,
            CreatureStoneList,
            ExitButton,
            RetryButton,
            NextButton,

            Portrait1 = 11,
            Portrait2,
            Portrait3,
            Portrait4,

            ResultStar,
            AcquireToken,

            Bonus_List = 21,
            Label_Result,
            BonusCrystal,
        }

        /// <summary>
        /// Progress of the clear request. The field starts at None, the first member. None means no
        /// request is made, and the result animation is skipped.
        /// </summary>
        public enum eClearState
        {
            None,                   // 광고전용 및 미제거
            /// <summary>
            /// Set in OnInitialize once the request is about to be sent. The result coroutine polls
            /// until this state changes.
            /// </summary>
            RequestClear,
            SuccessClear,           // 클리어 요청 성공적으로 끝남
            /// <summary>
            /// If the wait loop in ProcessGameResultDirection sees this state, it stops without
            /// showing results.
            /// </summary>
            ReadDataClear,
        }
        /// <summary>
        /// Written by OnInitialize and ResponseClearDungeon, and read by the result and level-up
        /// coroutines.
        /// </summary>
        eClearState _clearState;

        public enum StarAchivement
        {
            None,
            OneStar,
            TwoStar,
            ThreeStar,
        }
        
        private enum ChildParts
        {
            Star01 = 1,
            Star02,
            Star03,
           
            Star01_Bg,
            Star02_Bg,
            Star03_Bg,
        }
        
        /// <summary>
        /// UI references cached once in OnInitialize. Later methods use them without re-fetching.
        /// </summary>
        private UILabel _rankLabel;
        private UISprite _rankGague;
        private UILabel _nextRankExpLabel;
        private UILabel _acquireRankExpLabel;
        private UILabel _acquireGoldLabel;
        private UIButton _exitButton;
        private UIButton _retryButton;
        private UIButton _nextButton;

        /// <summary>
        /// Only fetched for Hard, Hell and Advent regions, the same regions in which
        /// ResponseClearDungeon writes to it.
        /// </summary>
        private UILabel _acquireTokenCount;
        private UISprite _acquireTokenSprite;
        private UIGrid _bonus_List_Grid;

        /// <summary>
        /// Bonus icons keyed 0, 1 and 2 under Bonus_List. All start hidden, and OpenPopup activates
        /// them from event, guild and VIP data.
        /// </summary>
        private GameObject _hotTimeEventIcon;
        private GameObject _GuildAbilityIconGObject;
		private GameObject _vipIconGObject;
        private UILabel _vipGradeLabel;
        /// <summary>
        /// Count of active bonus icons, filled in OpenPopup. Zero moves the result label and the
        /// popup into a layout without the bonus row.
        /// </summary>
        private int _enableBonusCount = 0;

        private UnityEngine.Transform _resultLabelTransform;
        
        /// <summary>
        /// Server-reported gains, written in ResponseClearDungeon and read by the animation
        /// coroutines.
        /// </summary>
        private long _acquireUserExp = 0;
        private int _acquireGold = 0;
        private int _acquireCreatureExp = 0;
        /// <summary>
        /// Rank and exp snapshot taken before the response arrives. The rank animation therefore
        /// starts from the values the player had before the clear.
        /// </summary>
        private long _currentRankExp = 0;
        private long _needRankExpCounter = 0;

        private GameObject _bonus_crystal_GObject;
        private UILabel _bonus_crystal_Label;

        /// <summary>
        /// Completion flags, one for each parallel animation. CheckDirectionComplete waits until
        /// the three flags it checks are all true.
        /// </summary>
        private bool _isCompleteExpDirection = false;
        private bool _isCompleteCreatureLevelup = false;        // 레벨업 연출 완료여부
        private bool _isCompleteRewardStone = false;
        private bool _isSkipDirection = false;
        
        /// <summary>
        /// Exp moved per animation step. It is computed in ResponseClearDungeon and has a minimum
        /// of 1. It is passed by ref to each creature slot, so any change a slot makes is visible
        /// to the slots after it.
        /// </summary>
        private double _loopCalcValue;
        private int _currentRank = 1;

        /// <summary>
        /// Cap on how many drop rewards get a slot and an animation. Rewards beyond this index are
        /// not displayed.
        /// </summary>
        private int _maxDropCreatureCount = 8;
        private GameObject[] _star_GObject = new GameObject[3];

        /// <summary>
        /// Portrait widget whose level and title labels stay hidden until it is opened for a filled
        /// formation slot.
        /// </summary>
        private class PortraitUI : UIBaseObject
        {
            public UISprite _sprPortrait;
            public UILabel _labelLevel;
            public UILabel _labelTitle;
            public Formation _formation = Formation.None;

            /// <summary>
            /// Children are fetched by fixed keys 1, 2 and 3 from the child dictionaries, so the
            /// prefab's child layout must match those keys.
            /// </summary>
            public override void OnInit()
            {
                _openStyle = OPEN_STYLE.PUNCHSCALE;
                _sprPortrait = UI.GetUIChildList<UISprite>(gameObject)[1];
                _labelLevel = UI.GetUIChildList<UILabel>(gameObject)[2];
                _labelTitle = UI.GetUIChildList<UILabel>(gameObject)[3];

                _labelLevel.enabled = false;
                _labelTitle.enabled = false;
            }

            /// <summary>
            /// A portrait with no formation assigned never opens, which leaves empty slots
            /// invisible.
            /// </summary>
            public override void OpenUI(bool isApplyOpenStyle = true)
            {
                if (_formation == Formation.None)
                    return;

                base.OpenUI(isApplyOpenStyle);

                _labelLevel.enabled = true;
                _labelTitle.enabled = true;
            }
        }
        
        List<PortraitUI> _portraitUIList
            = new List<PortraitUI>();

        List<UISprite> _portraitSlotList
            = new List<UISprite>();

        List<UISprite> _creatureStoneImages
            = new List<UISprite>();

        List<RewardCreatureStone> _rewardBoxList
            = new List<RewardCreatureStone>();

        List<RewardCreatureLevelup> _rewardCreatureLevelUp
            = new List<RewardCreatureLevelup>();

        List<creatures.Creature> _levelupCreature = new List<creatures.Creature>();     // 렙업 크리쳐 리스트
        List<creatures.Response.Reward> _responseRewardList = new List<creatures.Response.Reward>();       // 크리쳐스톤 리스트

        /// <summary>
        /// Sets the skip flag on the first click only; any click after that returns immediately.
        /// </summary>
        private void OnClick()
        {
            if (_isSkipDirection)
                return;

            _isSkipDirection = true;
        }

        /// <summary>
        /// Caches every part, resets the reward slots and buttons, and chooses the clear state. For
        /// regions that report a clear, it sends the request and snapshots the rank before the
        /// response can change the stored values.
        /// </summary>
        public override void OnInitialize()
        {
            _rankLabel = GetPart<UILabel>(Parts.RankLabel);
            _rankGague = GetPart<UISprite>(Parts.RankGague);
            _nextRankExpLabel = GetPart<UILabel>(Parts.NextRankExp);
            _acquireRankExpLabel = GetPart<UILabel>(Parts.AcquireExp);
            _acquireGoldLabel = GetPart<UILabel>(Parts.AcquireGold);

            Transform creatureStoneList = GetPart<Transform>(Parts.CreatureStoneList);
            // Each child of CreatureStoneList is one reward slot. Its first child holds both the
            // stone image and the RewardCreatureStone, so the three lists built here share the
            // same index.
            for (int i=0; i<creatureStoneList.childCount; ++i)
            {
                _portraitSlotList.Add(creatureStoneList.GetChild(i).GetComponent<UISprite>());
            }

            for (int i=0; i<_portraitSlotList.Count; ++i)
            {
                Util.ATLAS.ChangeAtlasWithSprite(_portraitSlotList[i], "PortraitAtlas_01", "img_contents_portrait_empty");
                UISprite image = _portraitSlotList[i].transform.GetChild(0).GetComponent<UISprite>();
                image.gameObject.SetActive(false);
                _creatureStoneImages.Add(image);

                RewardCreatureStone rewardBox = _portraitSlotList[i].transform.GetChild(0).GetComponent<RewardCreatureStone>();
                _rewardBoxList.Add(rewardBox);
            }

            _exitButton = GetPart<UIButton>(Parts.ExitButton);
            EventDelegate.Add(_exitButton.onClick, GoToMain);
            // All three buttons start disabled. CheckDirectionComplete enables them after the
            // animations, or the else branch below enables exit when no request is made.
            _exitButton.isEnabled = false;
            _retryButton = GetPart<UIButton>(Parts.RetryButton);
            EventDelegate.Add(_retryButton.onClick, RetryDungeon);
            _retryButton.isEnabled = false;
            _nextButton = GetPart<UIButton>(Parts.NextButton);
            EventDelegate.Add(_nextButton.onClick, NextDungeon);
            _nextButton.isEnabled = false;

            // The list index equals the formation's integer value, which is how the formation
            // loops later index it. The Portrait parts must therefore be added in this order.
            _rewardCreatureLevelUp.Add(GetPart<RewardCreatureLevelup>(Parts.Portrait1));
            _rewardCreatureLevelUp.Add(GetPart<RewardCreatureLevelup>(Parts.Portrait2));
            _rewardCreatureLevelUp.Add(GetPart<RewardCreatureLevelup>(Parts.Portrait3));
            _rewardCreatureLevelUp.Add(GetPart<RewardCreatureLevelup>(Parts.Portrait4));

            // Only these six region types report a clear to the server. Every other type keeps the
            // default None and shows the popup without results.
            if (GameHandler.data.regionType == RegionType.Normal ||
                GameHandler.data.regionType == RegionType.Ruins ||
                GameHandler.data.regionType == RegionType.Advent ||
                GameHandler.data.regionType == RegionType.Hard ||
                GameHandler.data.regionType == RegionType.Hell ||
                GameHandler.data.regionType == RegionType.Tutorial)
            {
                _clearState = eClearState.RequestClear;
            }
            TutorialNo tutorNo = TableDungeon.GetGameTutorialNo(GameHandler.data._currentDungeonNo);
            // The big-boss combat tutorial and test mode both override the state to None, so
            // neither sends a request.
            if (tutorNo == TutorialNo.CombatBigboss)
            {
                _clearState = eClearState.None;
            }
            if (GameHandler.rule.isTestMode)
            {
                _clearState = eClearState.None;
            }

            // Any other tutorial dungeon is marked complete here, before results are shown.
            if (tutorNo != TutorialNo.CombatBigboss &&
                tutorNo != TutorialNo.None)
            {
                StorageScenario.instance.CompleteTutorial(tutorNo);
            }

            if (_clearState == eClearState.RequestClear)
            {
                RequestClearDungeon();
                // Read after the request is sent but before its callback runs, so the old rank and
                // exp become the animation's starting point.
                _currentRank = StorageUser.instance.rank;
                _currentRankExp = _needRankExpCounter = StorageUser.instance.exp;
                
                _rankLabel.text = _currentRank.ToString();

                // A next-rank exp of 0 means no further rank exists. The gauge is shown full
                // rather than dividing by zero.
                if (TableUserRank.GetNextExp(_currentRank) == 0)
                    _rankGague.fillAmount = 1f;
                else
                    _rankGague.fillAmount = (float)_currentRankExp / TableUserRank.GetNextExp(_currentRank);
            }
            else
            {
                // With no request, ProcessGameResultDirection exits at once and never enables
                // buttons, so exit must be enabled here or the player cannot leave.
                _exitButton.isEnabled = true;
            }

            // 스테이지 성취도
            if (GameHandler.data.regionType != RegionType.Advent)
            {
                GameObject parent = GetPart<GameObject>(Parts.ResultStar);
                Dictionary<int, GameObject> star_List = UI.GetUIChildList<GameObject>(parent);
                // Star children are keyed 1 to 3, so entry i takes key i + 1. Advent regions skip
                // this step and leave the array unset.
                for (int i = 0; i < 3; i++)
                {
                    _star_GObject[i] = star_List[i + 1];
                }
            }
            
            // 토큰 갯수
            if (GameHandler.data.regionType == RegionType.Hard ||
                GameHandler.data.regionType == RegionType.Hell ||
                GameHandler.data.regionType == RegionType.Advent)
            {
                _acquireTokenCount = GetPart<UILabel>(Parts.AcquireToken);

            }
            if (GameHandler.data.regionType == RegionType.Advent || GameHandler.data.regionType == RegionType.Ruins)
            {
                // Advent and Ruins have no next dungeon button. The remaining two buttons are
                // centred side by side at a fixed world position.
                _nextButton.gameObject.SetActive(false);
                _exitButton.transform.position = new Vector3(-86, -400, 0);
                _retryButton.transform.position = new Vector3(86, -400, 0);
            }

            GameObject bonus_obj = GetPart<GameObject>(Parts.Bonus_List);
            _bonus_List_Grid = bonus_obj.GetComponent<UIGrid>();
            if (bonus_obj != null)
            {
                // Children keyed 0, 1 and 2 map to the hot-time, guild and VIP icons. Any other
                // key is ignored.
                Dictionary<int, GameObject> bonus_List = UI.GetUIChildList<GameObject>(bonus_obj);
                foreach (KeyValuePair<int, GameObject> kv in bonus_List)
                {
                    switch (kv.Key)
                    {
                        case 0: 
                            _hotTimeEventIcon = kv.Value; 
                            if (_hotTimeEventIcon != null)
                            {
                                _hotTimeEventIcon.SetActive(false);
                            }
                            break;
                        case 1: 
                            _GuildAbilityIconGObject = kv.Value;
                            _GuildAbilityIconGObject.SetActive(false);
                            break;
                        case 2: 
                            _vipIconGObject = kv.Value;
                            _vipIconGObject.SetActive(false);
                            if (_vipIconGObject != null)
                            {
                                // The VIP grade label is found by child name, so renaming that
                                // child in the prefab would break this lookup.
                                _vipGradeLabel = _vipIconGObject.transform.FindChild("00_Label_VipLevel").GetComponent<UILabel>();
                            }
                            break;
                    }
                }
            }

            _resultLabelTransform = GetPart<UnityEngine.Transform>(Parts.Label_Result);

            //해발 던전 코인 계측용
            if (GameHandler.data.regionType == RegionType.Hell)
            {
                _bonus_crystal_GObject = GetPart<GameObject>(Parts.BonusCrystal);

                if (_bonus_crystal_GObject != null)
                {
                    _bonus_crystal_GObject.SetActive(false);    // 초기값은 숨겨놓는다
                    _bonus_crystal_Label = _bonus_crystal_GObject.GetComponent<UILabel>();
                }
            }
        }

        /// <summary>
        /// Records the dungeon as last played and clears the saved in-progress data. It also
        /// commits pending story dialogs, then sends the clear request with one stat record for
        /// each team creature.
        /// </summary>
        private void RequestClearDungeon()
        {
            StorageUser.instance.lastDungeonNo = GameHandler.data._currentDungeonNo;
            GameHandler.data.DeleteSaveData();

            // Every queued story dialog is added first, and the scenario progress is saved once
            // after the loop rather than once for each dialog.
            if (GameHandler.data.storyDialogList.Count > 0)
            {
                for (int i = 0; i < GameHandler.data.storyDialogList.Count; ++i)
                {
                    StorageScenario.instance.AddScenarioProcess(GameHandler.data.storyDialogList[i]);
                }
                StorageScenario.instance.SaveScenarioProcess();
            }
            Request clearDungRequest = new Request();
            if (clearDungRequest.dungeon_info == null)
            {
                clearDungRequest.dungeon_info = new Request.Dungeon();
            }
            clearDungRequest.dungeon_info.dungeon_type = (int)TableRegion.GetType(GameHandler.data._currentRegionNo);
            clearDungRequest.dungeon_info.dungeon_id = GameHandler.data._currentDungeonNo;

            // A world number of -1 is sent as world 0.
            if (GameHandler.data._currentWorldNo == -1)
                clearDungRequest.dungeon_info.world_id = 0;
            else
                clearDungRequest.dungeon_info.world_id = GameHandler.data._currentWorldNo;
            clearDungRequest.dungeon_info.dead_creature_count = GameHandler.data.deadCreatureCount;

            if (clearDungRequest.read_data == null)
            {
                clearDungRequest.read_data = new System.Collections.Generic.List<Request.ReadData>();
            }

            for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
            {
                Request.ReadData tempReadData = new Request.ReadData();

                // For a friend creature, the stats come from the formation deck entry at its
                // formation slot. The id and levels come from prevCreatureGameData. A friend with
                // no deck entry is skipped and sends no record.
                if (GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creatureType == CreatureType.Friend)
                {
                    CreatureGameData currentCreatureGameData = GameHandler.data.blueTeamCreatures[i].GetCreatureGameData();

                    CreatureData creatureData = FormationDeck.current.GetCreatureData(currentCreatureGameData.formation);
                    if (creatureData == null)
                        continue;

                    tempReadData.creature_id = GameHandler.creature.prevCreatureGameData._creatureId;
                    tempReadData.attack = Util.GameContents.GetCreatureBaseAttack(creatureData);
                    tempReadData.defence = Util.GameContents.GetCreatureBaseDefense(creatureData);
                    tempReadData.hp = Util.GameContents.GetCreatureBaseHp(creatureData);
                    tempReadData.critical = Util.GameContents.GetCreatureCriticalChance(creatureData);
                    tempReadData.level = GameHandler.creature.prevCreatureGameData._level;
                    tempReadData.plus_level = GameHandler.creature.prevCreatureGameData._plusLevel;
                    tempReadData.transcendence_level = GameHandler.creature.prevCreatureGameData._transcendenceLevel;
                    clearDungRequest.read_data.Add(tempReadData);
                }
                else
                {
                    // The player's own creatures send the stats and levels stored in their own
                    // creature data.
                    CreatureData creature = GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creaturedata;
                    tempReadData.creature_id = creature.creatureId;
                    tempReadData.attack = Util.GameContents.GetCreatureBaseAttack(creature);
                    tempReadData.defence = Util.GameContents.GetCreatureBaseDefense(creature);
                    tempReadData.hp = Util.GameContents.GetCreatureBaseHp(creature);
                    tempReadData.critical = Util.GameContents.GetCreatureCriticalChance(creature);
                    tempReadData.level = creature.level;
                    tempReadData.plus_level = creature.upgradePlus;
                    tempReadData.transcendence_level = creature.transLevel;
                    clearDungRequest.read_data.Add(tempReadData);
                }
            }

            // ResponseClearDungeon runs when the reply arrives. Until then _clearState stays
            // RequestClear.
            SendGameServer(C2S_Command.CLEAR_DUNGEON, clearDungRequest, ResponseClearDungeon);
        }

        /// <summary>
        /// Handles the server reply. It stores the level-ups, rewards and gains, writes the token
        /// or crystal gain for the region, and sets SuccessClear, which releases the waiting result
        /// coroutine.
        /// </summary>
        private void ResponseClearDungeon(Response msg)
        {
            // The cheat warning popup opens, but processing continues, so the results are still
            // stored and shown.
            if (msg.error_code == (int)ZErrorRules.Z_CHEATED_USER)
            {
                GameHandler.dungeonUI.OpenHackWarningPopup();
            }

            _clearState = eClearState.SuccessClear;
            GameHandler.data.isPReceiveResult = true;

            _levelupCreature.AddRange(msg.levelup_creature_info);
            // Level-ups are matched against the creature data already placed in the slots. Slots
            // that InitializeCreatureData has not filled yet are passed over.
            PrepareCreatureLevelup();
            _responseRewardList.AddRange(msg.rewards);

            if (GameHandler.data.regionType == RegionType.Hard)
            {
                // The gain is the server's new total minus the locally stored total. For example,
                // a server token of 150 against a stored 120 shows 30.
                _acquireTokenCount.text = (msg.server_token - StorageUser.instance.token).ToString();
            }
            else if (GameHandler.data.regionType == RegionType.Hell)
            {
                _acquireTokenCount.text = (msg.server_crystal - StorageUser.instance.crystal).ToString();

                // The crystal bonus is shown only when it is positive and the Hell-only label was
                // found in OnInitialize.
                if (msg.dungeon_gain_crystal_bonus > 0 && _bonus_crystal_GObject != null && _bonus_crystal_Label != null)
                {
                    _bonus_crystal_Label.text = msg.dungeon_gain_crystal_bonus.ToString();
                    _bonus_crystal_GObject.SetActive(true);
                }
            }
            else if (GameHandler.data.regionType == RegionType.Advent)
            {
                _acquireTokenCount.text = (msg.server_advent_point - StorageUser.instance.adventPoint).ToString();
            }

            _acquireUserExp = msg.dungeon_gain_user_exp;
            _acquireGold = msg.dungeon_gain_gold;
            _acquireCreatureExp = msg.dungeon_gain_creature_exp;

            _acquireRankExpLabel.text = _acquireUserExp.ToString();
            _acquireGoldLabel.text = _acquireGold.ToString();

            // Exp moved per animation step. For example, 1000 exp × 0.02 s fixed step ÷ 2 s
            // animation time gives 10 per step. A result below 1 (a whole step of 0) becomes 1 so
            // the animation still advances.
            _loopCalcValue = (_acquireUserExp * (double)Time.fixedDeltaTime) / GameHandler.direction.uiValue._resultPointAnimationTime;
            if (_loopCalcValue < 1)
            {
                _loopCalcValue = 1;
            }
        }

        /// <summary>
        /// Sets up the static parts of the result screen and then starts the animated result
        /// sequence. The big-boss combat tutorial skips the popup and returns to the main view.
        /// </summary>
        public override void OpenPopup(bool isIndependent)
        {
            TutorialNo tutorNo = TableDungeon.GetGameTutorialNo(GameHandler.data._currentDungeonNo);
            if (tutorNo == TutorialNo.CombatBigboss)
            {
                GoToMain();
                return;
            }

            base.OpenPopup(isIndependent);

            if (StorageUser.instance.IsRepetitionBattle && GameHandler.dungeonUI.autoLoopSystemPopup != null)
                GameHandler.dungeonUI.autoLoopSystemPopup.SetLabelDesc("AutoLoopBackToLobby");

            #region 보상연출 보너스아이콘타입 설정
            // Each active event matching either region index 0 or the current region adds
            // goldBonus percent of the base gold. For example, goldBonus 20 on 500 gold adds 100,
            // and any match shows the hot-time icon.
            int defaultAcquireGold = GameHandler.data.acquireGold;

            int VipBonusCoin = (int)(defaultAcquireGold * TableVipBenefit.GetVipDungeonGoldBonus(StorageUser.instance.vipLevel));
            int bonusCoin = 0;
            float bonusCoinRate = 0.0f;
            for (int i = 0; i < StorageDungeon.instance.activeEventRegionList.Count; ++i)
            {
                if (StorageDungeon.instance.activeEventRegionList[i].regionIndex == 0)
                {
                    bonusCoinRate = StorageDungeon.instance.activeEventRegionList[i].goldBonus * 0.01f;
                    bonusCoin += (int)(defaultAcquireGold * bonusCoinRate);

                    _hotTimeEventIcon.SetActive(true);
                }

                if (StorageDungeon.instance.activeEventRegionList[i].regionIndex == GameHandler.data._currentRegionNo)
                {
                    bonusCoinRate = StorageDungeon.instance.activeEventRegionList[i].goldBonus * 0.01f;
                    bonusCoin += (int)(defaultAcquireGold * bonusCoinRate);

                    _hotTimeEventIcon.SetActive(true);
                }
            }

            // The guild bonus icon is shown only for a player in a guild and outside these region
            // types. Only an assist ability with a creature-exp or user-exp ratio counts.
            if (StorageUser.instance.guildId > 0 && StorageUser.instance.guildData != null &&
                GameHandler.data.regionType != RegionType.BattleField &&
                GameHandler.data.regionType != RegionType.ChallengeArena &&
                GameHandler.data.regionType != RegionType.ChallengeTower &&
                GameHandler.data.regionType != RegionType.Raid &&
                GameHandler.data.regionType != RegionType.Tutorial)
            {
                int iIndex = -1;
                int iMemberLevel = 0;

                SubAbilityType skillSecondaryType = SubAbilityType.None;
                foreach (KeyValuePair<int, int> kv in StorageUser.instance.guildData.guildAbilityList)
                {
                    iIndex = kv.Key;
                    iMemberLevel = kv.Value;

                    if(TableGuildAbility.GetAbilityType(iIndex) == GuildAbilityType.AssistAbility)
                    {
                        skillSecondaryType = SubAbilityType.None;
                        int assistAbilityIndex = TableGuildAbility.GetGuildAbilityIndex(iIndex);
                        if (assistAbilityIndex > 0)
                        {
                            skillSecondaryType = TableGuildAssistAbility.GetSkillSecondaryType(assistAbilityIndex);
                            if (skillSecondaryType == SubAbilityType.CreatureExpRatio || skillSecondaryType == SubAbilityType.UserExpRatio)
                            {
                                _GuildAbilityIconGObject.SetActive(true);
                                // The first qualifying ability is enough to show the icon, so the
                                // scan stops there.
                                break;
                            }
                        }
                    }
                }
            }

            // Any VIP level of 1 or more shows the VIP icon. Its label is built from "VIP " and
            // the level.
            if (1 <= StorageUser.instance.vipLevel)
			{
				_vipIconGObject.SetActive(true);
                _vipGradeLabel.text = Util.Text.StringFormat("VIP ", StorageUser.instance.vipLevel.ToString());
            }

            #endregion

            #region 보상연출 랭크 설정
            // Uses the rank snapshot from OnInitialize. A next-rank exp of 0 leaves the gauge
            // empty here.
            _rankLabel.text = _currentRank.ToString();
            long nextExp = TableUserRank.GetNextExp(_currentRank);
            if (nextExp == 0)
            {
                _rankGague.fillAmount = 0f;
            }
            else if (nextExp == 0f)
            {
                _rankGague.fillAmount = 1f;
            }
            else
            {
                _rankGague.fillAmount = _currentRankExp / (float)nextExp;
            }
            #endregion

            #region 보너스 아이콘 처리

            // Counts the icons that the steps above made visible. The count decides between the
            // two layouts below.
            if (_vipIconGObject.activeSelf)
            {
                ++_enableBonusCount;
            }
            if (_GuildAbilityIconGObject.activeSelf)
            {
                ++_enableBonusCount;
            }
            if (_hotTimeEventIcon.activeSelf)
            {
                ++_enableBonusCount;
            }

            // With no bonus icons, the result label moves up to y 350. Outside Advent, the popup
            // itself also moves to y 30, which closes the gap the empty bonus row would leave.
            if (_enableBonusCount == 0)
            {
                Vector3 localPos = _resultLabelTransform.localPosition;
                localPos.y = 350;
                _resultLabelTransform.localPosition = localPos;

                if (GameHandler.data.regionType != RegionType.Advent)
                {
                    localPos = transform.localPosition;
                    localPos.y = 30;
                    transform.localPosition = localPos;
                }
                
            }
            else
            {
                // With at least one icon, the grid is enabled so it lays out only the visible
                // icons.
                _bonus_List_Grid.enabled = true;
            }

            #endregion

            // Stars are shown only outside Advent, matching OnInitialize, which fills the star
            // array only in that case.
            if (GameHandler.data.regionType != RegionType.Advent)
            {
                StarArchivementDirection();
            }

            // Slots must be filled before the result coroutine runs. SetAcquireCreatureExp and the
            // level-up matching read this slot data.
            InitializeCreatureData();
            StartCoroutine(ProcessGameResultDirection());
        }

        /// <summary>
        /// Waits for the server response, reveals the drop rewards, then launches the three
        /// animations and the completion check in parallel.
        /// </summary>
        private IEnumerator ProcessGameResultDirection()
        {
            // With no request, nothing is animated and the buttons stay as OnInitialize left them.
            if (_clearState == eClearState.None)
                yield break;
          
            float waitTime = 0.5f;
            float waitErrorTimer = 0.0f;
            float waitMaxErrorTimer = 20f;

            bool isNeedToRestart = false;

                // Polls every 0.5 seconds. The timer is checked before each wait, so after 40
                // waits (20 seconds) without a success, the reconnect path is taken.
                while (_clearState != eClearState.SuccessClear)
                {
                    if (_clearState == eClearState.ReadDataClear)
                        yield break;

                    if (waitErrorTimer >= waitMaxErrorTimer)
                    {
                        isNeedToRestart = true;
                        break;
                    }

                    yield return new WaitForSeconds(waitTime);
                    waitErrorTimer += waitTime;
                }

            if (isNeedToRestart)
            {
                // A reconnect notice is shown for 2 seconds. Then the PG market platform logs out,
                // and any other platform restarts the game.
                InstancePopup.OpenAndSetPopup("Cont_Reconnect_01", true, 2f);
                yield return new WaitForSeconds(2f);

                if (CreaturesConfig.MarketPlatform == MarketPlatform.PG)
                {
                    YcAccount.YcLogout();
                }
                else
                {
                    NetSingleton<GameNetHandler_Clone>.instance.ReStartGame();
                }
                yield break;
            }

            yield return new WaitForSeconds(0.25f);
            int rairity = -1;
            int dropTableIndex = -1;
            
            // Shows up to _maxDropCreatureCount reward images. Each box receives an icon for
            // either a creature or a creature item, keyed by that reward's data id.
            for (int i=0; i<_responseRewardList.Count; ++i)
            {
                if (i >= _maxDropCreatureCount)
                {
                    break;
                }

                _creatureStoneImages[i].gameObject.SetActive(true);

                if (_rewardBoxList[i] != null)
                {
                    if (_responseRewardList[i].type == (int)ItemType.Creature)
                    {
                        _rewardBoxList[i].RenewStoneIcon((ItemType)_responseRewardList[i].type, _responseRewardList[i].creature.creature_data_id);
                        rairity = TableCreature.GetRarity(_responseRewardList[i].creature.creature_data_id);
                        dropTableIndex = _responseRewardList[i].creature.creature_data_id;
                    }
                    else if (_responseRewardList[i].type == (int)ItemType.CreatureItem)
                    {
                        _rewardBoxList[i].RenewStoneIcon((ItemType)_responseRewardList[i].type, _responseRewardList[i].item.item_data_id);
                        rairity = TableCreatureItem.GetItemRarity(_responseRewardList[i].item.item_data_id);
                        dropTableIndex = _responseRewardList[i].item.item_data_id;
                    }
                }
            }

            // Creature exp must be handed to the slots before the level-up animation starts. The
            // three animations then run at the same time, and CheckDirectionComplete waits for
            // their flags.
            SetAcquireCreatureExp();
            StartCoroutine(ProcessRankUpDirection());
            StartCoroutine(ProcessRewardCreatureStoneDirection());
            StartCoroutine(ProcessLevelupDirection());

            StartCoroutine(CheckDirectionComplete());
        }


        /// <summary>
        /// Animates the rank gauge from the snapshot toward the gained exp using local copies, so
        /// the stored fields stay unchanged. It sets _isCompleteExpDirection when done.
        /// </summary>
        private IEnumerator ProcessRankUpDirection()
        {
            List<double> needExpList = new List<double>();
            long tempAcquireRankExp = _acquireUserExp;
            long tempCurrentRankExp = _currentRankExp;
            long tempNextRankExp = 0;
            int tempCurrentRank = _currentRank;

            // At a rank with no next exp, the gauge is shown full and the animation finishes at
            // once.
            if (TableUserRank.GetNextExp(_currentRank) == 0)
            {
                _rankGague.fillAmount = 1;
                _rankLabel.text = _currentRank.ToString();
                _nextRankExpLabel.text = TableUserRank.GetNextExp(_currentRank).ToString();
                _isCompleteExpDirection = true;
                yield break;
            }

            int loopValue = (int)_loopCalcValue;

            bool isLoop = true;
            long loopValueCurrentRankExp = 0;
            while (isLoop)
            {
                // Each step moves loopValue exp from the gained pool into the current rank. When
                // less than a full step remains, the remainder is moved and the pool empties.
                if (tempAcquireRankExp < loopValue)
                {
                    loopValue -= loopValue;
                    loopValueCurrentRankExp = tempAcquireRankExp;
                    tempAcquireRankExp = 0;
                }
                else
                {
                    tempAcquireRankExp -= loopValue;
                    loopValueCurrentRankExp = loopValue;
                }

                tempCurrentRankExp += loopValueCurrentRankExp;
                tempNextRankExp = TableUserRank.GetNextExp(tempCurrentRank);
                // Rises at most one rank per step, and any excess carries into the next step. For
                // example, 80 of 100 with step 30 and gain 50 becomes rank+1 at 10 exp, then 30
                // exp after the remaining 20.
                if (tempCurrentRankExp >= tempNextRankExp)
                {
                    tempCurrentRankExp -= tempNextRankExp;
                    tempCurrentRank++;
                    // Each rank gained during the animation is reported to DirectionFlags.
                    GSingleton<DirectionFlags>.instance.ChageRankDirectionInfo(tempCurrentRank);
                }

                float expRate = 0f;
                // Reaching a rank with no next exp fills the gauge and ends the loop, even if
                // gained exp remains.
                if (TableUserRank.GetNextExp(tempCurrentRank) == 0)
                {
                    expRate = 1f;
                    isLoop = false;
                }
                else
                {
                    expRate = tempCurrentRankExp / (float)TableUserRank.GetNextExp(tempCurrentRank);
                    // A ratio of 1 or more, possible while excess exp waits for the next step, is
                    // shown as an empty gauge.
                    if (expRate >= 1f)
                    {
                        expRate = 0.0f;
                    }
                }

                _rankGague.fillAmount = expRate;
                _rankLabel.text = tempCurrentRank.ToString();
                _nextRankExpLabel.text = TableUserRank.GetNextExp(tempCurrentRank).ToString();

                // One step is taken per smoothed frame time, so the speed follows the frame rate.
                yield return new WaitForSeconds(Time.smoothDeltaTime);

                if (tempAcquireRankExp <= 0)
                {
                    isLoop = false;
                }
            }
            _isCompleteExpDirection = true;
        }

        /// <summary>
        /// Sets the rank gauge and labels to an end state in one pass, without animation. The end
        /// state is computed from the gained exp and the snapshot.
        /// </summary>
        private void CompleteRankUpDirection()
        {
            int currentRank = _currentRank;
            long acquireRankExp = _acquireUserExp;
            long currentRankExp = _currentRankExp;
            long nextExp = 0;

            bool isLoop = true;
            // Each pass subtracts the exp still needed for the next rank from the gained exp. A
            // remainder of zero or more counts a rank and resets the current exp to 0, and a
            // negative remainder stops the loop.
            while (isLoop)
            {
                nextExp = TableUserRank.GetNextExp(_currentRank);
                acquireRankExp -= nextExp - currentRankExp;
                if (acquireRankExp > 0)
                {
                    currentRank++;
                    currentRankExp = 0;
                }
                else if (acquireRankExp == 0f)
                {
                    currentRank++;
                    currentRankExp = 0;
                    isLoop = false;
                }
                else
                {
                    isLoop = false;
                }
            }

            // A ratio of 1 or more is shown as an empty gauge, the same rule the animated version
            // uses.
            float completeExpRate = currentRankExp / (float)TableUserRank.GetNextExp(currentRank);
            if (completeExpRate >= 1f)
            {
                completeExpRate = 0.0f;
            }
            _rankGague.fillAmount = completeExpRate;
            _rankLabel.text = currentRank.ToString();
            _nextRankExpLabel.text = TableUserRank.GetNextExp(currentRank).ToString();
        }

        /// <summary>
        /// Starts each reward box's animation 0.15 seconds apart, then waits every frame until the
        /// boxes report completion. It sets _isCompleteRewardStone when done.
        /// </summary>
        private IEnumerator ProcessRewardCreatureStoneDirection()
        {
            RewardCreatureStone rewardBox = null;
            int i = 0;
            for (i = 0; i < _responseRewardList.Count; ++i)
            {
                // Once the reward count exceeds the slot cap, the flag is set and the coroutine
                // ends without waiting for the started animations.
                if (i >= _maxDropCreatureCount)		// 한번에 나올수 있는 최대 개체수만큼 처리
                {
                    _isCompleteRewardStone = true;
                    yield break;
                }
                rewardBox = _creatureStoneImages[i].GetComponent<RewardCreatureStone>();
                StartCoroutine(rewardBox.RunAcquireCreatureDirection());
                yield return new WaitForSeconds(0.15f);
            }

            int completeCount = 0;
            while (true)
            {
                completeCount = 0;
                // The completion check counts boxes up to the acquired drop data count and loops
                // until every box in that range has finished.
                for (i=0; i<GameHandler.data.acquireDropDataList.Count; ++i)
                {
                    rewardBox = _creatureStoneImages[i].GetComponent<RewardCreatureStone>();
                    if (rewardBox.isCompleteDirection)
                    {
                        ++completeCount;
                    }
                }

                if (completeCount == GameHandler.data.acquireDropDataList.Count)
                    break;

                yield return null;
            }

            _isCompleteRewardStone = true;
        }

        /// <summary>
        /// Fills one level-up slot for each of the four formations from the battle team, and hides
        /// any slot with no matching creature.
        /// </summary>
        private void InitializeCreatureData()
        {
            // Sorting by formation orders the team, and the inner loop takes the first creature
            // found at each formation.
            GameHandler.data.blueTeamCreatures.Sort(
                (CreatureActivatior creature01, CreatureActivatior creature02) =>
            {
                return creature01.GetCreatureGameData().formation.CompareTo(creature02.GetCreatureGameData().formation);
            }
            );

            bool isDisableUI = true;
            for (Formation formation = Formation.Leader; (int)formation < 4; formation = (Formation)(int)formation + 1)
            {
                isDisableUI = true;
                for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; ++i)
                {
                    if (formation == GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().formation)
                    {
                        // A friend fills its slot only if the formation deck still has data for
                        // that position. Otherwise the slot is hidden.
                        if (GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creatureType == CreatureType.Friend)
                        {
                            CreatureData creaturedata = FormationDeck.current.GetCreatureData(formation);
                            if (creaturedata != null)
                            {
                                isDisableUI = false;
                                _rewardCreatureLevelUp[(int)formation].InitializeCreatureData(null, GameHandler.data.blueTeamCreatures[i]);
                            }
                        }
                        else
                        {
                            isDisableUI = false;
                            _rewardCreatureLevelUp[(int)formation].InitializeCreatureData(null, GameHandler.data.blueTeamCreatures[i]);
                        }
                        break;
                    }
                }

                if (isDisableUI)
                {
                    _rewardCreatureLevelUp[(int)formation].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Gives each filled formation slot the gained creature exp and the shared step size. It
        /// uses the same matching and hiding rules as InitializeCreatureData.
        /// </summary>
        private void SetAcquireCreatureExp()
        {
            bool isDisableUI = true;
            for (Formation formation = Formation.Leader; (int)formation < 4; formation = (Formation)(int)formation + 1)
            {
                isDisableUI = true;
                for (int i = 0; i < GameHandler.data.blueTeamCreatures.Count; ++i)
                {
                    if (formation == GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().formation)
                    {
                        if (GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creatureType == CreatureType.Friend)
                        {
                            CreatureData creaturedata = FormationDeck.current.GetCreatureData(formation);
                            if (creaturedata != null)
                            {
                                isDisableUI = false;
                                _rewardCreatureLevelUp[(int)formation].SetAcquireCreatureExp(ref _loopCalcValue, _acquireCreatureExp);
                            }
                        }
                        else
                        {
                            isDisableUI = false;

                            _rewardCreatureLevelUp[(int)formation].SetAcquireCreatureExp(ref _loopCalcValue, _acquireCreatureExp);
                        }
                        break;
                    }
                }

                if (isDisableUI)
                {
                    _rewardCreatureLevelUp[(int)formation].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hands each slot the server level-up entry whose creature id matches the creature in that
        /// slot. It does nothing when no request was made.
        /// </summary>
        private void PrepareCreatureLevelup()
        {
            if (_clearState == eClearState.None)
            {
                return;
            }

            for (Formation formation = Formation.Leader; (int)formation < 4; formation = (Formation)(int)formation + 1)
            {
                for (int i = 0; i < _levelupCreature.Count; ++i)
                {
                    // An empty slot has no creature data, so the scan for that formation stops.
                    if (_rewardCreatureLevelUp[(int)formation].creatureData == null)
                        break;
                        
                    if (_rewardCreatureLevelUp[(int)formation].creatureData.creatureId == _levelupCreature[i].creature_id)
                    {
                        _rewardCreatureLevelUp[(int)formation].PrepareLevelUp(_levelupCreature[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the level-up animation for each slot that has a matching level-up entry, then
        /// polls every frame until that many slots report completion. It sets
        /// _isCompleteCreatureLevelup when done.
        /// </summary>
        private IEnumerator ProcessLevelupDirection()
        {
            if (_clearState == eClearState.None)
                yield break;

            int levelUpCreatureCount = 0;
            for (Formation formation = Formation.Leader; (int)formation < 4; formation = (Formation)(int)formation + 1)
            {
                for (int i = 0; i < _levelupCreature.Count; ++i)
                {
                    if (_rewardCreatureLevelUp[(int)formation].creatureData == null)
                        break;
                        
                    if (_rewardCreatureLevelUp[(int)formation].creatureData.creatureId == _levelupCreature[i].creature_id)
                    {
                        StartCoroutine(_rewardCreatureLevelUp[(int)formation].RunLevelUpDirection());
                        ++levelUpCreatureCount;
                    }
                }
            }
            
            int completeCount = 0;
            while (true)
            {
                completeCount = 0;
                for (Formation formation = Formation.Leader; (int)formation < 4; formation = (Formation)(int)formation + 1)
                {
                    for (int i = 0; i < _levelupCreature.Count; ++i)
                    {
                        if (_rewardCreatureLevelUp[(int)formation].creatureData == null)
                            break;
                            
                        if (_rewardCreatureLevelUp[(int)formation].creatureData.creatureId == _levelupCreature[i].creature_id &&
                            _rewardCreatureLevelUp[(int)formation].isCompleteLevelup == true)
                        {
                            ++completeCount;
                        }
                    }
                }

                // With no matching level-ups, both counts are 0, so the loop ends on the first
                // pass and the flag is set at once.
                if (completeCount == levelUpCreatureCount)
                    break;
                yield return null;
            }
            _isCompleteCreatureLevelup = true;
        }

        /// <summary>
        /// Activates the first starAcivementCount stars. The array holds three, so the count must
        /// be 3 or less.
        /// </summary>
        private void StarArchivementDirection()
        {
            for (int i = 0; i < GameHandler.data.starAcivementCount; i++)
            {
                _star_GObject[i].SetActive(true);
            }
        }

        /// <summary>
        /// Runs after the three animations. It enables the buttons allowed by the dungeon type,
        /// tutorial progress and repetition mode, and restarts the dungeon automatically in
        /// repetition mode.
        /// </summary>
        private IEnumerator CheckDirectionComplete()
        {
            while (_isCompleteExpDirection == false || _isCompleteCreatureLevelup == false || _isCompleteRewardStone == false)
            {
                yield return null;
            }

            // In repetition battle no button is enabled, because the retry below happens
            // automatically.
            if (StorageUser.instance.IsRepetitionBattle == false)
                _exitButton.isEnabled = true;

            // 스토리 중 튜토리얼이 옴에 따른 다음 리트라이 버튼 활성화 처리
            if (StorageDungeon.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
            {
                Vector3 arrowPos = _exitButton.transform.position;
                GameHandler.tutorial.ShowTutorialArrow(arrowPos, 0, false);

                _nextButton.isEnabled = false;
                _retryButton.isEnabled = false;
            }
            else
            {
                // Next is enabled only when the current dungeon links to another and that dungeon
                // links onward as well. It also requires that the player is not in repetition
                // mode.
                int nextDungeonIndex = TableDungeon.GetLinkedDungeonNo(StorageDungeon.instance.currentDungeonNo);
                if (nextDungeonIndex != -1 && 
                    TableDungeon.GetLinkedDungeonNo(nextDungeonIndex) != -1 &&
                    StorageUser.instance.IsRepetitionBattle == false)
                {
                    _nextButton.isEnabled = true;
                }
                if (StorageUser.instance.IsRepetitionBattle == false)
                    _retryButton.isEnabled = true;
            }
            
            // 원수 튜토리얼
            if (StorageScenario.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss) == false)
            {
                _nextButton.isEnabled = false;
                _retryButton.isEnabled = false;
            }

            
            if (StorageUser.instance.IsRepetitionBattle)
            {
                // After a 1-second pause, the repetition counter goes up by one and the dungeon
                // restarts without player input.
                yield return new WaitForSeconds(1f);

                ++StorageUser.instance.repetitionCount;
                RetryDungeon();
            }
        }

        /// <summary>
        /// Returns to the contents scene with the main view as the result state. The click handlers
        /// are then cleared, so later clicks do nothing.
        /// </summary>
        public void GoToMain()
        {
            // 리플레이 던전 종료시 튜토리얼 화살표 삭제
            if (StorageDungeon.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
            {
                GameHandler.tutorial.HideTutorialArrow();
            }

            // The contents scene reads dungeonResultState to choose where to go.
            StorageDungeon.instance.dungeonResultState = DungeonResultState.MainView;
            GameHandler.dungeonUI.GotoContentsScene();
            _exitButton.onClick.Clear();
        }

        /// <summary>
        /// Returns to the contents scene asking to play the same dungeon again.
        /// CheckDirectionComplete also calls it in repetition mode.
        /// </summary>
        void RetryDungeon()
        {
            // A game resumed from a save file returns to the supporter selection view first.
            if(GameHandler.data.isContinuGameBySaveFile == true)
                StorageDungeon.instance.lastViewNo = ViewNo.SupporterSelectListViewer;

            StorageDungeon.instance.dungeonResultState = DungeonResultState.AgainDungeon;
            GameHandler.dungeonUI.GotoContentsScene();
            _retryButton.onClick.Clear();
        }

        /// <summary>
        /// Returns to the contents scene asking for the next dungeon. Like retry, it routes a
        /// save-file game through supporter selection.
        /// </summary>
        public void NextDungeon()
        {
            if (GameHandler.data.isContinuGameBySaveFile == true)
                StorageDungeon.instance.lastViewNo = ViewNo.SupporterSelectListViewer;

            StorageDungeon.instance.dungeonResultState = DungeonResultState.NextDungeon;
            GameHandler.dungeonUI.GotoContentsScene();
            _nextButton.onClick.Clear();
        }
    }
}
