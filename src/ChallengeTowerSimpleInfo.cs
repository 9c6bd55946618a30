/*
 * Fills one floor entry of the challenge tower list. OnInitialize must run first: it caches the
 * banner's widgets by their child-list indices and hooks the first-reward button. OnSetSimpleInfo
 * takes a DungeonSimpleData and either builds the full banner or hides it. The full banner shows
 * floor, grade badge, per-grade gold, element, boss, lock or grayscale state, and first reward.
 * The hidden form shows only the tower-top sprite. It records _floorInt and _creatureTableId,
 * which GetFloorInt and the reward button read later. SetCurrent writes the entry's dungeon number
 * to StorageDungeon.
 */
using UnityEngine;
using System.Collections.Generic;

using creatures;
using static creatures.Response;

namespace Creatures{
	public class ChallengeTowerSimpleInfo : SimpleInfoBase
	{
		#region enums
		private enum Parts
		{
			ListBanner,
			TowerSprite,
			Test,
		}
		
		/// <summary>
		/// Values are positions in the banner's typed child lists; the explicit gaps (2, 10, 20,
		/// 30) let each group keep fixed positions in those lists.
		/// </summary>
		private enum ChildParts
		{
			Background,
			FloorNumber = 2,
			DungeonElemental,
			DungeonState,
			BossBackground = 10,
			BossPortrait,
			BossName,
			Lock = 20,
			Reward = 30,
			RepeatReward,
		}
		
		private enum RewardChildParts
		{
			CreatureIcon,
			Rarity,
			MaxRarity,
			ItemIcon,
			Count,
			ClearMark,
		}
		
		/// <summary>
		/// Starts at 1, so index 0 of the repeat-reward child lists is never used here.
		/// </summary>
		private enum RepeatRewardChildParts
		{
			RankBg01=1,
			RankBg02,
			RankBg03,
			GoldCount01,
			GoldCount02,
			GoldCount03,
		}
		#endregion

		#region consts
		private const string DUNGEON_ATLAS_NAME = "Launched_DungeonAtlas";
		private const string ICON_ATLAS_NAME	= "Launched_IconAtlas";
		#endregion

		#region non-static variables
		private GameObject		_banner;
		private UISprite		_spriteTower;
		private GameObject 		_testEffect;

		// Banner UI parts
		private	UISprite		_backgroundImg;
		private	UILabel			_floorNumber;
		private	UISprite		_dungeonElemental;
		private	UISprite		_dungeonState;
		private	UISprite		_bossBackground;
		private	UISprite		_bossPortrait;
		private	UILabel			_bossName;

		private	GameObject		_lock;
		
		private	UIButton		_firstRewardButton;
		private	UISprite		_rewardCreatureIcon;
		private	UISprite		_rewardRarity;
		private	UISprite		_rewardMaxRarity;
		private	UISprite		_rewardItemIcon;
		private	UILabel			_rewardCount;
		private	UISprite		_rewardClearMark;
		// Repeat Reward UI parts
		private GameObject 		_repeatReward;
		/// <summary>
		/// Holds the three grade badges in order; OnSetSimpleInfo maps clear grade 1 to 3 onto
		/// positions 0 to 2.
		/// </summary>
		private List<GameObject> _rankBgList		= new List<GameObject>();
		private UILabel			_goldCountBronze;
		private UILabel			_goldCountSliver;
		private UILabel			_goldCountGold;
		// internal datas
		private DungeonSimpleData _data;
		/// <summary>
		/// -1 means the current first reward is not a creature or creature item, and the reward
		/// button then opens nothing.
		/// </summary>
		private int				_creatureTableId	= -1;
		/// <summary>
		/// The floor number parsed from the dungeon name, or -1 when the banner is hidden.
		/// </summary>
		private int				_floorInt			= -1;
		#endregion

		public UIButton firstRewardButton { get { return _firstRewardButton; } }

