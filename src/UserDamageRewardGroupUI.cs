/*
 * Shows the per-user damage reward table, with one row for each damage grade S, A, B and C. Each
 * row shows the damage share needed for that grade and the GP and RP rewards. OpenUI reads the
 * current raid from the guild raid view. If there is none, it hides the rows and shows a no-data
 * object; otherwise it fills each row through RankRewardUI.SetData.
 */
using System.Collections;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

namespace Creatures
{
	public class UserDamageRewardGroupUI : UIBaseObject
	{
		/// <summary>
		/// Holds the three labels of one grade row, together with the row's root object, which is
		/// used to show or hide the row.
		/// </summary>
		private struct RankRewardUI
		{
			public GameObject _parent;
			public UILabel _labelDamage;
			public UILabel _labelRewardGp;
			public UILabel _labelRewardRp;

			public RankRewardUI( GameObject parent )
			{
				// A null parent gives a row with all fields set to null.
				if( parent == null )
				{
					_parent = null;
					_labelDamage = null;
					_labelRewardGp = null;
					_labelRewardRp = null;
				}
				else
				{
					_parent = parent;

					_labelDamage = UI.GetUIChildList<UILabel>( parent )[ (int)RankParts.Damage_Label ];
					_labelRewardGp = UI.GetUIChildList<UILabel>( parent )[ (int)RankParts.GP_Label ];
					_labelRewardRp = UI.GetUIChildList<UILabel>( parent )[ (int)RankParts.RP_Label ];
				}
			}

			public void SetData( int raidTableID, RAID_DAMAGERANK damagegrade )
			{
				// A grade's threshold is read from the list only when the list exists and the
				// grade's index is inside it; otherwise the label keeps its old text.
				List<int> dealingForGradeList = TableInitData.GetDealingForGradeList(1);
				if (dealingForGradeList != null && (int)damagegrade < dealingForGradeList.Count)
				{
					if (dealingForGradeList[(int)damagegrade] == 0)
					{
						_labelDamage.text = string.Format(Localization.Get("Cont_PersonalDamagePercent"), 0);
					}
					else
					{
						// The stored value is treated as parts of 10000 and is floored to a whole
						// percent. For example, 2500 gives 25, and 1234 gives 12.34, which is
						// shown as 12.
						float percent = (float)dealingForGradeList[(int)damagegrade] / 10000 * 100;
						_labelDamage.text = string.Format(Localization.Get("Cont_PersonalDamagePercent"), Mathf.FloorToInt(percent));
					}
				}

				// The GP and RP rewards are read by grade index from the raid table's lists, with
				// the same null and length guard as the threshold.
				List<int> rewardGPList = TableRaidList.GetRewardBaseGpList( raidTableID );
				if( rewardGPList != null && (int)damagegrade < rewardGPList.Count )
				{
					_labelRewardGp.text = rewardGPList[ (int)damagegrade ].ToString();
				}

				List<int> rewardRPList = TableRaidList.GetRewardPointCountList( raidTableID );
				if( rewardRPList != null && (int)damagegrade < rewardRPList.Count )
				{
					_labelRewardRp.text = rewardRPList[ (int)damagegrade ].ToString();
				}
			}

			class DamageGradeSorter : IComparer<int>
			{
				public DamageGradeSorter() { }

				/// <summary>
				/// Sorts in descending order, so 5 comes before 3.
				/// </summary>
				public int Compare(int A, int B)
				{
					if (A > B)
						return -1;

					if (A < B)
						return 1;

					return 0;
				}

			}

			enum RankParts
			{
				Damage_Label	= 1, 
				GP_Label		= 2, 
				RP_Label		= 3,
			}
		}

		

		GameObject _bgGObject;
		GameObject _noDataGObject;
		List<RankRewardUI> _rankRewardUIList = new List<RankRewardUI>();

		/// <summary>
		/// BG and RANK_S to RANK_C take the indexes 0 to 4, and NO_DATA is index 999 in the same
		/// child list.
		/// </summary>
		enum Parts
		{
			BG,
			RANK_S, 
			RANK_A, 
			RANK_B, 
			RANK_C,

			NO_DATA = 999,
		}

		public override void OnInit()
		{
			_bgGObject = UI.GetUIChildList<GameObject>( this.gameObject ) [ (int)Parts.BG ];
			RankRewardUI data = new RankRewardUI( UI.GetUIChildList<GameObject>( this.gameObject ) [ (int)Parts.RANK_S ] );
			_rankRewardUIList.Add( data );
			data = new RankRewardUI( UI.GetUIChildList<GameObject>( this.gameObject ) [ (int)Parts.RANK_A ] );
			_rankRewardUIList.Add( data );
			data = new RankRewardUI( UI.GetUIChildList<GameObject>( this.gameObject ) [ (int)Parts.RANK_B ] );
			_rankRewardUIList.Add( data );
			data = new RankRewardUI( UI.GetUIChildList<GameObject>( this.gameObject ) [ (int)Parts.RANK_C ] );
			_rankRewardUIList.Add( data );
			_noDataGObject = UI.GetUIChildList<GameObject>( this.gameObject )[ (int)Parts.NO_DATA ];
		}

		public override void OpenUI( bool isFadeIn = true )
		{
			// Always passes true, whatever isFadeIn is.
			base.OpenUI(true);

			RaidView raidview = (RaidView)ContentsViewBase.GetView( ViewNo.GuildRaidView );

			// When there is no raid view or no current raid, the background and every grade row
			// are hidden and only the no-data object is shown.
			if( raidview == null || raidview.curRaidData == null )
			{
				_bgGObject.SetActive( false );
				_noDataGObject.SetActive( true );
				for( int i=0; i < _rankRewardUIList.Count; ++i )
				{
					_rankRewardUIList[ i ]._parent.SetActive( false );
				}
				return;
			}

			_bgGObject.SetActive( true );
			_noDataGObject.SetActive( false );

			// The row index is the grade's integer value, so RAID_DAMAGERANK values must line up
			// with the S, A, B, C order of _rankRewardUIList. The loop stops at 4 or at the list's
			// length, whichever comes first.
			for( RAID_DAMAGERANK i = RAID_DAMAGERANK.RANK_S; (int)i < 4; i++ )
			{
				if( (int)i >= _rankRewardUIList.Count )
					break;

				_rankRewardUIList[ (int)i ]._parent.SetActive( true );
				_rankRewardUIList[ (int)i ].SetData( raidview.curRaidData.raidTableID, i );
			}
		}



	}
}
