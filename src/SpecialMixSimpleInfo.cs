/*
 * Shows special mix recipes. The two data classes copy a recipe row's materials, level and upgrade
 * requirements, result and cost index, and the limited one adds start, end and remaining times.
 * SpecialMixFixedSimpleInfo builds five material portraits once. On each bind it fills them, draws
 * the result's illustration, single rarity star and name, picks one matching inventory creature
 * per material into mixInvenId, and enables the mix button only when five are found.
 */
using UnityEngine;
using System.Collections.Generic;
using TableMixRecipeDefine;

namespace Creatures
{
	public class SpecialMixFixedSimpleData : DataStructBase
	{
		public int							_no = 0;
		public List<int>					_mixMaterial = new List<int>();
		public string						_mixResultName = string.Empty;
		public MixRecipeType				_recipeType = MixRecipeType.None;
		public List<int>					_requireCreatureLevel = new List<int>();
		public List<int>					_requireUpgradeTier = new List<int>();
		public int							_mixResult = 0;
		public int							_shopIndex = 0;
		
		public SpecialMixFixedSimpleData(TableMixRecipeData data)
		{
			this._no = data.no;
			this._mixResultName = data.mixResultName;
			this._recipeType = data.recipeType;
			this._mixMaterial.AddRange(data.mixMaterialList);
			this._requireCreatureLevel.AddRange(data.requireCreatureLevelList);
			this._requireUpgradeTier.AddRange(data.requireUpgradeTierList);
			this._mixResult = data.mixResult;
			// neededMixCost is kept as a TableShop key, from which the cell reads cost type and
			// amount.
			this._shopIndex = data.neededMixCost;
		}
	}
	
	public class SpecialMixFixedSimpleInfo : SimpleInfoBase
	{
		/// <summary>
		/// Keys start at 3, so PortraitPos1 to PortraitPos5 are 3 to 7 and Icon is 13.
		/// </summary>
		private enum Parts
		{
			PortraitPos1 = 3,
			PortraitPos2,
			PortraitPos3,
			PortraitPos4,
			PortraitPos5,
			Illust,
			RarityStarList,
			Name,
			MixButton,
			ValueLabel,
			Icon,
		}
		
		private List<IconPortrait>	_mixPortrait = new List<IconPortrait>();
		private IconPortrait 		_mixPortrait_02;
		private IconPortrait 		_mixPortrait_03;
		private IconPortrait 		_mixPortrait_04;
		private IconPortrait 		_mixPortrait_05;
		private UISprite 			_resultIllustImage;
		private Transform 			_resultRarityStar;
		private UILabel				_resultName;
		private UIButton			_mixButton;
		private UILabel				_valueLabel;
		private UISprite			_iconSprite;
		
		/// <summary>
		/// Inventory creature ids chosen for the mix, filled in material order. A material with no
		/// match adds nothing, so later ids shift down one position.
		/// </summary>
		private List<int>			_mixInvenId = new List<int>();
		
		public List<int> mixInvenId
		{
			get { return _mixInvenId; }
		}
		
