/*
 * Runs the level-up screen: feeders are picked in the inventory, the gold cost and exp forecast
 * refresh on every change, and confirmation sends an UPGRADE_CREATURE request. The gold cost is
 * the sum of per-feeder level-up costs, cut by a guild ability when the player belongs to a guild.
 * A no-data object is shown when the inventory holds no creature ids after opening for a target.
 * While the level-up tutorial is unfinished the confirmation popup is skipped, and the server
 * reply marks that tutorial complete.
 */
using UnityEngine;

using State = LocalData.State;

namespace Creatures
{
    public class UpgradeView : UpgradeViewBase
    {
        private enum ChildParts { ExpectExp = 11, NeedGold, CreatureCount, DoneButton, NoData = 99, }

        UILabel _needGold;
        UILabel _expectExp;
        UILabel _creatureCount;

        UIButton _confirmUpgrade;

        /// <summary>
        /// Hidden at start; OpenViewByCreatureData toggles it from the inventory's id count.
        /// </summary>
        GameObject _noDataGObject;

        /// <summary>
        /// Stays -1 until UpdateUpgradeInfo first runs; holds the cost after any guild discount,
        /// which the gold checks and RefreshNeedGoldColor read.
        /// </summary>
        int _needCost = -1;

        public UpgradeView()
        {

        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            _needGold = GetPart<UILabel>(ChildParts.NeedGold);
            _expectExp = GetPart<UILabel>(ChildParts.ExpectExp);
            _creatureCount = GetPart<UILabel>(ChildParts.CreatureCount);

            _confirmUpgrade = GetPart<UIButton>(ChildParts.DoneButton);
            EventDelegate.Add(_confirmUpgrade.onClick, OpenUpgradePopup);

            _noDataGObject = GetPart<GameObject>(ChildParts.NoData);
            _noDataGObject.SetActive(false);

            _maxFeedingCount = TableInitData.GetUpgradeCreatureMaxCount(1);
        }

        public override void OpenView()
        {
            base.OpenView();

            _isRequestView = false;
            _inventory.SetPortraitFunc(SelectFeeder);
        }

        public override void OpenViewByCreatureData(CreatureData data)
        {
            base.OpenViewByCreatureData(data);

            // The count is read after the base call has opened the view, set the target and set up
            // the inventory for it.
            if (0 == _inventory.invenIds.Count)
            {
                _noDataGObject.SetActive(true);
            }
            else
            {
                _noDataGObject.SetActive(false);
            }
        }

        public override void CloseView()
        {
            base.CloseView();
        }

        /// <summary>
        /// Sums the level-up gold cost of each listed creature id; an empty list gives 0.
        /// </summary>
        int TotalLevelUp(System.Collections.Generic.List<int> list)
        {
            int ret = 0;

            for (int idx = 0; idx < list.Count; ++idx)
            {
                CreatureData creature = StorageUser.instance.GetCreatureDataAsNo(list[idx]);

                ret += TableCreature.GetLevelUpCostGold(creature.tableIndex);
            }

            return ret;
        }

        protected override int UpdateUpgradeInfo()
        {
            int gainExp = base.UpdateUpgradeInfo();

            _needCost = TotalLevelUp(_inventory.selectedIds);

            // Guild discount: only the first key whose ability is a convenience ability with the
            // level-up cost reduce subtype applies, because the loop breaks on it. The ratio,
            // looked up from the ability index and the stored value for that key, is a percent:
            // cost 1000 with ratio 50 gives 1000 - floor(500) = 500.
            if( 0 < StorageUser.instance.guildId )
            {
                foreach(int key in StorageUser.instance.guildData.guildAbilityList.Keys)
                {
                    if( GuildAbilityType.ConvenienceAbility == TableGuildAbility.GetAbilityType( key )
                        && SubAbilityType.LevelupCostReduceRatio == TableGuildAssistAbility.GetSkillSecondaryType(TableGuildAbility.GetGuildAbilityIndex(key)) )
                    {
                        _needCost = _needCost - (Mathf.FloorToInt(_needCost * (Util.GameContents.GetGuildAssistAbilityRatio(TableGuildAbility.GetGuildAbilityIndex(key), StorageUser.instance.guildData.guildAbilityList[key]) * 0.01f)));
                        _needGold.text = UI.AddThousandComma(_needCost);
                        break;
                    }
                }
            }

            // Set again here so the label is written whether or not a discount applied.
            _needGold.text = UI.AddThousandComma(_needCost);

            if (_needCost > StorageUser.instance.gold)
            {
                _needGold.color = Color.red;
            }
            else
            {
                _needGold.color = Color.white;
            }
            // Shows the selected count against the cap, e.g. "3/5" with 3 feeders chosen and a cap
            // of 5.
            _creatureCount.text = string.Format("{0}/{1}", _inventory.selectedIds.Count, _maxFeedingCount);

            _expectExp.text = gainExp.ToString();

            return gainExp;
        }

