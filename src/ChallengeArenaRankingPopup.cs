/*
 * Shows the challenge arena ranking list together with the player's own row. OnInitialize sets the
 * row gap, wires close, and caches the no-data marker and six labels from the my-info group.
 * SetPopup passes the stored ranking list to the inherited list view, registers RequestUserInfo
 * for row info, toggles the no-data marker and fills the player's row from stored values.
 */
using UnityEngine;
using System;

using Network;

namespace Creatures
{
    public class ChallengeArenaRankingPopup : ListPopupBase
    {
        private enum Parts
        {
            DoneButton = 1,
            MyRankingInfo = 2,
            NoData = 4,
        }

        /// <summary>
        /// These are indices into the my-info group's label children. Score uses index 6, so the
        /// label at index 5 is never read.
        /// </summary>
        private enum MyRankingInfo
        {
            Ranking = 0,
            Rank,
            Name,
            Kill,
            Wave,
            Score = 6,
        }

        private UIButton _doneButton;
        private GameObject _myInfo;
        private UILabel _ranking;
        private UILabel _rank;
        private UILabel _name;
        private UILabel _kill;
        private UILabel _wave;
        private UILabel _score;
        private GameObject _noData;

        public override void OnInitialize()
        {
			base.OnInitialize();
			
			SetSimpleInfoGap(75);
			
            _doneButton = GetPart<UIButton>((int)Parts.DoneButton);
            EventDelegate.Add(_doneButton.onClick, ClosePopup);

            _noData = GetPart<GameObject>((int)Parts.NoData);
            
            _myInfo = GetPart<GameObject>((int)Parts.MyRankingInfo);
            _ranking = UI.GetUIChildList<UILabel>(_myInfo)[(int)MyRankingInfo.Ranking];
            _rank = UI.GetUIChildList<UILabel>(_myInfo)[(int)MyRankingInfo.Rank];
            _name = UI.GetUIChildList<UILabel>(_myInfo)[(int)MyRankingInfo.Name];
            _kill = UI.GetUIChildList<UILabel>(_myInfo)[(int)MyRankingInfo.Kill];
            _wave = UI.GetUIChildList<UILabel>(_myInfo)[(int)MyRankingInfo.Wave];
            _score = UI.GetUIChildList<UILabel>(_myInfo)[(int)MyRankingInfo.Score];
        }

        public override void OpenPopup(bool isIndependent)
        {
            base.OpenPopup(isIndependent);
        }
        
        public void SetPopup()
        {
			SetDataListWithRefresh<ArenaRankingData>(ListPopupType.ChallengeArenaRankingSimpleInfo, GSingleton<StorageUser>.instance.arenaRankingList);
            SetSimpleInfoFunc(RequestUserInfo);
            
			// An empty stored ranking list turns on the no-data marker. The list itself is still
			// set, with no rows.
			if(0 >= GSingleton<StorageUser>.instance.arenaRankingList.Count)
			{
			    _noData.SetActive(true);
			}
			else
			{
			    _noData.SetActive(false);
			}
			
            // A ranking of zero or below is shown as "-" in place of a number.
            if (0 >= GSingleton<StorageUser>.instance.arenaMyRanking)
            {
                _ranking.text = "-";
            }
            else
            {
                _ranking.text = GSingleton<StorageUser>.instance.arenaMyRanking.ToString();
            }
            
            _rank.text = GSingleton<StorageUser>.instance.rank.ToString();
            _name.text = GSingleton<StorageUser>.instance.nickName;
            
            _kill.text = GSingleton<StorageUser>.instance.arenaKillCount.ToString();
            _wave.text = GSingleton<StorageUser>.instance.arenaWaveCount.ToString();
            _score.text = GSingleton<StorageUser>.instance.arenaMaxScore.ToString();
        }
    }
}
