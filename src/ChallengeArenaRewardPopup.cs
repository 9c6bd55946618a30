/*
 * Shows arena rewards in three tabs: challenge clear rewards in a fixed group view, and rank
 * rewards and daily wave rewards in the inherited list view. _rewardType picks the tab. OpenPopup
 * with a type stores it, and the plain OpenPopup override then switches to that tab. Each tab
 * handler records its type, updates the tab sprites, and shows either the group or the list with a
 * tip label. The rank and wave handlers rebuild their rows from tables on every click before
 * passing them to SetDataListWithRefresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Network;

namespace Creatures
{
    public class ChallengeArenaRewardPopup : ListPopupBase
    {
        private enum Parts
        {
            Btn_ChallengeReward = 1,
            Btn_RankingReward   = 2,
            Btn_WaveReward      = 3,
            ChallengeRewardUIGroup  = 4,
            TipLabel = 5,
        }
        
        /// <summary>
        /// The values also serve as indices into _sprEnableBtnList. OnInitialize adds the tab
        /// sprites in the order challenge, ranking, wave to match 0, 1, 2.
        /// </summary>
        public enum ARENA_REWARDTYPE
        {
            CHALLENGE = 0,
            RANKING,
            WAVE
        }
        
        public enum REWARDTYPE_GAP
        {
            RANKING_GAP = 72,
            WAVE_GAP = 76,
        }

        private UIButton _btnChallengeReward            = null;
        private UIButton _btnRankingReward              = null;
        private UIButton _btnWaveReward                 = null;
        private ChallengeRewardGroupUI _ChallengeRewardGroupUI = null;
        private UILabel  _tipLabel = null;
        
        //TAB버튼 색상변경(탭에 맞추어서 버튼의 색상 및 탭버튼에 맞추어 팝업창 단축시키기(창을 조금 길게 빼놓았음))
        private List<UISprite> _sprEnableBtnList        = new List<UISprite>();
        
        private ARENA_REWARDTYPE _rewardType            = ARENA_REWARDTYPE.CHALLENGE;
        
        private List<ArenaRewardData> _arenaRewardList  = new List<ArenaRewardData>();
        private List<PurchaseEventRewardSimpleData> _arenaWaveRewardList = new List<PurchaseEventRewardSimpleData>();

        public override void OnInitialize()
        {
            base.OnInitialize();
            _btnChallengeReward  = GetPart<UIButton>((int)Parts.Btn_ChallengeReward);
            EventDelegate.Add(_btnChallengeReward.onClick, OnClick_OpenChallengeReward);
            _sprEnableBtnList.Add(UI.GetUIChildList<UISprite>(_btnChallengeReward.gameObject)[0]);

            _btnRankingReward   = GetPart<UIButton>((int)Parts.Btn_RankingReward);
            EventDelegate.Add(_btnRankingReward.onClick, OnClick_OpenRankingReward);
            _sprEnableBtnList.Add(UI.GetUIChildList<UISprite>(_btnRankingReward.gameObject)[0]);
            
            _btnWaveReward      = GetPart<UIButton>((int)Parts.Btn_WaveReward);
            EventDelegate.Add(_btnWaveReward.onClick, OnClick_OpenWaveReward);
            _sprEnableBtnList.Add(UI.GetUIChildList<UISprite>(_btnWaveReward.gameObject)[0]);
            
            // The group component is added to the part object at initialization rather than looked
            // up.
            _ChallengeRewardGroupUI = GetPart<GameObject>((int)Parts.ChallengeRewardUIGroup).AddComponent<ChallengeRewardGroupUI>();
            _tipLabel = GetPart<UILabel>((int)Parts.TipLabel);
        }
        
        public void OpenPopup(ARENA_REWARDTYPE type, bool isIndependent)
        {
            _rewardType = type;
            OpenPopup(isIndependent);
        }
        
        /// <summary>
        /// Opens on the last stored tab, which is CHALLENGE before any other tab has been chosen.
        /// </summary>
        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
            switch (_rewardType)
            {
                case ARENA_REWARDTYPE.CHALLENGE:
                    OnClick_OpenChallengeReward();
                    break;
                    
                case ARENA_REWARDTYPE.RANKING:
                    OnClick_OpenRankingReward();
                    break;
                    
                case ARENA_REWARDTYPE.WAVE:
                    OnClick_OpenWaveReward();
                    break;
            }
        }
        
        private void OnClick_OpenChallengeReward()
        {
            _rewardType = ARENA_REWARDTYPE.CHALLENGE;
            Util.NGUI.SetTabSpriteState(ref _sprEnableBtnList, (int)_rewardType);
            
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
            _ChallengeRewardGroupUI.OpenUI();
            
            _tipLabel.gameObject.SetActive(false);
            // The list view is hidden because this tab uses the fixed group view.
            _simpleViewParent.SetActive(false);
        }
        
        private void OnClick_OpenRankingReward()
        {
            _rewardType = ARENA_REWARDTYPE.RANKING;
            Util.NGUI.SetTabSpriteState(ref _sprEnableBtnList, (int)_rewardType);
            
            SetSimpleInfoGap((int)REWARDTYPE_GAP.RANKING_GAP);
            
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
            _ChallengeRewardGroupUI.CloseUI();
            
            _tipLabel.gameObject.SetActive(true);
            _tipLabel.text = Localization.Get("Cont_ArenaRankRewardInfoLabel");
            
            _simpleViewParent.SetActive(true);
            
            _arenaRewardList.Clear();
            // Row ids start here and go up by one until 507100006, then jump to 507200001.
            // GetTableCount rows are read in total. With 8 rows, for example, the ids read are
            // 507100001 to 507100006, then 507200001 and 507200002.
            int rewardIndex = 507100001;
            for (int i = 0; i < TableChallengeReward.GetTableCount(); ++i)
            {
                ArenaRewardData rewardData = new ArenaRewardData();
                rewardData.rank = TableChallengeReward.GetArenaRankValue(rewardIndex);
                rewardData.type = TableChallengeReward.GetArenaRankType(rewardIndex);
                rewardData.rewardType = TableChallengeReward.GetChallengeArenaRewardTypeList(rewardIndex);
                rewardData.rewardNoList = TableChallengeReward.GetChallengeArenaRewardNoList(rewardIndex);
                rewardData.rewardAmount = TableChallengeReward.GetChallengeArenaRewardAmountList(rewardIndex);
                _arenaRewardList.Add(rewardData);
                
                if (rewardIndex == 507100006)
                {
                    rewardIndex = 507200001;
                }
                else
                {
                    ++rewardIndex;
                }
            }
            SetDataListWithRefresh<ArenaRewardData>(ListPopupType.ChallengeArenaRewardSimpleInfo, _arenaRewardList);
        }
        
        private void OnClick_OpenWaveReward()
        {
            _rewardType = ARENA_REWARDTYPE.WAVE;
            Util.NGUI.SetTabSpriteState(ref _sprEnableBtnList, (int)_rewardType);

            SetSimpleInfoGap((int)REWARDTYPE_GAP.WAVE_GAP);

            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
            _ChallengeRewardGroupUI.CloseUI();

            _tipLabel.gameObject.SetActive(true);
            _tipLabel.text = Localization.Get("Cont_ArenaWaveRewardInfoLabel");

            _simpleViewParent.SetActive(true);
            
            _arenaWaveRewardList.Clear();
            Dictionary<int, TableChallengeWaveRewardData> waveRewardSheet = TableChallengeWaveReward.GetSheet();
            foreach (KeyValuePair<int, TableChallengeWaveRewardData> pair in waveRewardSheet)
            {
                // Only rows for the current day are kept. The table weekday is compared with
                // arenaDayOfWeek plus one, so a stored day of 0 matches rows whose weekday is 1.
                if (pair.Value.weekday != GSingleton<StorageUser>.instance.arenaDayOfWeek + 1)
                    continue;
                
                // A row is marked receivable when its number is not yet in the stored list of
                // claimed reward indices.
                bool isReceivable = !GSingleton<StorageUser>.instance.arenaRewardIndexList.Contains(pair.Value.no);
                List<creatures.Response.PurchaseEventReward> rewardList = new List<creatures.Response.PurchaseEventReward>();
                // The type, number and amount lists are read in parallel by index, and entries
                // whose type is None are skipped. The number and amount lists therefore need at
                // least as many entries as the type list.
                for (int i = 0; i < pair.Value.challengeArenaRewardTypeList.Count; ++i)
                {
                    if (ItemType.None == pair.Value.challengeArenaRewardTypeList[i])
                        continue;
                    
                    creatures.Response.PurchaseEventReward reward = new creatures.Response.PurchaseEventReward();
                    reward.item_value = pair.Value.challengeArenaRewardNoList[i];
                    reward.item_type = (int)pair.Value.challengeArenaRewardTypeList[i];
                    reward.item_sub_value = pair.Value.challengeArenaRewardAmountList[i];
                    rewardList.Add(reward);
                }
                
                PurchaseEventRewardSimpleData rewardData = new PurchaseEventRewardSimpleData(PurchaseEventType.ArenaWaveReward, pair.Value.no, pair.Value.arenaRankValue, pair.Value.waveRewardDescription, isReceivable, rewardList);
                _arenaWaveRewardList.Add(rewardData);
            }
            // Rows appear in the order in which the dictionary enumerates the sheet.
            SetDataListWithRefresh<PurchaseEventRewardSimpleData>(ListPopupType.PurchaseEventRewardSimpleInfo, _arenaWaveRewardList);
        }
    }
}