        // perform upgrade
        public void OpenUpgradePopup()
        {
            // Guards run in order: empty selection, then gold, then the tutorial shortcut, then
            // the confirmation popup.
            if (0 >= _inventory.selectedIds.Count)
            {
                //   Level.Info     MessageId     Title_Caution   // 주의
                //   Level.Info     MessageId     Cont_NotSelectMaterial   // 강화에 사용하는 몬스터가 선택되지 않았습니다.
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotSelectMaterial", false); // 강화에 사용하는 몬스터가 선택되지 않았습니다
                return;
            }

            if (_needCost > StorageUser.instance.gold)
            {
                //   Level.Info     MessageId     Title_Caution   // 주의
                //   Level.Info     MessageId     Cont_NotEnoughGold   // 골드가 부족합니다.
                //   Level.Info     MessageId     BTN_Move   // 이동
                GlobalSystemPopup.OpenPopup();
                GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NotEnoughGold", true); // 골드가 부족합니다
                GlobalSystemPopup.SetConfirmationFunc(EnterChargeShop);
                return;
            }

			// Skipping the popup still goes through DecideUpgrade, so the lock check and request
			// match the confirmed path.
			if( ! StorageScenario.instance.IsCompletedTutorial( TutorialNo.CreatureLevelUp ) )
			{
				// 튜토리얼이 진행중인 상황이면 팝업창 생략
				DecideUpgrade();
				return;
			}

            PortraitPopup popup = (PortraitPopup)PopupBase.GetPopup(PopupUINo.PortraitLargePopup);
            popup.OpenPopup(true);
            popup.SetConfirmationFunc(DecideUpgrade);
            popup.SetPopupLabel("Title_LevelupFeedSelect", "Cont_LevelupFeedSelect1", string.Empty, true);
            popup.SetCostValue(_needCost, ItemType.Gold);

            int listIdx = 0;
            for (int i = 0; i < _inventory.selectedIds.Count; i++)
            {
                popup.SetPortraitFromMyCreature(_inventory.selectedIds[i], listIdx);
                ++listIdx;
            }
        }

        public void DecideUpgrade()
        {
            // A single locked feeder cancels the request and leaves the selection unchanged.
            for (int i = 0; i < _inventory.selectedIds.Count; ++i)
            {
                CreatureData creature = StorageUser.instance.GetCreatureDataAsNo(_inventory.selectedIds[i]);
                if (creature.isLock)
                {
                    //   Level.Info     MessageId     LockCreature_Plural   // 잠금으로 설정한 몬스터가 선택되었습니다.
                    InstancePopup.OpenAndSetPopup("LockCreature_Plural", true);
                    return;
                }
            }

            creatures.Request request = new creatures.Request();
            request.creature_id = _creatureData.creatureId;
            request.creature_list = new System.Collections.Generic.List<int>();
            for (int i = 0; i < _inventory.selectedIds.Count; i++)
                request.creature_list.Add(_inventory.selectedIds[i]);
            SendGameServer(creatures.C2S_Command.UPGRADE_CREATURE, request, ResponseUpgradeCreature, false);
        }

        void ResponseUpgradeCreature(creatures.Response msg)
        {
            // Marks the level-up tutorial complete whenever any tutorial is running as the reply
            // arrives.
            if(MonoSingleton<TutorialHandler>.instance.isRunTutorial)
                StorageScenario.instance.CompleteTutorial(TutorialNo.CreatureLevelUp);

            CreatureData data = StorageUser.instance.GetCreatureDataAsNo(msg.upgrade_creature.creature_id);
            UpgradeDirectionPopup popup = (UpgradeDirectionPopup)PopupBase.GetPopup(PopupUINo.UpgradeDirectionPopup);
            // Gained exp is recomputed from the selection, still intact here because it is cleared
            // further down; the popup also gets the target before its level and exp are
            // overwritten.
            popup.OpenDirection(_creatureData, msg.upgrade_type, CalculateGainExp());

            // Only level, skill level and level exp are copied; the transcendence fields keep
            // their values.
            data.level = msg.upgrade_creature.level;
            data.skillLevel = msg.upgrade_creature.skill_level;
            data.curLevelExp = msg.upgrade_creature.exp;
            StorageUser.instance.gold = msg.server_gold;

            for (int i = 0; i < _inventory.selectedIds.Count; i++)
            {
                // Each feeder's data is looked up before its id leaves invenCreatures, and
                // selectedIds is cleared only after this loop, which walks it.
                StorageUser.instance.creatureSort.Remove(StorageUser.instance.GetCreatureDataAsNo(_inventory.selectedIds[i]));
                StorageUser.instance.invenCreatures.Remove(_inventory.selectedIds[i]);
            }
            _inventory.ResetPosition();
            _inventory.RefreshAllDeckWithCheckState();
            _inventory.selectedIds.Clear();

            _inventory.EquipSort();

            SetLevelUpInfo(data);
            // Refreshing with an empty selection resets cost, count and forecast for the updated
            // target.
            UpdateUpgradeInfo();

            ContentsViewBase._topUserInfo.RefreshData(ItemType.Gold);
            ContentsViewBase._tabView.MenuIconRefresh();
        }

        public UIButton GetLevelUpButton()
        {
            return _confirmUpgrade;
        }

        private void EnterChargeShop()
        {
            ShopPopup shopPopup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
            shopPopup.OpenPopup(ShopCategory.GoldShop, true);
            // After the shop closes, the cost label's color is rechecked against the possibly
            // changed gold.
            shopPopup.SetCloseAfterFunc( RefreshNeedGoldColor );
        }

        /// <summary>
        /// Compares the cached _needCost, discount included, with current gold, without recomputing
        /// the cost.
        /// </summary>
        private void RefreshNeedGoldColor()
        {
            if( _needCost	> StorageUser.instance.gold )
            {
                _needGold.color	= Color.red;
            }
            else
            {
                _needGold.color = Color.white;
            }
        }
    }
}