		#region protected methods
		protected override void OnInitialize ()
		{
			_banner		= GetPart<GameObject>(Parts.ListBanner);
			_spriteTower = GetPart<UISprite>(Parts.TowerSprite);
			_testEffect	= GetPart<GameObject>(Parts.Test);

			_backgroundImg		= UI.GetUIChildList<UISprite>(_banner)[(int)ChildParts.Background];
			_floorNumber		= UI.GetUIChildList<UILabel>(_banner)[(int)ChildParts.FloorNumber];
			_dungeonElemental	= UI.GetUIChildList<UISprite>(_banner)[(int)ChildParts.DungeonElemental];
			_dungeonState		= UI.GetUIChildList<UISprite>(_banner)[(int)ChildParts.DungeonState];

			_bossBackground		= UI.GetUIChildList<UISprite>(_banner)[(int)ChildParts.BossBackground];
			_bossPortrait		= UI.GetUIChildList<UISprite>(_banner)[(int)ChildParts.BossPortrait];
			_bossName			= UI.GetUIChildList<UILabel>(_banner)[(int)ChildParts.BossName];

			_lock				= UI.GetUIChildList<GameObject>(_banner)[(int)ChildParts.Lock];

			_firstRewardButton = UI.GetUIChildList<UIButton>(_banner)[(int)ChildParts.Reward];
			// The click handler is registered once here. It reads _creatureTableId at click time,
			// so it always reflects the latest OnSetSimpleInfo call.
			EventDelegate.Add(_firstRewardButton.onClick,	OpenRewardCreaturePopup);
			_rewardCreatureIcon	= UI.GetUIChildList<UISprite>(_firstRewardButton.gameObject)[(int)RewardChildParts.CreatureIcon];
			_rewardRarity		= UI.GetUIChildList<UISprite>(_firstRewardButton.gameObject)[(int)RewardChildParts.Rarity];
			_rewardMaxRarity	= UI.GetUIChildList<UISprite>(_firstRewardButton.gameObject)[(int)RewardChildParts.MaxRarity];
			_rewardItemIcon		= UI.GetUIChildList<UISprite>(_firstRewardButton.gameObject)[(int)RewardChildParts.ItemIcon];
			_rewardCount		= UI.GetUIChildList<UILabel>(_firstRewardButton.gameObject)[(int)RewardChildParts.Count];
			_rewardClearMark	= UI.GetUIChildList<UISprite>(_firstRewardButton.gameObject)[(int)RewardChildParts.ClearMark];

			_repeatReward		= UI.GetUIChildList<GameObject>(_banner)[(int)ChildParts.RepeatReward];
			_rankBgList.Clear();
			_rankBgList.Add(UI.GetUIChildList<GameObject>(_repeatReward)[(int)RepeatRewardChildParts.RankBg01]);
			_rankBgList.Add(UI.GetUIChildList<GameObject>(_repeatReward)[(int)RepeatRewardChildParts.RankBg02]);
			_rankBgList.Add(UI.GetUIChildList<GameObject>(_repeatReward)[(int)RepeatRewardChildParts.RankBg03]);
			_goldCountBronze	= UI.GetUIChildList<UILabel>(_repeatReward)[(int)RepeatRewardChildParts.GoldCount01];
			_goldCountSliver	= UI.GetUIChildList<UILabel>(_repeatReward)[(int)RepeatRewardChildParts.GoldCount02];
			_goldCountGold		= UI.GetUIChildList<UILabel>(_repeatReward)[(int)RepeatRewardChildParts.GoldCount03];
		}
		
