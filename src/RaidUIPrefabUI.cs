/*
 * Loads the raid stone and background prefabs from "RaidUI/" and replaces them when the raid table
 * names a different prefab than the one currently loaded. The two name fields serve as the record
 * of which prefabs are loaded. The stone is shown only in NotOpened and Summoning. The background
 * is shown in every handled state and when there is no raid data.
 */
using UnityEngine;
using static Util;

namespace Creatures
{
	/// <summary>
	/// Empty subclass that lets the loaded stone prefab be opened and closed through UIBaseObject.
	/// </summary>
	public class RaidStoneUI : UIBaseObject
	{
		
	}

	public class RaidBackgroundUI : UIBaseObject
	{
		
	}

	public class RaidUIPrefebsUIGroup : RaidViewUIGroup
	{
		RaidStoneUI _raidStonUI;
		RaidBackgroundUI _raidBgUI;

		/// <summary>
		/// Hold the names of the prefabs currently loaded, and each new name from the table is
		/// compared against them with Equals.
		/// </summary>
		string _defaultStoneName = "StoneCopper";
		string _defaultBgName = "BgCopperRaid";

		void Awake()
		{
			OnInit();
			gameObject.SetActive(true);
		}

		public override void OnInit()
		{
			base.OnInit();

			// OpenUI and RefreshUI call both components without null checks, so both default
			// prefabs must load here.
			GameObject tempObj = ResourceLoader.CreatePrefab("RaidUI/", _defaultStoneName + ".prefab", transform);
			if(tempObj != null)
			{
				_raidStonUI = tempObj.AddComponent<RaidStoneUI>();
			}
			GameObject tempObj2 = ResourceLoader.CreatePrefab("RaidUI/", _defaultBgName + ".prefab", transform);
			if(tempObj2 != null)
			{
				_raidBgUI = tempObj2.AddComponent<RaidBackgroundUI>();
			}
		}

		public override void OpenUI(bool isApplyOpenStyle = true)
		{	
			// Without raid data, the stone is hidden and the current background stays visible.
			if(_raidview.curRaidData == null)
			{
				_raidStonUI.CloseUI();
				_raidBgUI.OpenUI();
				return;
			}

			switch(_raidview.curRaidData.state)
			{
				case creatures.Response.RaidInfo.RaidState.Summoning:
				case creatures.Response.RaidInfo.RaidState.NotOpened:
				{
					string stonePath = TableRaidList.GetRaidStonePrefabName(_raidview.curRaidData.raidTableID);
					// A new prefab is created only when the name changes. The previous instance
					// is destroyed once the new one is created.
					if(!_defaultStoneName.Equals(stonePath))
					{
						// The name is updated before loading, so if creation returns null the old
						// instance stays and the same name is not retried on the next call.
						_defaultStoneName = stonePath;
						GameObject raidStoneObj = ResourceLoader.CreatePrefab("RaidUI/", _defaultStoneName + ".prefab", transform);
						if(raidStoneObj != null)
						{
							if(_raidStonUI != null)
								Destroy(_raidStonUI.gameObject);
							_raidStonUI = raidStoneObj.AddComponent<RaidStoneUI>();
						}
					}
					
					string backgroundPath = TableRaidList.GetRaidBackgroundPrefabName(_raidview.curRaidData.raidTableID);
					if(!_defaultBgName.Equals(backgroundPath))
					{
						_defaultBgName = backgroundPath;
						GameObject raidBgObj = ResourceLoader.CreatePrefab("RaidUI/", _defaultBgName + ".prefab", transform);
						if(raidBgObj != null)
						{
							if(_raidBgUI != null)
								Destroy(_raidBgUI.gameObject);
							_raidBgUI = raidBgObj.AddComponent<RaidBackgroundUI>();
						}
					}

					_raidStonUI.OpenUI(isApplyOpenStyle);
					_raidBgUI.OpenUI(isApplyOpenStyle);
					break;
				}
				// Battle and CalculatingReward hide the stone and keep only the background, which
				// may be swapped.
				case creatures.Response.RaidInfo.RaidState.Battle:
                case creatures.Response.RaidInfo.RaidState.CalculatingReward:
                    {
						string backgroundPath = TableRaidList.GetRaidBackgroundPrefabName(_raidview.curRaidData.raidTableID);
						if(!_defaultBgName.Equals(backgroundPath))
						{
							_defaultBgName = backgroundPath;
							GameObject raidBgObj = ResourceLoader.CreatePrefab("RaidUI/", _defaultBgName + ".prefab", transform);
							if(raidBgObj != null)
							{
								if(_raidBgUI != null)
									Destroy(_raidBgUI.gameObject);
								_raidBgUI = raidBgObj.AddComponent<RaidBackgroundUI>();
							}
						}

						_raidStonUI.CloseUI();
						_raidBgUI.OpenUI(isApplyOpenStyle);
					}
				break;
			}
		}

		/// <summary>
		/// Acts only in Battle and CalculatingReward. For other states, whatever OpenUI last set
		/// stays in place. base.OpenUI opens this group itself before the stone and background are
		/// updated.
		/// </summary>
		public override void RefreshUI()
		{
			if(_raidview.curRaidData == null)
			{
				return;
			}

			if(_raidview.curRaidData.state != creatures.Response.RaidInfo.RaidState.Battle 
			&& _raidview.curRaidData.state != creatures.Response.RaidInfo.RaidState.CalculatingReward)
            {
				return;
            }
			
			base.OpenUI();
			_raidStonUI.CloseUI();
			string backgroundPath = TableRaidList.GetRaidBackgroundPrefabName(_raidview.curRaidData.raidTableID);
			if(!_defaultBgName.Equals(backgroundPath))
			{
				_defaultBgName = backgroundPath;
				GameObject raidBgObj = ResourceLoader.CreatePrefab("RaidUI/", _defaultBgName + ".prefab", transform);
				if(raidBgObj != null)
				{
					if(_raidBgUI != null)
						Destroy(_raidBgUI.gameObject);
					_raidBgUI = raidBgObj.AddComponent<RaidBackgroundUI>();
				}
			}

			_raidBgUI.OpenUI();
		}
	}
}