		protected override void OnInitialize ()
		{
			_mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos1)).GetComponent<IconPortrait>());
			_mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos2)).GetComponent<IconPortrait>());
			_mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos3)).GetComponent<IconPortrait>());
			_mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos4)).GetComponent<IconPortrait>());
			_mixPortrait.Add(ResourceLoader.CreatePrefab("UI/", "Portrait.prefab", GetPart<Transform>(Parts.PortraitPos5)).GetComponent<IconPortrait>());
			_resultIllustImage = this.GetPart<UISprite>(Parts.Illust);
			_resultRarityStar = this.GetPart<Transform>(Parts.RarityStarList);
			_resultName = this.GetPart<UILabel>(Parts.Name);
			_mixButton = this.GetPart<UIButton>(Parts.MixButton);
			_valueLabel = this.GetPart<UILabel>(Parts.ValueLabel);
			_iconSprite = this.GetPart<UISprite>(Parts.Icon);
		}
		
		/// <summary>
		/// Indexes 0 to 4 of the material, level and tier lists are read, so every recipe needs at
		/// least five entries in each.
		/// </summary>
		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			_mixInvenId.Clear();
			SpecialMixFixedSimpleData info = (SpecialMixFixedSimpleData)data;
			
			CreatureData material01Data = new CreatureData(-1, info._mixMaterial[0], info._requireCreatureLevel[0], 1, 0, info._requireUpgradeTier[0], 0,false,0, 0, 0, 0, 0, 0, 0, 0);
			CreatureData material02Data = new CreatureData(-1, info._mixMaterial[1], info._requireCreatureLevel[1], 1, 0, info._requireUpgradeTier[1], 0,false,0, 0, 0, 0, 0, 0, 0, 0);
			CreatureData material03Data = new CreatureData(-1, info._mixMaterial[2], info._requireCreatureLevel[2], 1, 0, info._requireUpgradeTier[2], 0,false,0, 0, 0, 0, 0, 0, 0, 0);
			CreatureData material04Data = new CreatureData(-1, info._mixMaterial[3], info._requireCreatureLevel[3], 1, 0, info._requireUpgradeTier[3], 0,false,0, 0, 0, 0, 0, 0, 0, 0);
			CreatureData material05Data = new CreatureData(-1, info._mixMaterial[4], info._requireCreatureLevel[4], 1, 0, info._requireUpgradeTier[4], 0,false,0, 0, 0, 0, 0, 0, 0, 0);
			
			_mixPortrait[0].SetPortrait(material01Data);
			_mixPortrait[1].SetPortrait(material02Data);
			_mixPortrait[2].SetPortrait(material03Data);
			_mixPortrait[3].SetPortrait(material04Data);
			_mixPortrait[4].SetPortrait(material05Data);
			
			// The delegate targets the private method by name. Its first parameter is preset to
			// the material's data, so each portrait opens its own creature.
			EventDelegate callback01 = new EventDelegate(this, "OpenCreaturePopup");
			callback01.parameters[0].value = material01Data;
			_mixPortrait[0].SetSlotCallFunc(callback01);
			
			EventDelegate callback02 = new EventDelegate(this, "OpenCreaturePopup");
			callback02.parameters[0].value = material02Data;
			_mixPortrait[1].SetSlotCallFunc(callback02);
			
			EventDelegate callback03 = new EventDelegate(this, "OpenCreaturePopup");
			callback03.parameters[0].value = material03Data;
			_mixPortrait[2].SetSlotCallFunc(callback03);
			
			EventDelegate callback04 = new EventDelegate(this, "OpenCreaturePopup");
			callback04.parameters[0].value = material04Data;
			_mixPortrait[3].SetSlotCallFunc(callback04);
			
			EventDelegate callback05 = new EventDelegate(this, "OpenCreaturePopup");
			callback05.parameters[0].value = material05Data;
			_mixPortrait[4].SetSlotCallFunc(callback05);
			
			string illustAtlasName = TableCreature.GetIllustAtlasName(info._mixResult);
			string illustName = TableCreature.GetIllustName(info._mixResult);
			Util.ATLAS.ChangeAtlasWithSprite(_resultIllustImage, illustAtlasName, illustName);
			
			int rarity = TableCreature.GetRarity(info._mixResult);
			// Only the child at rarity minus one stays active and gets the grade star image, e.g.
			// rarity 3 shows child 2. A rarity of 0, or one above the child count, hides them all.
			for(int i = 0; i < _resultRarityStar.childCount; ++i)
			{
				if(rarity == i + 1)
				{
					_resultRarityStar.GetChild(i).gameObject.SetActive(true);
					Util.GameContents.GetOneStarImgName(TableCreature.GetGradeType(info._mixResult), _resultRarityStar.GetChild(i));
				}
				else
				{
					_resultRarityStar.GetChild(i).gameObject.SetActive(false);
				}
			}

			_resultName.text = TableCreature.GetName(info._mixResult);
			
			for(int i = 0; i < info._mixMaterial.Count; ++i)
			{
				List<int> tmpMixInvenIdList = new List<int>();
				foreach (CreatureData creatureData in GSingleton<StorageUser>.instance.invenCreatures.Values)
				{
					// Ids already taken by earlier materials are skipped, so two slots asking for
					// the same creature need two distinct inventory creatures.
					if(creatureData.tableIndex == info._mixMaterial[i] && 
					   creatureData.level == info._requireCreatureLevel[i] &&
					   creatureData.upgradePlus == info._requireUpgradeTier[i] &&
					   false == _mixInvenId.Contains(creatureData.creatureId)
					)
					{
						tmpMixInvenIdList.Add(creatureData.creatureId);
					}
				}
				
				if(0 == tmpMixInvenIdList.Count)
				{
					// With no match, the slot's portrait is dimmed and its max-level icon hidden.
					_mixPortrait[i].EnablePortrait(false);
					_mixPortrait[i].EnableMaxLevelIcon(false);
				}
				else
				{
					// The first match is kept as a fallback. It is then replaced by the last match
					// that is unlocked and not in the current formation deck.
					_mixInvenId.Add(tmpMixInvenIdList[0]);
					int _index = _mixInvenId.Count - 1;
					foreach(int _id in tmpMixInvenIdList)
					{
						if(!GSingleton<StorageUser>.instance.GetCreatureDataAsNo(_id).isLock 
						   && !FormationDeck.current.IsInDeck(_id)
						)
						{
						   	_mixInvenId[_index] = _id;
						}
					}
				}
			}
			_iconSprite.spriteName  = Util.GameContents.GetItemTypeSpriteName(TableShop.GetBuyCostType(info._shopIndex), -1);
			_valueLabel.text = UI.AddThousandComma(TableShop.GetBuyCostAmount(info._shopIndex));
			
			// Fewer than five chosen ids means some material is missing, so mixing is disabled.
			if(_mixInvenId.Count < 5)
			{
				_mixButton.isEnabled = false;
			}
			else
			{
				_mixButton.isEnabled = true;
			}
		}
		
		/// <summary>
		/// Makes the mix button share the info button's onClick list, so a click on either runs
		/// SetCurrent and then func. It needs _mixButton from OnInitialize, so call it after
		/// SetSimpleInfo.
		/// </summary>
		public override void SetSimpleInfoFuncUnit (EventDelegate.Callback func)
		{
			base.SetSimpleInfoFuncUnit(func);
			
			_mixButton.onClick.Clear();
			_mixButton.onClick = _infoFuncButton.onClick;
		}
		
		private void OpenCreaturePopup(CreatureData data)
		{
			CreaturePopup popup = PopupBase.GetPopup(PopupUINo.CreaturePopup).GetComponent<CreaturePopup>();
			popup.OpenPopup(data, CreaturePopupStyle.LAYOUT_INFO);
		}
	}
	
	
	public class SpecialMixLimitedSimpleData : DataStructBase
	{
		public int							_no = 0;
		public List<int>					_mixMaterial = new List<int>();
		public string						_mixResultName = string.Empty;
		public MixRecipeType				_recipeType = MixRecipeType.None;
		public List<int>					_requireCreatureLevel = new List<int>();
		public List<int>					_requireUpgradeTier = new List<int>();
		public int							_mixResult = 0;
		public int							_shopIndex = 0;
		public System.DateTime				_startTime;
		public System.DateTime				_endTime;
		public System.TimeSpan				_remainTime;
		
		/// <summary>
		/// Times arrive as seconds since the Unix epoch and become local times; e.g. a startTime of
		/// 3600 is one hour past the epoch in UTC before conversion. remainTime becomes a span of
		/// about that many seconds, so 90 gives roughly 1 minute 30 seconds.
		/// </summary>
		public SpecialMixLimitedSimpleData(TableMixRecipeData data, long startTime, long endTime, long remainTime)
		{
			this._no = data.no;
			this._mixResultName = data.mixResultName;
			this._recipeType = data.recipeType;
			this._mixMaterial.AddRange(data.mixMaterialList);
			this._requireCreatureLevel.AddRange(data.requireCreatureLevelList);
			this._requireUpgradeTier.AddRange(data.requireUpgradeTierList);
			this._mixResult = data.mixResult;
			this._shopIndex = data.neededMixCost;
			
			System.DateTime time = 	new System.DateTime(1970,1,1,0,0,0,0);
			_startTime = time.AddSeconds(startTime).ToLocalTime();
			_endTime = time.AddSeconds(endTime).ToLocalTime();
			_remainTime = System.DateTime.Now.AddSeconds(remainTime) - System.DateTime.Now;
		}
	}
}