		protected override void OnSetSimpleInfo (DataStructBase pure)
		{
			// Stops a hide still pending from an earlier ShowTestEffect and hides the effect at
			// once, so a reused entry starts without it. The string must match the HideTestEffect
			// method name.
			CancelInvoke ("HideTestEffect");
			_testEffect.SetActive (false);


			// Get data from argument
			_data	= pure as DungeonSimpleData;
			// Internal datas
			_creatureTableId = -1;

			// Find enterTowerInfo data
			int dungeonNo		= _data.dungeonData.no;
			// If no entry in enterTowerInfoList matches this dungeon, this freshly constructed
			// object stands in. The grade and first-reward checks below then read its default
			// field values.
			ChallengeTowerInfo enterTowerInfo			= new ChallengeTowerInfo();
			foreach (var ett in GSingleton<StorageUser>.instance.enterTowerInfoList)
			{
				if (ett.challenge_tower_dungeon_id == dungeonNo)
				{
					enterTowerInfo = ett;
					break;
				}
			}

			// Init local variables
			string towerString		= string.Empty;
			Color towerColor		= new Color (1, 1, 1);


			// Check banner
			if (_data.dungeonData.linkedDungeonNo != -1)
			{
				// -----------------------------------------
				// Success : Show banner
				// -----------------------------------------
				_floorInt				= UI.ToInt(_data.dungeonData.dungeonName);

 				_banner.SetActive(true);


				// Banner background
				_backgroundImg.spriteName = _data.dungeonData.dungeonBannerBoardName;


				// Tower dungeon rank
				foreach (var item in _rankBgList)
				{
					item.SetActive(false);
				}
				if (enterTowerInfo.challenge_tower_clear_grade != 0)
				{
					_rankBgList[enterTowerInfo.challenge_tower_clear_grade -1].SetActive(true);
				}

				_rewardClearMark.gameObject.SetActive(false);


				// Floor number
				_floorNumber.text		= Util.Localize.GetLocalizeText("ChallengeTowerFloor", _data.dungeonData.dungeonName);
				// Repeat Reward
				_goldCountGold.text = _data.dungeonData.goldGradeGold.ToString();
				_goldCountSliver.text = _data.dungeonData.silverGradeGold.ToString();
				_goldCountBronze.text = _data.dungeonData.bronzeGradeGold.ToString();

				// Dungeon elemental
				int lastAreaNo		= _data.dungeonData.lastAreaNoList[0];
				// The element icon and boss come from the first creature of the first area in
				// lastAreaNoList; both lists must be non-empty.
				List<int> creatureKeys = TableArea.GetCreatureNoList(lastAreaNo);
				_dungeonElemental.spriteName = UIFindFileName.GetElementalIconFileName(TableCreature.GetElemental(creatureKeys[0]));

				// DungeonState or Lock
				if (_data.state == DungeonState.Lock)
				{
					towerColor					= Color.gray;

					_lock.gameObject.SetActive(true);
					_dungeonState.gameObject.SetActive(false);

					Util.ATLAS.ChangeAtlasWithSprite(_bossPortrait, 
					                                     TableCreature.GetIngamePotraitAtlasName(creatureKeys[0]) + "_Grayscale",
					                                     TableCreature.GetInGamePortraitName(creatureKeys[0]));

					// Grayscale

					Util.ATLAS.ChangeAtlasGrayscale(_backgroundImg, "UI/UIGrayscaleAtlas/", true);
					Util.ATLAS.ChangeAtlasGrayscale(_bossBackground, "UI/UIGrayscaleAtlas/", true);
					Util.ATLAS.ChangeAtlasGrayscale(_dungeonElemental, "UI/UIGrayscaleAtlas/", true);


					// Grayscale color
					_floorNumber.color	= Color.gray;
					_bossName.color		= Color.gray;
				}
				else
				{
					_lock.gameObject.SetActive(false);
					_dungeonState.gameObject.SetActive(true);

					Util.ATLAS.ChangeAtlasWithSprite(_bossPortrait,
					                                     TableCreature.GetIngamePotraitAtlasName(creatureKeys[0]),
					                                     TableCreature.GetInGamePortraitName(creatureKeys[0]));

					// Grayscale
					Util.ATLAS.ChangeAtlasGrayscale(_backgroundImg, "UI/UIGrayscaleAtlas/", false);
					Util.ATLAS.ChangeAtlasGrayscale(_bossBackground, "UI/UIGrayscaleAtlas/", false);
					Util.ATLAS.ChangeAtlasGrayscale(_dungeonElemental, "UI/UIGrayscaleAtlas/", false);
					// Grayscale color
					_floorNumber.color	= Color.white;
					_bossName.color		= Color.green;
				}

				// DungeonState
				if (_data.state == DungeonState.Cleared)
				{
					// Cleared
					_dungeonState.spriteName	= "icon_clear";
				}
				else if (_data.state == DungeonState.New)
				{
					// New
					_dungeonState.spriteName	= "icon_new";
				}

				// Boss background
				_bossBackground.spriteName	= _data.dungeonData.dungeonBossPotraitBoardName;
				// Boss name
				_bossName.text				= TableCreature.GetName(creatureKeys[0]);


				// Reward UI
				towerString = _data.dungeonData.dungeonBannerAddName;

				// The tower sprite sits at y 60 under a banner and at y 90 without one.
				_spriteTower.transform.localPosition = new Vector3(_spriteTower.transform.localPosition.x, 60f, _spriteTower.transform.localPosition.z);

				// The first reward is looked up by the user's towerRewardIndex and the zero-based
				// floor order; type, number and amount come from the same row.
				ItemType type = TableChallengeTowerRewardSet.GetChTwItemTypeByOrder (GSingleton<StorageUser>.instance.towerRewardIndex, _floorInt - 1);
				int no = TableChallengeTowerRewardSet.GetChTwItemNoByOrder (GSingleton<StorageUser>.instance.towerRewardIndex, _floorInt -1);
				string amount = TableChallengeTowerRewardSet.GetChTwItemAmountByOrder (GSingleton<StorageUser>.instance.towerRewardIndex, _floorInt - 1).ToString();
				
				if (type == ItemType.Creature) 
				{
					_rewardItemIcon.gameObject.SetActive(false);
					_rewardCount.gameObject.SetActive(true);
					_rewardCreatureIcon.gameObject.SetActive(true);	
					_rewardRarity.gameObject.SetActive(true);
					_rewardMaxRarity.gameObject.SetActive(true);
					
					// Creature and creature-item rewards both store the reward number, which
					// enables the portrait popup on the reward button.
					_creatureTableId = no;
					
					Util.ATLAS.SetCreaturePortraitImage(no, _rewardCreatureIcon, _rewardRarity, _rewardMaxRarity);
					
					_rewardCount.text = Util.Text.StringFormat ("x", amount);
				}
				else if (type == ItemType.CreatureItem) 
				{
					_rewardItemIcon.gameObject.SetActive(false);
					_rewardCount.gameObject.SetActive(true);
					_rewardCreatureIcon.gameObject.SetActive(true);	
					_rewardRarity.gameObject.SetActive(true);
					_rewardMaxRarity.gameObject.SetActive(true);
					
					_creatureTableId = no;
					
					Util.ATLAS.SetItemPortraitImage(no, _rewardCreatureIcon, _rewardRarity, _rewardMaxRarity);
					
					_rewardCount.text = Util.Text.StringFormat ("x", amount);
				}
				else if (type == ItemType.GachaTicket || type == ItemType.ItemGachaTicket) 
				{
					_rewardItemIcon.gameObject.SetActive(true);
					_rewardCount.gameObject.SetActive(true);
					_rewardCreatureIcon.gameObject.SetActive(false);	
					_rewardRarity.gameObject.SetActive(false);
					_rewardMaxRarity.gameObject.SetActive(false);
					
					_rewardItemIcon.spriteName	= TableShop.GetProductImage(no);
					_rewardCount.text = Util.Text.StringFormat ("x", amount);
				} 
				else 
				{
					_rewardItemIcon.gameObject.SetActive(true);
					_rewardCount.gameObject.SetActive(true);
					_rewardCreatureIcon.gameObject.SetActive(false);	
					_rewardRarity.gameObject.SetActive(false);
					_rewardMaxRarity.gameObject.SetActive(false);
					
					_rewardItemIcon.spriteName	= Util.GameContents.GetItemTypeSpriteName(type);
					_rewardCount.text = Util.Text.StringFormat ("x", amount);
				}
				// The clear mark appears only when the floor is cleared and the first reward has
				// already been gained; it was hidden earlier in this branch.
				if (_data.state == DungeonState.Cleared && enterTowerInfo.gain_first_reward)
				{
					_rewardClearMark.gameObject.SetActive(true);
				}

				// Big-boss floors show the boss at full size; other floors shrink the background
				// and portrait to 0.8.
				if (TableArea.GetType(lastAreaNo) == AreaType.BigBoss)
				{
					_bossBackground.transform.localScale = Vector3.one;
					_bossPortrait.transform.localScale = Vector3.one;
				}
				else
				{
					_bossBackground.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
					_bossPortrait.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
				}
			}
			else
			{
				// -----------------------------------------
				// Fail : Hide banner
				// -----------------------------------------
				_floorInt = -1;
				_banner.SetActive(false);
				towerString = "ui_Tower_top";
				
				// Adjust icon height
				_spriteTower.transform.localPosition = new Vector3(_spriteTower.transform.localPosition.x, 90f, _spriteTower.transform.localPosition.z);
			}


			// Tower UI
			_spriteTower.spriteName	= towerString;
			_spriteTower.color		= towerColor;

			// Need to refresh tower sprite setting because if you set transform.sacle zero one time, sprite size setting is remain zero scale. 
			// can't setting original scale 1 with only setting tick object.SetActive(true)
			_spriteTower.width = _spriteTower.atlas.GetSprite(towerString).width;
			_spriteTower.height = _spriteTower.atlas.GetSprite(towerString).height;
		}
		#endregion

