/*
 * Runs the guild raid screen. It loads raids from the server into _raidList, where the first entry
 * is the current raid, and drives five child UI groups plus the history, ranking, reward and
 * battle-start buttons. OnInitialize attaches the groups in Parts order, and later index lookups
 * depend on that order. OpenUIGroup and RefreshUIGroup update the shared header widgets from the
 * raid state and then forward to each group. Starting a battle checks the deck, inventory and BP,
 * sends TRY_RAID with the formation's stats, and on success stores the raid setup and fades into
 * the dungeon scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using creatures;

using NorreNor;
using ErrorCode = creatures.ErrorCode;

namespace Creatures
{
    public class RaidView : ContentsViewBase
    {
        /// <summary>
        /// Values 0 to 4 serve both as GetPart indices and as positions in _raidViewGroupList,
        /// because OnInitialize adds the groups in this order; the button values are GetPart
        /// indices only.
        /// </summary>
        private enum Parts
        {
            Wealth_Parent = 0,
            Donation_Parent,
            RaidInfo_Parent,
            BattleState_Parent,
            Prefebs_Parent,

            Button_RaidHistory,
            Button_GuildRanking,
            Button_RaidReward,

            Button_BattleStart,
        }

        private UIButton _btnRaidHistory;
        private UIButton _btnRanking;
        private UIButton _btnReward;
        private UIButton _btnBattleStart;

        private UILabel _labelTryingUserCount;
        private UILabel _labelBpCount;

        public List<RaidData> raidList
        {
            get { return _raidList; }
        }

        public RaidData curRaidData
        {
            get
            {
                // The current raid is always the first entry; an empty list means there is no
                // raid.
                if (_raidList.Count == 0)
                    return null;
                return _raidList[0];
            }
        }
        public UIButton btnRanking
        {
            get { return _btnRanking; }
        }
        public UIButton btnReward
        {
            get { return _btnReward; }
        }

        public RaidInfoUIGroup raidInfoUIGroup
        {
            get
            {
                // Null until the group at index 2 exists, that is, until OnInitialize has added at
                // least three groups.
                if (_raidViewGroupList.Count <= 2)
                    return null;
                return ((RaidInfoUIGroup)_raidViewGroupList[(int)Parts.RaidInfo_Parent]);
            }
        }

		/// <summary>
		/// Runs every physics step: a future end time is pushed to the battle-state group as a
		/// countdown, a past one shows zero instead of a negative time.
		/// </summary>
		public void FixedUpdate()
		{
            if (curRaidData != null)
            {
                var diffTime = curRaidData.endTime - DateTime.Now;
                if (diffTime.TotalSeconds >= 0)
                {
                    UIBaseObject baseObj = _raidViewGroupList[(int)Parts.BattleState_Parent];
                    if (baseObj == null)
                        return;

                    var battleGroup = (RaidBattleStateUIGroup)_raidViewGroupList[(int)Parts.BattleState_Parent];
                    battleGroup.UpdateCloseTime(diffTime);
                }
                else
                {
                    var battleGroup = (RaidBattleStateUIGroup)_raidViewGroupList[(int)Parts.BattleState_Parent];
                    battleGroup.SetCloseTimeToZero();
               }
            }
        }

        public override void OnInitialize()
        {
            // Each group is added in Parts order so that (int)Parts.X also indexes
            // _raidViewGroupList.
            RaidWealthInfoUIGroup rWealthUIGroup = this.GetPart<GameObject>((int)Parts.Wealth_Parent).AddComponent<RaidWealthInfoUIGroup>();
            _raidViewGroupList.Add(rWealthUIGroup);

            RaidDonationUIGroup rDonationUIGroup = this.GetPart<GameObject>((int)Parts.Donation_Parent).AddComponent<RaidDonationUIGroup>();
            _raidViewGroupList.Add(rDonationUIGroup);

            RaidInfoUIGroup rRaidInfoUIGroup = this.GetPart<GameObject>((int)Parts.RaidInfo_Parent).AddComponent<RaidInfoUIGroup>();
            _raidViewGroupList.Add(rRaidInfoUIGroup);

            RaidBattleStateUIGroup rBattleStateUIGroup = this.GetPart<GameObject>((int)Parts.BattleState_Parent).AddComponent<RaidBattleStateUIGroup>();
            _raidViewGroupList.Add(rBattleStateUIGroup);

            RaidUIPrefebsUIGroup rPrefebsUIGroup = this.GetPart<GameObject>((int)Parts.Prefebs_Parent).AddComponent<RaidUIPrefebsUIGroup>();
            _raidViewGroupList.Add(rPrefebsUIGroup);

            _btnRaidHistory = this.GetPart<UIButton>((int)Parts.Button_RaidHistory);
            EventDelegate.Add(_btnRaidHistory.onClick, OnClick_OpenRaidHistoryPopup);
            // The trying-user and BP labels are taken from child index 1 under their buttons.
            _labelTryingUserCount = UI.GetUIChildList<UILabel>(_btnRaidHistory.gameObject)[1];

            _btnRanking = this.GetPart<UIButton>((int)Parts.Button_GuildRanking);
            EventDelegate.Add(_btnRanking.onClick, OnClick_OpenRankingPopup);

            _btnReward = this.GetPart<UIButton>((int)Parts.Button_RaidReward);
            EventDelegate.Add(_btnReward.onClick, OnClick_OpenRaidRewardPopup);

            _btnBattleStart = this.GetPart<UIButton>((int)Parts.Button_BattleStart);
            EventDelegate.Add(_btnBattleStart.onClick, OnClick_BattleStart);
            _labelBpCount = UI.GetUIChildList<UILabel>(_btnBattleStart.gameObject)[1];
        }

        public override void OpenView()
        {
            base.OpenView();

            // The third tab's delegate is null because that tab, Tab_Raid, is this view.
            _contentsFrame.OpenTabFrame(2, "Tab_Guild", "Tab_GuildAbility", "Tab_Raid", "Tab_MEMBER", "Tab_Request");
            _contentsFrame.SetTabdelegate(
                GetView(ViewNo.GuildMain).OpenView
                , GetView(ViewNo.GuildAbilityView).OpenView
                , null
                , GetView(ViewNo.GuildMemberListViewer).OpenView
                , GetView(ViewNo.GuildRequestUpgradeView).OpenView
                );

            OpenUIGroup();

			// New-tab icons stay visible only while the current raid is in battle.
			if(curRaidData == null)
				_contentsFrame.AllHideNewIcon ();
			else if(curRaidData.state != Response.RaidInfo.RaidState.Battle)
				_contentsFrame.AllHideNewIcon ();
		}


        public void OpenUIGroup()
        {
            // With no raid: BP cost shown as 0, battle button disabled, zero trying users.
            if (curRaidData == null)
            {
                if (_labelBpCount != null)
                    _labelBpCount.text = "0";

                Util.NGUI.SetButtonState(_btnBattleStart, false);

                if (_labelTryingUserCount != null)
                    _labelTryingUserCount.text = string.Format(Localization.Get("RecommendCount"), 0);
            }
            else
            {
                if (_labelBpCount != null)
                    _labelBpCount.text = TableRaidList.GetRequireBp(curRaidData.raidTableID).ToString();
                // Only Battle enables the start button and shows the real trying-user count; a
                // state outside these four leaves both as they were.
                switch (curRaidData.state)
                {
                    case Response.RaidInfo.RaidState.Summoning:
                    case Response.RaidInfo.RaidState.NotOpened:
                    case Response.RaidInfo.RaidState.CalculatingReward:
                        Util.NGUI.SetButtonState(_btnBattleStart, false);

                        if (_labelTryingUserCount != null)
                            _labelTryingUserCount.text = string.Format(Localization.Get("RecommendCount"), 0);
                        break;

                    case Response.RaidInfo.RaidState.Battle:
                        Util.NGUI.SetButtonState(_btnBattleStart, true);

                        if (_labelTryingUserCount != null)
                            _labelTryingUserCount.text = string.Format(Localization.Get("RecommendCount"), curRaidData._tryingUserCount);
                        break;
                }
            }

            // Forwarded to every group in Parts order after the header is set.
            for (int i = 0; i < _raidViewGroupList.Count; i++)
                _raidViewGroupList[i].OpenUI();
        }

        /// <summary>
        /// Same header logic as OpenUIGroup; the only difference is calling RefreshUI on the groups
        /// instead of OpenUI.
        /// </summary>
        public void RefreshUIGroup()
        {
            if (curRaidData == null)
            {
                if (_labelBpCount != null)
                    _labelBpCount.text = "0";
                
                Util.NGUI.SetButtonState(_btnBattleStart, false);

                if (_labelTryingUserCount != null)
                    _labelTryingUserCount.text = string.Format(Localization.Get("RecommendCount"), 0);
            }
            else
            {
                if (_labelBpCount != null)
                    _labelBpCount.text = TableRaidList.GetRequireBp(curRaidData.raidTableID).ToString();
                switch (curRaidData.state)
                {
                    case Response.RaidInfo.RaidState.Summoning:
                    case Response.RaidInfo.RaidState.NotOpened:
                    case Response.RaidInfo.RaidState.CalculatingReward:
                        Util.NGUI.SetButtonState(_btnBattleStart, false);

                        if (_labelTryingUserCount != null)
                            _labelTryingUserCount.text = string.Format(Localization.Get("RecommendCount"), 0);
                        break;

                    case Response.RaidInfo.RaidState.Battle:
                        Util.NGUI.SetButtonState(_btnBattleStart, true);

                        if (_labelTryingUserCount != null)
                            _labelTryingUserCount.text = string.Format(Localization.Get("RecommendCount"), curRaidData._tryingUserCount);
                        break;
                }
            }

            for (int i = 0; i < _raidViewGroupList.Count; i++)
                _raidViewGroupList[i].RefreshUI();
        }

        public void RequestRaidData()
        {
            // The reply is handled by ResponseGetRaid, which rebuilds the raid list.
            Request slotSend = new Request();
            slotSend.serial = 1;
            SendGameServer(C2S_Command.GET_RAIDS, slotSend, ResponseGetRaid, false);
        }

        public void ResponseGetRaid(Response msg)
        {
            // Discards all earlier RaidData objects, so local edits made to them are replaced by
            // the server's values.
            _raidList.Clear ();
            for (int i = 0; i < msg.raid_list.Count; i++)
            {
                var raid = new RaidData(msg.raid_list[i]);
                _raidList.Add (raid);
            }

            MainUIView mainView = (MainUIView)GetView(ViewNo.MainUIView);
            if (curRaidData == null)
            {
                RefreshUIGroup();
                GSingleton<StorageUser>.instance.isRaidOpen = false;
                mainView.RefreshRaidOpenButton(false);
            }
            else
            {
                RefreshUIGroup();
                // The raid counts as open only when the first raid is in battle; the storage flag
                // and the main view's raid button both follow that.
                if( curRaidData.state == Response.RaidInfo.RaidState.Battle )
                {
                    GSingleton<StorageUser>.instance.isRaidOpen = true;
                    mainView.RefreshRaidOpenButton(true);
                }
                else
                {
                    GSingleton<StorageUser>.instance.isRaidOpen = false;
                    mainView.RefreshRaidOpenButton(false);
                }
            }
        }

        private void OpenShopApBpCategory()
        {
            var shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.ApBp);
        }

        #region Button Listener
        private void OnClick_OpenRaidHistoryPopup()
        {
            // Shows a caution when there is no raid or its historySize is 0 or less.
            if (curRaidData == null || (curRaidData != null && curRaidData.historySize <= 0))
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "kNotExistRaid", false);
                return;
            }

            var popup = (GuildRaidHistoryPopup)PopupBase.GetPopup(PopupUINo.GuildRaidHistoryPopup);

            // In these states the assault group's animated portrait is paused while the popup is
            // open and resumed when it closes.
            if (curRaidData.state == Response.RaidInfo.RaidState.Battle || curRaidData.state == Response.RaidInfo.RaidState.CalculatingReward)
            {
                var raidInfoGroup = (RaidInfoUIGroup)_raidViewGroupList[(int)Parts.RaidInfo_Parent];
                raidInfoGroup.raidInfoAssaultUIGroup.DisableAnimationPortrait();
                popup.SetCloseAfterFunc(raidInfoGroup.raidInfoAssaultUIGroup.EnableAnimationPortrait);
            }

            popup.OpenPopup(false);
            popup.SetPopup(curRaidData.id, curRaidData, 0);
        }

        private void OnClick_OpenRankingPopup()
        {
            var popup = (GuildRaidRankingPopup)PopupBase.GetPopup(PopupUINo.GuildRaidRankingPoup);
            popup.OpenGuildRaidRankingPopup();
            // Unlike the history and reward buttons, this pause does not depend on the raid state
            // or on curRaidData.
            var raidInfoGroup = (RaidInfoUIGroup)_raidViewGroupList[(int)Parts.RaidInfo_Parent];
            raidInfoGroup.raidInfoAssaultUIGroup.DisableAnimationPortrait();
            popup.SetCloseAfterFunc(raidInfoGroup.raidInfoAssaultUIGroup.EnableAnimationPortrait);
        }

        private void OnClick_OpenRaidRewardPopup()
        {

            var popup = (GuildRaidRewardPopup)PopupBase.GetPopup(PopupUINo.GuildRaidRewardPopup);
            if (popup == null)
                return;

            if (curRaidData != null)
            {
                if (curRaidData.state == Response.RaidInfo.RaidState.Battle || curRaidData.state == Response.RaidInfo.RaidState.CalculatingReward)
                {
                    var raidInfoGroup = (RaidInfoUIGroup)_raidViewGroupList[(int)Parts.RaidInfo_Parent];
                    raidInfoGroup.raidInfoAssaultUIGroup.DisableAnimationPortrait();
                    popup.SetCloseAfterFunc(raidInfoGroup.raidInfoAssaultUIGroup.EnableAnimationPortrait);
                }
            }

            popup.OpenPopup (false);
        }

        /// <summary>
        /// Blocks repeated taps: set on entry, cleared on every early exit and on a TRY_RAID error,
        /// and left set after a successful reply while the scene changes.
        /// </summary>
        bool _isStartBattle = false;
        private void OnClick_BattleStart()
        {
            if (_isStartBattle)
                return;
            _isStartBattle = true;

            // Checks run in order: deck cost, duplicate creatures, inventory overflow, missing
            // raid, then BP; the first failure shows its popup and stops.
            if (FormationDeck.current.IsCostOverCheck())
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CostOver", false);
                _isStartBattle = false;
                return;
            }

            if (FormationDeck.current.IsDuplicationCheckForGameStart())
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_DuplicationCreature", false);
                _isStartBattle = false;
                return;
            }

            if (GSingleton<StorageUser>.instance.IsInvenOver())
            {
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven", true);
                GlobalSystemPopup.SetConfirmationFunc(EnterCreatureInven);
                _isStartBattle = false;
                return;
            }

            if (curRaidData == null)
            {
                _isStartBattle = false;
                return;
            }

            // For example, a required BP of 3 with 2 held opens the prompt that leads to the shop.
            if (TableRaidList.GetRequireBp(curRaidData.raidTableID) > GSingleton<StorageUser>.instance.battlePoint)
            {
                // BP 가 부족하면 상점이동
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughBp", true);
                GlobalSystemPopup.SetConfirmationFunc(OpenShopApBpCategory);
                _isStartBattle = false;
                return;
            }

            Request request = new Request();
            request.raid_id = curRaidData.id;
            if (request.read_data == null)
            {
                request.read_data = new List<Request.ReadData>();
            }

            // 진형덱 정보보내기
            FormationDeck fd = FormationDeck.current;
            CreatureData creature = null;
            // One entry per filled formation slot, starting at Leader while the slot's int value
            // is below 4; empty slots are skipped.
            for (Formation i = Formation.Leader; (int)i < 4; i++)
            {
                creature = fd.GetCreatureData(i);
                if (creature == null) continue;

                Request.ReadData rd = new Request.ReadData();
                rd.creature_id = creature.creatureId;
                rd.attack = Util.GameContents.GetCreatureBaseAttack(creature);
                rd.defence = Util.GameContents.GetCreatureBaseDefense(creature);
                rd.hp = Util.GameContents.GetCreatureBaseHp(creature);
                rd.critical = Util.GameContents.GetCreatureCriticalChance(creature);
                rd.level = creature.level;
                rd.plus_level = creature.upgradePlus;
                rd.transcendence_level = creature.transLevel;
                request.read_data.Add(rd);
            }

            // Sent with EncryptionMode.kNone; the reply goes to ResponseTryRaid.
            NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.TRY_RAID, request, ResponseTryRaid, true, EncryptionMode.kNone);
        }

        private void ResponseTryRaid(Response msg)
        {
            // Any error releases the battle-start guard; errors other than Hacked show the error
            // code's name and refetch raid data when the popup closes.
            if (msg.error_code != (int)ErrorCode.kOk)
            {
                if ((ErrorCode)msg.error_code == ErrorCode.Hacked)
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("Title_DetectHackWarning", "Cont_TryRaidHack", false);
                }
                else
                {
                    GlobalSystemPopup.OpenPopup();
                    GlobalSystemPopup.SetPopup("!", ((ErrorCode)msg.error_code).ToString(), false);
                    GlobalSystemPopup.SetCloseAfterFunc(RequestRaidData);
                }
                _isStartBattle = false;
                return;
            }

            // On success, store what the dungeon scene needs (raid ID, table ID, boss level,
            // remaining boss HP, attack ID, damage) plus the server's BP and guild exp.
            GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.GuildRaidView;
            GSingleton<StorageDungeon>.instance.SetRaidDataWithSetDungeonData(curRaidData.id, curRaidData.raidTableID, curRaidData.creatureLevel, msg.try_raid_info.remain_boss_hp);
            GSingleton<StorageDungeon>.instance.lastAttackTableNo = msg.try_raid_info.gem_attack_id;
            GSingleton<StorageDungeon>.instance.raidTotalDamage = msg.try_raid_info.damage;

            // 상점에서 이동시 받은 BP 를 갱신해줌.
            GSingleton<StorageUser>.instance.battlePoint = msg.server_bp;

            // 길드 경험치
            GSingleton<StorageUser>.instance.guildData.guildExp = msg.server_guild_exp;

            // Invoke finds the method by name, so this string must match StartRaidScene.
            Invoke("StartRaidScene", 0.5f);
        }

        private void StartRaidScene()
        {
            GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.StoryDungeon;
            StartCoroutine(GoToDungeonCoroutine());
        }

        IEnumerator<WaitForSeconds> GoToDungeonCoroutine()
        {
            Color colFrom = new Color(0, 0, 0, 0);
            Color colTo = new Color(0, 0, 0, 1);
            // Fades from transparent to opaque black over 0.1 s, then waits 0.2 s so the screen is
            // fully black before the scene changes.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.1f, 0.0f);
            Directors._isFadeOut = true;
                
            yield return new WaitForSeconds(0.2f);
                
            SceneChanger.ChangeScene(SceneList.Dungeon);
        }
        #endregion

        private List<RaidViewUIGroup> _raidViewGroupList = new List<RaidViewUIGroup>();
        private List<RaidData> _raidList = new List<RaidData>();

        /// <summary>
        /// Counts inventory creatures whose table index equals keyCreatureTableID: three matches
        /// return 3. Passing -1 uses the current raid's key creature, which needs curRaidData to be
        /// non-null.
        /// </summary>
        public int RefreshKeyCreatureInfo(int keyCreatureTableID = -1)
        {
            int haveKeyCreatureTotalCount = 0;
            if (keyCreatureTableID == -1)
                keyCreatureTableID = TableRaidList.GetKeyCreatureNo(curRaidData.raidTableID);
            var creatureEd = GSingleton<StorageUser>.instance.invenCreatures.GetEnumerator();
            while (creatureEd.MoveNext())
            {
                var creature = creatureEd.Value as CreatureData;
                if (creature.tableIndex != keyCreatureTableID)
                    continue;

                haveKeyCreatureTotalCount += 1;
                if (FormationDeck.IsInMyDecks(creature.creatureId))
                    continue;
            }

            return haveKeyCreatureTotalCount;
        }

        /// <summary>
        /// Returns the inventory ID of a key creature for the current raid that is in none of the
        /// user's decks; if several qualify, the last one the enumeration reaches wins. Returns -1
        /// with no raid or no such creature.
        /// </summary>
        public int GetKeyCreatureID()
        {
            if (curRaidData == null)
                return -1;

            int keyCreatureID = -1;
            int keyCreatureTableIndex = TableRaidList.GetKeyCreatureNo(curRaidData.raidTableID);

            var creatureEd = GSingleton<StorageUser>.instance.invenCreatures.GetEnumerator();
            while (creatureEd.MoveNext())
            {
                var creature = creatureEd.Value as CreatureData;
                if (creature.tableIndex != keyCreatureTableIndex)
                    continue;

                if (FormationDeck.IsInMyDecks(creature.creatureId))
                    continue;

                keyCreatureID = creature.creatureId;
            }

            return keyCreatureID;
        }
    }
}
