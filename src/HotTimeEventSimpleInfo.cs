/*
 * Shows one hot-time event row. HotTimeData flattens a dungeon region event (from either of two
 * source shapes) or a PvP event into one set of bonus fields. HotTimeEventSimpleInfo renders that
 * data as event hours, region name, mode, icon, up to four bonus slots and a move button.
 * OnSetSimpleInfo re-enables the button, applies every lock that matches, and finds the world that
 * owns the region. It keeps that world in _worldIndex for MoveRegion.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class HotTimeData : DataStructBase
	{
		public enum HotTimeType : int
		{
			None = 0,
			Dungeon,
			PvP,
		}

		/// <summary>
		/// Fields a constructor does not set stay 0. Dungeon rows carry only AP, EXP, gold and drop
		/// bonuses, and PvP rows only ladder, gold, CP and BP, so each has at most four.
		/// </summary>
		public HotTimeType _hotTimeType;
		public int _regionIndex;
		public int _apBonus;
		public int _expBonus;
		public int _goldBonus;
		public int _dropBonus;
		public int _startTime;
		public int _endTime;
		public int _ladderBonus;
		public int _cpBonus;
		public int _bpBonus;
		public bool _isActive;

		public HotTimeData(creatures.Response.EventRegion data)
		{
			_hotTimeType = HotTimeType.Dungeon;
			_regionIndex = data.region_index;
			_apBonus = data.action_point_bonus;
			_expBonus = data.exp_bonus;
			_goldBonus = data.gold_bonus;
			_dropBonus = data.drop_bonus;
			// Start and end are narrowed to int, and the row later prints them as hours.
			_startTime = (int)data.start_time;
			_endTime = (int)data.end_time;
		}

		public HotTimeData(EventRegion data)
		{
			_hotTimeType = HotTimeType.Dungeon;
			_regionIndex = data.regionIndex;
			_apBonus = data.apBonus;
			_expBonus = data.expBonus;
			_goldBonus = data.goldBonus;
			_dropBonus = data.dropBonus;
			_startTime = (int)data.startTime;
			_endTime = (int)data.endTime;
		}

		public HotTimeData(PvPHotTimeEvent data)
		{
			_hotTimeType = HotTimeType.PvP;
			_ladderBonus = data.ladderBonus;
			_goldBonus = data.goldBonus;
			_cpBonus = data.cpBonus;
			_bpBonus = data.bpBonus;
			_startTime = data.startTime;
			_endTime = data.endTime;
			_isActive = data.isActive;
		}
	}

	public class HotTimeEventSimpleInfo : SimpleInfoBase
	{
		public static HotTimeEventSimpleInfo current
		{
			get{ return _current as HotTimeEventSimpleInfo; }
		}

		private UILabel _eventTime;
		private UILabel _regionState;
		private UISprite _regionIcon;
		private UILabel _regionName;
		private UISprite _regionElemental;
		private UIButton _moveButton;

		private HotTimeData _data;

		private List<GameObject> _bonusList = new List<GameObject>();

		/// <summary>
		/// The icon's prefab atlas and sprite, saved at init. PvP and all-region rows use them to
		/// restore the icon after a region row has swapped in a world map atlas.
		/// </summary>
		private UIAtlas _baseRegionIconAtlas;
		private string _baseRegionIconName;

		private string _pvpItemName = "icon_event_pvp_01";
		/// <summary>
		/// -1 means no start world has been chosen. It is set per region type below, advanced along
		/// linked worlds, and read later by MoveRegion.
		/// </summary>
		private int _worldIndex = -1;

		private enum Parts{
			EventTime = 1,
			RegionState,
			RegionIcon,
			RegionName,
			RegionElemental,
			Event1st = 10,
			Event2nd,
			Event3rd,
			Event4th,
			MoveButton = 20,
		}

		protected override void OnInitialize ()
		{
			_eventTime = GetPart<UILabel>(Parts.EventTime);
			_regionState = GetPart<UILabel>(Parts.RegionState);
			_regionIcon = GetPart<UISprite>(Parts.RegionIcon);
			_regionName = GetPart<UILabel>(Parts.RegionName);
			_regionElemental = GetPart<UISprite>(Parts.RegionElemental);

			for (int i=0; i<4; ++i)
			{
				// Event1st is 10, so i from 0 to 3 fetches parts 10 to 13 as the four bonus slots,
				// which stay hidden until a row fills them.
				_bonusList.Add(GetPart<GameObject>((Parts)((int)Parts.Event1st + i)));
				_bonusList[i].SetActive(false);
			}

			_moveButton = GetPart<UIButton>(Parts.MoveButton);
			EventDelegate.Add(_moveButton.onClick, MoveRegion);

			_baseRegionIconAtlas = _regionIcon.atlas;
			_baseRegionIconName = _regionIcon.spriteName;
		}

		protected override void OnSetSimpleInfo (DataStructBase pure)
		{
			_data = pure as HotTimeData;
			// Re-enabled on every set so a reused row drops the lock from its previous data; the
			// checks below can only disable it.
			_moveButton.isEnabled = true;

			// Start 18 and end 20 print as 18:00 ~ 20:00.
			_eventTime.text = Util.Text.StringFormat(_data._startTime.ToString(), ":00 ~ ", _data._endTime.ToString(), ":00");

			if (_data._hotTimeType == HotTimeData.HotTimeType.PvP)
			{
				_regionName.text = Localization.Get("Event_Pvp_Title");
				_regionState.text = string.Empty;
				
				_regionIcon.atlas = _baseRegionIconAtlas;
				_regionIcon.spriteName = _pvpItemName;
				
				_regionElemental.gameObject.SetActive(false);
				
				// PvP stays locked while the player's rank is below the rank the table gives for
				// opening it.
				if (TableInitData.GetOpenPvpRank(1) > GSingleton<StorageUser>.instance.rank)
				{
					_moveButton.isEnabled = false;	
				}
				
			}
			else 
			{
				// With no single target region, the base icon is restored and no world lookup
				// runs.
				if (_data._regionIndex == 0)
				{
					//모든 지역 보너스.
					_regionName.text = Localization.Get("AllRegionEvent");
					_regionState.text = string.Empty;
					
					_regionIcon.atlas = _baseRegionIconAtlas;
					_regionIcon.spriteName = _baseRegionIconName;
					
					_regionElemental.gameObject.SetActive(false);
					
					//이동을 금지시킨다.
					_moveButton.isEnabled = false;
				}
				else
				{
					int selectedRegionNo = -1;
					bool isSeek = true;
					
					_regionName.text = TableRegion.GetRegionName(_data._regionIndex);
					
					if (TableRegion.GetType(_data._regionIndex) == RegionType.Normal)
					{
						_regionState.text = Localization.Get("NormalMode");
						_worldIndex = TableInitData.GetStartWorldNo(1);
						
						// A normal region stays reachable if it is cleared or is the player's last
						// normal region; any other region locks the button.
						if (GSingleton<StorageUser>.instance.IsClearNormalRegion(_data._regionIndex) == false)
						{
							if(GSingleton<StorageUser>.instance.lastNormalRegionNo != _data._regionIndex)
							{
								//이동을 금지시킨다.
								_moveButton.isEnabled = false;
							}
						}
					}
					else if (TableRegion.GetType(_data._regionIndex) == RegionType.Hard)
					{
						_regionState.text = Localization.Get("HardMode");
						_worldIndex = TableInitData.GetStartHardModeWorldNo(1);
						
						//이전 던전을 클리어하지 못하다면, 선호단계 진입 불가 처리
						//You cannot enter the preceding stage. cus, you not complete previous stage
						if (GSingleton<StorageUser>.instance.IsClearNormalDungeon() == false)
						{
							_moveButton.isEnabled = false;
						}
						
						// Hard regions use the same cleared-or-last-region rule as normal ones, on
						// top of the normal-dungeon gate above.
						if (GSingleton<StorageUser>.instance.IsClearHardRegion(_data._regionIndex) == false)
						{
							if(GSingleton<StorageUser>.instance.lastHardRegionNo != _data._regionIndex)
							{
								//이동을 금지시킨다.
								_moveButton.isEnabled = false;
							}
						}
					}
					else if (TableRegion.GetType(_data._regionIndex) == RegionType.Hell)
					{
						_regionState.text = Localization.Get("HellMode");
						_worldIndex = TableInitData.GetStartHellModeWorldNo(1);
						
						//이전 던전을 클리어하지 못하다면, 지옥단계 진입 불가 처리
						//You cannot enter the preceding stage. cus, you not complete previous stage.
						if (GSingleton<StorageUser>.instance.IsClearNormalDungeon() == false)
						{
							_moveButton.isEnabled = false;
						}
						
						// Hell needs both the normal and the hard dungeon cleared, then the same
						// cleared-or-last-region rule.
						if (GSingleton<StorageUser>.instance.IsClearHardDungeon() == false)
						{
							_moveButton.isEnabled = false;
						}
						
						if (GSingleton<StorageUser>.instance.IsClearHellRegion(_data._regionIndex) == false)
						{
							if(GSingleton<StorageUser>.instance.lastHellRegionNo != _data._regionIndex)
							{
								//이동을 금지시킨다.
								_moveButton.isEnabled = false;
							}
						}
					}
					else if (TableRegion.GetType(_data._regionIndex) == RegionType.Ruins)
					{
						_regionState.text = Localization.Get("Event");
						_worldIndex = TableInitData.GetStartRuinsWorldNo(1);
						
						// Ruins regions lock only on rank, not on clear progress.
						if (TableInitData.GetOpenRuinsRank(1) > GSingleton<StorageUser>.instance.rank)
						{
							_moveButton.isEnabled = false;	
						}
					}
					
					if (_worldIndex == -1)
					{
						// _worldIndex is still -1 only if no branch above matched and no earlier
						// set of this row assigned a world; the search below runs either way.
						Debug.LogError(" >>> _worldIndex Error : -1");
					}
					
					//지역넘버가 하나라도 일치하면 while문을 빠져나간다.
					while (isSeek)
					{
						// Each pass walks one world from its start region along linked regions,
						// for as many steps as the world has regions. It stops once the event's
						// region turns up; otherwise it moves on to the linked world. For example,
						// a world starting at region 21 with 5 regions checks at most five region
						// numbers before the search moves to the next world.
						selectedRegionNo = TableWorld.GetStartRegionNo(_worldIndex);
						
						for (int i=0; i < TableWorld.GetRegionCount(_worldIndex); ++i)
						{
							if (selectedRegionNo == _data._regionIndex)
							{
								isSeek = false;
								break;
							}
							
							selectedRegionNo = TableRegion.GetLinkedRegionNo(selectedRegionNo);
						}
						
						if (isSeek == false)
						{
							break;
						}
						
						_worldIndex = TableWorld.GetLinkedWorldNo(_worldIndex);
					}
					
					// Hard worlds follow the toggle link twice and hell worlds once; other worlds
					// keep their own index. Toggle index 3, for example, loads WorldMapAtlas_3_01
					// from that world's prefab folder.
					int worldToggleIndex = _worldIndex;
					
					if (TableWorld.GetType(_worldIndex) == WorldType.HardWorld)
					{
						worldToggleIndex = TableWorld.GetLinkedToggleWorld(TableWorld.GetLinkedToggleWorld(_worldIndex)); //World Toggle 체크.
					}
					else if (TableWorld.GetType(_worldIndex) == WorldType.HellWorld)
					{
						worldToggleIndex = TableWorld.GetLinkedToggleWorld(_worldIndex); //World Toggle 체크.
					}
					
					Util.ATLAS.ChangeAtlasWithSprite(_regionIcon, TableWorld.GetWorldPrefabFolderName(worldToggleIndex) + "/", "WorldMapAtlas_" + worldToggleIndex + "_01", TableRegion.GetBannerImg(_data._regionIndex)); //이벤트 이미지는 WorldMapView보다 상세 이미지를 이용해주세요.
					_regionElemental.gameObject.SetActive(true);
					_regionElemental.spriteName = UIFindFileName.GetElementalIconFileName(TableRegion.GetElemental(_data._regionIndex));
				}
			}
			
			// This last lock applies to every type, PvP included, until the RevengeBigboss
			// tutorial is complete.
			if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.RevengeBigboss) == false)
			{
				//이동을 금지시킨다.
				_moveButton.isEnabled = false;	
			}
			
			// ADD EVENT BONUS
			for (int i=0; i<4; ++i)
			{
				// All four slots are hidden first so a reused row shows none of its earlier
				// bonuses.
				_bonusList[i].SetActive(false);
			}
			
			// count is the next free slot, and bonuses take slots in the fixed order below. A PvP
			// row with ladder 10 and gold 5 puts ladder in slot 0 and gold in slot 1.
			int count = 0;
			
			if (0 < _data._apBonus)
			{
				_bonusList[count].SetActive(true);
				// Label 0 of a slot gets the bonus name and label 1 its value. AP is written with
				// a minus sign, so 20 reads -20%, while the other bonuses read +20%.
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("EventAp");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("-", _data._apBonus.ToString(), "%");
				++count;
			}
			
			if (0 < _data._ladderBonus)
			{
				_bonusList[count].SetActive(true);
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("Event_Pvp_LadderBonus");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("+", _data._ladderBonus.ToString(), "%");
				++count;
			}
			
			if (0 < _data._goldBonus)
			{
				_bonusList[count].SetActive(true);
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("Shop_Gold");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("+", _data._goldBonus.ToString(), "%");
				++count;
			}
			
			if (0 < _data._expBonus)
			{
				_bonusList[count].SetActive(true);
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("EXP");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("+", _data._expBonus.ToString(), "%");
				++count;
			}
			
			if (0 < _data._dropBonus)
			{
				_bonusList[count].SetActive(true);
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("DropRate");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("+", _data._dropBonus.ToString(), "%");
				++count;
			}
			
			if (0 < _data._cpBonus)
			{
				_bonusList[count].SetActive(true);
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("Event_Pvp_CP");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("+", _data._cpBonus.ToString(), "%");
				++count;
			}
			
			if (0 < _data._bpBonus)
			{
				_bonusList[count].SetActive(true);
				UI.GetUIChildList<UILabel>(_bonusList[count])[0].text = Localization.Get("Event_Pvp_BP");
				UI.GetUIChildList<UILabel>(_bonusList[count])[1].text = Util.Text.StringFormat("+", _data._bpBonus.ToString(), "%");
				++count;
			}
		}

		private void MoveRegion()
		{
			// All popups are closed before either view opens.
			PopupBase.CloseAllPopup();
			
			if (_data._hotTimeType == HotTimeData.HotTimeType.PvP)
			{
				(ContentsViewBase.GetView(ViewNo.PVP) as PvPMainView).OpenView();	
			}
			else 
			{
				WorldMapView worldMapView = ContentsViewBase.GetView(ViewNo.WorldMapView) as WorldMapView;
				worldMapView.OpenView();
				// Opens the map at the _worldIndex found by the last OnSetSimpleInfo, so the row
				// must have been set before its button is clicked.
				worldMapView.SetWorldMap(_worldIndex,  _data._regionIndex, -1, false);
			}
		}
	}
	
}