		#region public methods
		public override void SetCurrent()
		{
			base.SetCurrent();

			// infoData is read as the DungeonSimpleData given to OnSetSimpleInfo, so SetCurrent
			// expects that data to be set.
			DungeonSimpleData data = infoData as DungeonSimpleData;
			GSingleton<StorageDungeon>.instance.currentDungeonNo = data.dungeonNo;
		}

		// 보상 크리쳐 상세정보 표시 팝업 열기 - 대표 테이블 ID를 가져옴
		private void OpenRewardCreaturePopup()
		{
			// Only the creature and creature-item reward paths set a table id, so other reward
			// types make the button do nothing.
			if (_creatureTableId != -1)
			{
				(PopupBase.GetPopup(PopupUINo.CreaturePopup) as CreaturePopup).OpenPopup(
					new CreatureData(-1, _creatureTableId, 1, 1, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, 0),
					CreaturePopupStyle.LAYOUT_CREATUREBOOK
				);
			}
		}
		
		public void ShowTestEffect()
		{
			// The effect is shown only on entries whose banner is active, and hidden again 0.75
			// seconds later through the named Invoke.
			if (_banner.gameObject.activeSelf)
			{
				Invoke("HideTestEffect", 0.75f);
				_testEffect.SetActive(true);
			}
		}
		
		private void HideTestEffect()
		{
			_testEffect.SetActive(false);
		}

		public int GetFloorInt()
		{
			// Returns -1 for an entry in the tower-top form without a banner.
			return _floorInt;
		}
		#endregion
	}

}
