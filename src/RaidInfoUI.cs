/*
 * Builds the raid information panel. RaidInfoUIGroup attaches a component to each child panel and
 * decides which panels to show from two things: whether the raid view has current raid data, and
 * that data's state (NotOpened, Summoning, Battle, CalculatingReward). Each child group reads
 * _raidview.curRaidData again in its own OpenUI and closes itself when there is no data or the
 * state is not one it handles. In Battle and CalculatingReward a button switches between the
 * assault and skill panels, and _curRaidInfoGroupUI tracks which one is showing.
 * RaidBattleStateUIGroup shows boss HP, a closing-time bar and the raid's date range, and
 * UpdateCloseTime redraws it from a TimeSpan supplied by the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using BestHTTP;
using SimpleJSON;
using static creatures.Response;
using creatures;
using RaidState = creatures.Response.RaidInfo.RaidState;

namespace Creatures
{
	/// <summary>
	/// Empty subclass that lets the waiting child be opened and closed through the UIBaseObject
	/// methods.
	/// </summary>
	public class RaidInfoWaitingState : UIBaseObject
	{

	}

	public class RaidInfoUIGroup : RaidViewUIGroup
	{
		/// <summary>
		/// Values index the list returned by UI.GetUIChildList and start at 1, so reordering
		/// members or children changes which object each field receives.
		/// </summary>
		private enum Child
		{
			Button_InfoSwitching = 1,
			RaidInfoBasic_Parent,
			RaidBossAbilityIconParent,
			RaidInfoAssault_Parent,
			RaidInfoSkill_Parent,
			RaidInfoNoRaid_Parent,
			LockState,
			EndState,
			WaitingState,
		}

		UIButton _btnRaidInfoSwitching;
		RaidInfoBasicUIGroup _raidInfoBasicUIGroup;
		RaidAbilityUIGroup _abilityUIGroup;
		RaidInfoAssaultUIGroup _raidInfoAssaultUIGroup;
		public RaidInfoAssaultUIGroup raidInfoAssaultUIGroup{ get{ return _raidInfoAssaultUIGroup; } }
		RaidInfoSkillUIGroup _raidInfoSkillUIGroup;
		RaidInfoNoRaid _raidInfoNoRaid;
		RaidInfoLockState _raidInfoLockState;
		RaidInfoEndState _raidInfoEndState;
		RaidInfoWaitingState _raidInfoWaitingState;
		/// <summary>
		/// Holds whichever of the assault or skill groups is showing, and OnClickSwitchingRaidInfo
		/// compares it by reference to pick the next one.
		/// </summary>
		UIBaseObject _curRaidInfoGroupUI;

		/// <summary>
		/// OnInit runs before activation, so the child components exist before anything can open
		/// this group.
		/// </summary>
		void Awake()
		{
			OnInit();
			gameObject.SetActive(true);
		}

		public override void OnInit()
		{
			base.OnInit();
			_btnRaidInfoSwitching = UI.GetUIChildList<UIButton>(gameObject)[(int)Child.Button_InfoSwitching];
			EventDelegate.Add(_btnRaidInfoSwitching.onClick, OnClickSwitchingRaidInfo);

			// Components are added at runtime rather than looked up on the children, so these
			// fields hold the newly created instances.
			_abilityUIGroup = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.RaidBossAbilityIconParent].AddComponent<RaidAbilityUIGroup>();
			_raidInfoBasicUIGroup = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.RaidInfoBasic_Parent].AddComponent<RaidInfoBasicUIGroup>();
			_raidInfoAssaultUIGroup = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.RaidInfoAssault_Parent].AddComponent<RaidInfoAssaultUIGroup>();
			_raidInfoSkillUIGroup = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.RaidInfoSkill_Parent].AddComponent<RaidInfoSkillUIGroup>();
			_raidInfoNoRaid = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.RaidInfoNoRaid_Parent].AddComponent<RaidInfoNoRaid>();
			_raidInfoLockState = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.LockState].AddComponent<RaidInfoLockState>();
			_raidInfoEndState = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.EndState].AddComponent<RaidInfoEndState>();
		    _raidInfoWaitingState = UI.GetUIChildList<GameObject>(gameObject)[(int)Child.WaitingState].AddComponent<RaidInfoWaitingState>();
        }

		/// <summary>
		/// Returns without changes when no raid view is bound. A state missing from the switch
		/// leaves every child as it was.
		/// </summary>
		public override void OpenUI(bool isApplyOpenStyle = true)
		{
            if (_raidview == null)
            {
                return;
            }

            // Without raid data, only the no-raid panel and the waiting overlay are shown, and the
            // switch button is hidden.
            if (_raidview.curRaidData == null)
            {
                _btnRaidInfoSwitching.gameObject.SetActive(false);

                _abilityUIGroup.CloseUI();
                _raidInfoBasicUIGroup.CloseUI();
                _raidInfoAssaultUIGroup.CloseUI();
                _raidInfoSkillUIGroup.CloseUI();
                _raidInfoNoRaid.OpenUI(isApplyOpenStyle);
                _raidInfoWaitingState.OpenUI(isApplyOpenStyle);
                _raidInfoLockState.CloseUI();
                _raidInfoEndState.CloseUI();
            }
            else
            {
                switch (_raidview.curRaidData.state)
                {
                    // NotOpened shows the no-raid panel with the lock overlay on top.
                    case RaidState.NotOpened:
                        _btnRaidInfoSwitching.gameObject.SetActive(false);

                        _abilityUIGroup.CloseUI();
                        _raidInfoBasicUIGroup.CloseUI();
                        _raidInfoAssaultUIGroup.CloseUI();
                        _raidInfoSkillUIGroup.CloseUI();
                        _raidInfoNoRaid.OpenUI(isApplyOpenStyle);
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.OpenUI(isApplyOpenStyle);
                        _raidInfoEndState.CloseUI();
                        break;
                    // Summoning shows the basic info, which opens with its default style, beside
                    // the no-raid panel, and hides the ability icons and both switchable panels.
                    case RaidState.Summoning:
                        _btnRaidInfoSwitching.gameObject.SetActive(false);

                        _abilityUIGroup.CloseUI();
                        _raidInfoBasicUIGroup.OpenUI();
                        _raidInfoAssaultUIGroup.CloseUI();
                        _raidInfoSkillUIGroup.CloseUI();
                        _raidInfoNoRaid.OpenUI(isApplyOpenStyle);
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.CloseUI();
                        _raidInfoEndState.CloseUI();
                        break;
                    case RaidState.Battle:
                        _btnRaidInfoSwitching.gameObject.SetActive(true);

                        _abilityUIGroup.OpenUI(isApplyOpenStyle);
                        _raidInfoBasicUIGroup.OpenUI();
                        // The selection resets to the assault panel on every open, so a skill view
                        // chosen earlier is not kept.
                        _curRaidInfoGroupUI = _raidInfoAssaultUIGroup;
                        _curRaidInfoGroupUI.OpenUI(isApplyOpenStyle);
                        _raidInfoSkillUIGroup.CloseUI();
                        _raidInfoNoRaid.CloseUI();
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.CloseUI();
                        _raidInfoEndState.CloseUI();
                        break;
                    // Same layout as Battle, with the end overlay added.
                    case RaidState.CalculatingReward:
                        _btnRaidInfoSwitching.gameObject.SetActive(true);

                        _abilityUIGroup.OpenUI(isApplyOpenStyle);
                        _raidInfoBasicUIGroup.OpenUI();
                        _curRaidInfoGroupUI = _raidInfoAssaultUIGroup;
                        _curRaidInfoGroupUI.OpenUI(isApplyOpenStyle);
                        _raidInfoSkillUIGroup.CloseUI();
                        _raidInfoNoRaid.CloseUI();
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.CloseUI();
                        _raidInfoEndState.OpenUI(isApplyOpenStyle);
                        break;
                }
            }
		}

		/// <summary>
		/// Uses the same state mapping as OpenUI but passes false to the overlays (true only for
		/// the waiting overlay). For NotOpened and Summoning only the overlays and the button
		/// change here; the lines after the switch handle the other panels.
		/// </summary>
		public override void RefreshUI()
		{   
            if(_raidview == null)
            {
                return;
            }
            
            if(_raidview.curRaidData == null)
            {
                _btnRaidInfoSwitching.gameObject.SetActive(false);

                _abilityUIGroup.CloseUI();
                _raidInfoBasicUIGroup.CloseUI();
                _raidInfoAssaultUIGroup.CloseUI();
                _raidInfoSkillUIGroup.CloseUI();
                _raidInfoNoRaid.OpenUI(false);
                _raidInfoWaitingState.OpenUI(true);
                _raidInfoLockState.CloseUI();
                _raidInfoEndState.CloseUI();
            }
            else
            {
                switch (_raidview.curRaidData.state)
                {
                    case RaidState.NotOpened:
                        _btnRaidInfoSwitching.gameObject.SetActive(false);

                        _raidInfoNoRaid.OpenUI(false);
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.OpenUI(false);
                        _raidInfoEndState.CloseUI();
                        break;
                    case RaidState.Summoning:
                        _btnRaidInfoSwitching.gameObject.SetActive(false);

                        _raidInfoNoRaid.OpenUI(false);
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.CloseUI();
                        _raidInfoEndState.CloseUI();
                        break;
                    case RaidState.Battle:
                        _btnRaidInfoSwitching.gameObject.SetActive(true);

                        _raidInfoNoRaid.CloseUI();
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.CloseUI();
                        _raidInfoEndState.CloseUI();
                        break;
                    case RaidState.CalculatingReward:
                        _btnRaidInfoSwitching.gameObject.SetActive(true);

                        _raidInfoNoRaid.CloseUI();
                        _raidInfoWaitingState.CloseUI();
                        _raidInfoLockState.CloseUI();
                        _raidInfoEndState.OpenUI(false);
                        break;
                }
            }

            // Each child's RefreshUI calls its own OpenUI, which checks the state again, so for
            // NotOpened the ability and basic groups close themselves, and for Summoning only the
            // ability icons stay visible.
            _abilityUIGroup.RefreshUI();
			_raidInfoBasicUIGroup.RefreshUI();
			// The selection resets to assault on every refresh, and the assault group closes
			// itself outside Battle and CalculatingReward. As a result, a refresh always drops
			// back from the skill view.
			_curRaidInfoGroupUI = _raidInfoAssaultUIGroup;
			_curRaidInfoGroupUI.OpenUI();
			_raidInfoSkillUIGroup.CloseUI();
		}

		/// <summary>
		/// Acts only in Battle and CalculatingReward. Passing the other group to CloseUI tells the
		/// base class which group replaces this one. With assault showing, one click shows skill
		/// and a second click returns to assault. If _curRaidInfoGroupUI is still null, nothing
		/// happens.
		/// </summary>
		public void OnClickSwitchingRaidInfo()
		{
			if(_raidInfoAssaultUIGroup == null || _raidInfoSkillUIGroup == null)
			{
				return;
			}

			if(_raidview.curRaidData == null)
			{
				return;
			}
			
			switch (_raidview.curRaidData.state)
            {
                case RaidState.Battle:
                case RaidState.CalculatingReward:
                    if (_curRaidInfoGroupUI == _raidInfoAssaultUIGroup)
                    {
                        _raidInfoAssaultUIGroup.CloseUI(_raidInfoSkillUIGroup);
                        _curRaidInfoGroupUI = _raidInfoSkillUIGroup;
                    }
                    else if (_curRaidInfoGroupUI == _raidInfoSkillUIGroup)
                    {
                        _raidInfoSkillUIGroup.CloseUI(_raidInfoAssaultUIGroup);
                        _curRaidInfoGroupUI = _raidInfoAssaultUIGroup;
                    }
                    break;
            }
        }
	}

	/// <summary>
	/// Shows the boss's ability icons, each with a button that opens a tooltip.
	/// </summary>
	public class RaidAbilityUIGroup : RaidViewUIGroup
	{
		List<UISprite> _abilitySpriteList = new List<UISprite>();
        List<UIButton> _abilityBtnList = new List<UIButton>();

		public override void OnInit()
		{
            base.OnInit();

            // Builds two parallel lists with one sprite and one button per direct child, so index
            // i refers to the same slot in both lists.
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                _abilitySpriteList.Add(UI.GetUIChildList<UISprite>(gameObject)[i]);
                _abilityBtnList.Add(UI.GetUIChildList<UIButton>(gameObject)[i]);
            }

            for (int i = 0; i < _abilitySpriteList.Count; ++i)
            {
                // All slots start hidden, and OpenUI enables only as many slots as the creature
                // has abilities.
                _abilitySpriteList[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < _abilitySpriteList.Count; ++i)
            {
                _abilityBtnList[i].onClick.Clear();
            }
		}

		/// <summary>
		/// Shows the icons in Summoning, Battle and CalculatingReward and closes the group in any
		/// other state or when there is no data.
		/// </summary>
		public override void OpenUI(bool isApplyOpenStyle = true)
		{
			if (_raidview.curRaidData == null)
			{
				CloseUI();
				return;
			}

			switch (_raidview.curRaidData.state)
			{
				case RaidState.Summoning:
				case RaidState.Battle:
				case RaidState.CalculatingReward:
				{
					// The ability count must not exceed the number of child slots, or the indexing
					// below throws. Slots past the count keep their earlier state.
					List<int> abilityIDList = TableCreature.GetAbilityList(_raidview.curRaidData.creatureTableID);
					for (int i = 0; i < abilityIDList.Count; ++i)
					{
						string iconName = TableCreatureSkill.GetDurationIconName(abilityIDList[i]);
						_abilitySpriteList[i].spriteName = TableCreatureSkill.GetDurationIconName(abilityIDList[i]);
                        _abilitySpriteList[i].gameObject.SetActive(true);

                        // The delegate names GlobalTooltip's TooltipOpen method by string, and its
                        // first parameter receives the tooltip text built below.
                        EventDelegate ed = new EventDelegate(MonoSingleton<GlobalTooltip>.instance, "TooltipOpen");
                        // The skill description is the format string. Placeholders {0}, {1} and
                        // {2} receive the level-1 value, multiplier and ratio, so a description of
                        // "Deals {0} damage" with a value of 50 becomes "Deals 50 damage".
                        string value = string.Format(TableCreatureSkill.GetDescription(abilityIDList[i]), Util.GameContents.GetSkillValue(abilityIDList[i], 1), Util.GameContents.GetSkillMulti(abilityIDList[i], 1), Util.GameContents.GetSkillRatio(abilityIDList[i], 1));
                        // Prefixes the skill name, giving text of the form "Name : Deals 50
                        // damage".
                        value = Util.Text.StringFormat(TableCreatureSkill.GetName(abilityIDList[i]), " : ", value);
                        ed.parameters[0].value = value;
                        EventDelegate.Add(_abilityBtnList[i].onClick, ed);
					}

					base.OpenUI(isApplyOpenStyle);
				}
				break;
				default:
					CloseUI();
				break;
			}
		}

		public override void RefreshUI()
		{   
			OpenUI();
		}
	}

	/// <summary>
	/// Shows the boss's name and level, element icon, race and illustration.
	/// </summary>
	public class RaidInfoBasicUIGroup : RaidViewUIGroup
	{
		UILabel _labelNameAndLevel;
		UISprite _sprElemental;
		UILabel _labelRaceType;
		UISprite _sprIllust;

		public override void OnInit()
		{
			base.OnInit();
			// Each index selects from a different typed child list, so these numbers depend on the
			// order of children of each type.
			_labelNameAndLevel = UI.GetUIChildList<UILabel>(gameObject)[1];
			_sprElemental = UI.GetUIChildList<UISprite>(gameObject)[2];
			_labelRaceType = UI.GetUIChildList<UILabel>(gameObject)[3];
			_sprIllust = UI.GetUIChildList<UISprite>(gameObject)[4];
			
			// Starts closed, and only OpenUI with Summoning, Battle or CalculatingReward data
			// shows it.
			CloseUI();
		}

		public override void OpenUI(bool isApplyOpenStyle = true)
		{
			if (_raidview.curRaidData == null)
			{
				CloseUI();
				return;
			}

			int tableID = _raidview.curRaidData.creatureTableID;
			int level = _raidview.curRaidData.creatureLevel;
			// Uses NGUI colour tags, so level 12 of a creature named X renders as "[f5d526]LV.12
			// [ffffff]X", with the level and the name in different colours.
			string nameAndLevelText = string.Format("[f5d526]LV.{0} [ffffff]{1}", level, TableCreature.GetName(tableID));
			ElementalType elementalType = TableCreature.GetElemental(tableID);
			switch (_raidview.curRaidData.state)
			{
				// Summoning fills in the text and element icon but hides the illustration.
				case RaidState.Summoning:
				{
					_labelNameAndLevel.text = nameAndLevelText;
					_sprElemental.spriteName = UIFindFileName.GetElementalIconFileName(elementalType);
					_labelRaceType.text = Localization.Get(TableCreature.GetRace(tableID).ToString());
					_sprIllust.enabled = false;

					base.OpenUI(isApplyOpenStyle);
				}
				break;
				// Battle and CalculatingReward also enable the illustration and switch it to the
				// creature's atlas and sprite.
				case RaidState.Battle:
                case RaidState.CalculatingReward:
                    {
						_labelNameAndLevel.text = nameAndLevelText;
						_sprElemental.spriteName = UIFindFileName.GetElementalIconFileName(elementalType);
						_labelRaceType.text = Localization.Get(TableCreature.GetRace(tableID).ToString());
						_sprIllust.enabled = true;
						string atlasName = TableCreature.GetIllustAtlasName(tableID);
						string spriteName = TableCreature.GetIllustName(tableID);
						Util.ATLAS.ChangeAtlasWithSprite(_sprIllust, atlasName, spriteName);
					
						base.OpenUI(isApplyOpenStyle);
					}
				break;
				default:
					CloseUI();
				break;
			}
		}

		public override void RefreshUI()
		{
			OpenUI();
		}
	}

    /// <summary>
    /// Shows the boss's animated portrait and up to four boss-move icons.
    /// </summary>
    public class RaidInfoAssaultUIGroup : RaidViewUIGroup
	{
		public Transform _animationPortraitParent;
		public AnimationPortrait _animationPortrait;

        public List<UISprite> _sprBossMoveList = new List<UISprite>();
        public List<UISprite> _sprBossMoveBgList = new List<UISprite>();

		/// <summary>
		/// Index 1 is the portrait parent, and indexes 2 to 5 are the four boss-move slots.
		/// </summary>
		private enum Child
		{
			AnimationPortraitParent = 1,
			BossMove_01,
			BossMove_02,
			BossMove_03,
			BossMove_04,
		}

		public override void OnInit()
		{
			base.OnInit();
			_animationPortraitParent = UI.GetUIChildList<Transform>(gameObject)[(int)Child.AnimationPortraitParent];

            UISprite tempSprBossMove = null;
            UISprite tempSprBossMoveBg = null;
            // Iterates i from 2 to 5, giving four slots in list order. Each slot's first transform
            // child must carry the background sprite.
            for(int i = (int)Child.BossMove_01; i <= (int)Child.BossMove_04; ++i)
            {
                tempSprBossMove = UI.GetUIChildList<UISprite>(gameObject)[i];
                tempSprBossMoveBg = tempSprBossMove.transform.GetChild(0).GetComponent<UISprite>();
                _sprBossMoveList.Add(tempSprBossMove);
                _sprBossMoveBgList.Add(tempSprBossMoveBg);
            }

			CloseUI();
		}

		public override void OpenUI(bool isApplyOpenStyle = true)
		{
			if (_raidview.curRaidData == null)
			{
				CloseUI();
				return;
			}

			switch (_raidview.curRaidData.state)
			{
				case RaidState.Battle:
				case RaidState.CalculatingReward:
				{
					// The portrait prefab is created only once, when the parent has no children.
					// Later opens reuse it and set it to the current raid's creature.
					if (_animationPortraitParent.childCount == 0)
					{
						_animationPortrait = ResourceLoader.CreatePrefab("UI/", "AnimationPortrait.prefab", _animationPortraitParent).GetComponent<AnimationPortrait>();
					}
					// Stays null if the parent already had a child before the first open, in which
					// case the portrait is not set.
					if (_animationPortrait != null)
					{
						// The CreatureData takes -1 as its first argument and the raid's creature
						// table ID and level, with fixed values for the rest.
						CreatureData pioneerData = new CreatureData(-1, _raidview.curRaidData.creatureTableID, _raidview.curRaidData.creatureLevel, 1, 0,0,0,false,0,0,0,0,0);
						_animationPortrait.SetPortrait(pioneerData);
					}

                    // Only the first four entries are used, because there are four slots. The
                    // three NotBossMove values hide a slot, and any other value is used as the
                    // sprite name through its enum name. Slots past the list's count keep their
                    // previous state.
                    List<BossMove> bossMoveList = TableRaidList.GetBossMovePatternSlotList(_raidview.curRaidData.raidTableID);
                    for(int i = 0; i < bossMoveList.Count; ++i)
                    {
                        if(i >= 4)
                        {
                            break;
                        }

                        if(bossMoveList[i] == BossMove.NotBossMove || bossMoveList[i] == BossMove.NotBossMove03 || bossMoveList[i] == BossMove.NotBossMove07)
                        {
                            _sprBossMoveList[i].enabled = false;
                            _sprBossMoveBgList[i].enabled = false;
                        }
                        else
                        {
                            _sprBossMoveList[i].enabled = true;
                            _sprBossMoveList[i].spriteName = bossMoveList[i].ToString();
                            _sprBossMoveBgList[i].enabled = true;
                        }
                    }
					
					base.OpenUI(isApplyOpenStyle);
				}
				break;
				default:
					CloseUI();
				break;
			}
		}

		/// <summary>
		/// Forwards to the base class, including the group to switch to.
		/// </summary>
		public override void CloseUI(UIBaseObject nextSwitchingUIGroup = null)
		{
			base.CloseUI(nextSwitchingUIGroup);
		}

		public override void RefreshUI()
		{
			OpenUI();
		}

		/// <summary>
		/// Does nothing until OpenUI has created the portrait.
		/// </summary>
		public void EnableAnimationPortrait()
		{
			if(_animationPortrait != null)
			{
				_animationPortrait.gameObject.SetActive(true);
			}
		}

		public void DisableAnimationPortrait()
		{
			if(_animationPortrait != null)
			{
				_animationPortrait.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the description of the boss creature's unit skill.
	/// </summary>
	public class RaidInfoSkillUIGroup : RaidViewUIGroup
	{
		public UILabel _labelSkillDesc;
		
		private enum Child
		{
			SkillDesc = 1,
		}

		public override void OnInit()
		{
			base.OnInit();
			_labelSkillDesc = UI.GetUIChildList<UILabel>(gameObject)[(int)Child.SkillDesc];
		}

		public override void OpenUI(bool isApplyOpenStyle = true)
		{
			if(_raidview.curRaidData == null)
            {
                CloseUI();
				return;
			}

			switch(_raidview.curRaidData.state)
			{
				case RaidState.Battle:
                case RaidState.CalculatingReward:
                    {
                        int skillID = TableCreature.GetUnitSkill(_raidview.curRaidData.creatureTableID);
                        // A skill ID of 0 or less leaves the previous text in the label.
                        if(skillID > 0)
                        {
                            _labelSkillDesc.text = TableCreatureSkill.GetDescription(skillID);
                        }
					
						base.OpenUI(isApplyOpenStyle);
					}
				break;
				default:
					CloseUI();
				break;
			}
		}
		
		public override void RefreshUI()
		{
			OpenUI();
		}
	}

	/// <summary>
	/// Shows boss HP, the closing-time bar and the raid's start-to-end date range.
	/// </summary>
	public class RaidBattleStateUIGroup : RaidViewUIGroup
	{
		UILabel _labelHP;
		UISlider _sliderHP;
		UILabel _labelCloseTime;
		UISlider _sliderCloseTime;
        UILabel _labelRaidLeftTime;
        
		public override void OnInit()
		{
			base.OnInit();
			_labelHP = UI.GetUIChildList<UILabel>(gameObject)[1];
			_sliderHP = UI.GetUIChildList<UISlider>(gameObject)[2];
			_labelCloseTime = UI.GetUIChildList<UILabel>(gameObject)[3];
			_sliderCloseTime = UI.GetUIChildList<UISlider>(gameObject)[4];
			_labelRaidLeftTime = UI.GetUIChildList<UILabel>(gameObject)[5];
            // The countdown label starts at all zeros until UpdateCloseTime writes a real value.
            _labelCloseTime.text = string.Format("00:00:00");
		}

		public override void OpenUI(bool isApplyOpenStyle = true)
		{
            if (_raidview.curRaidData == null)
            {
                CloseUI();
                return;
            }
			
            int hp = 0;
            // Unix epoch. The limited start and end times are seconds from this point. Because the
            // DateTime kind is Unspecified, ToLocalTime treats the value as UTC before converting
            // it.
            System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			switch(_raidview.curRaidData.state)
			{
				// Summoning hides HP and the closing-time bar and shows only the date range.
				case RaidState.Summoning:
				{
					_labelHP.gameObject.SetActive(false);
					_sliderHP.gameObject.SetActive(false);
					_labelCloseTime.gameObject.SetActive(false);
					_sliderCloseTime.gameObject.SetActive(false);
                    System.DateTime limitStartTime = startTime.AddSeconds(_raidview.curRaidData._raidInfo.limited_start_time).ToLocalTime();
                    System.DateTime limitEndTime = startTime.AddSeconds(_raidview.curRaidData._raidInfo.limited_end_time).ToLocalTime();
                    // Renders without zero padding as "year. month. day ~ year. month. day".
                    _labelRaidLeftTime.text = string.Format("{0}. {1}. {2} ~ {3}. {4}. {5}", limitStartTime.Year, limitStartTime.Month, limitStartTime.Day, limitEndTime.Year, limitEndTime.Month, limitEndTime.Day);

					base.OpenUI(isApplyOpenStyle);
				}
				break;
				case RaidState.Battle:
                case RaidState.CalculatingReward:
                    {
						_labelHP.gameObject.SetActive(true);
						_sliderHP.gameObject.SetActive(true);
						_labelCloseTime.gameObject.SetActive(true);
						_sliderCloseTime.gameObject.SetActive(true);
						// Maximum HP comes from the table for the creature and level. With
						// bossCurrentHP 2500 and hp 10000, the label reads "2500 / 10000" and the
						// slider is 0.25.
						hp = TableCreature.GetCreatureHP(_raidview.curRaidData.creatureTableID, _raidview.curRaidData.creatureLevel, 0, 0);
						_labelHP.text = Util.Text.StringFormat(_raidview.curRaidData.bossCurrentHP.ToString(), " / ", hp.ToString());
						_sliderHP.value = _raidview.curRaidData.bossCurrentHP / ((float)hp);
                        System.DateTime limitStartTime = startTime.AddSeconds(_raidview.curRaidData._raidInfo.limited_start_time).ToLocalTime();
                        System.DateTime limitEndTime = startTime.AddSeconds(_raidview.curRaidData._raidInfo.limited_end_time).ToLocalTime();
                        _labelRaidLeftTime.text = string.Format("{0}. {1}. {2} ~ {3}. {4}. {5}", limitStartTime.Year, limitStartTime.Month, limitStartTime.Day, limitEndTime.Year, limitEndTime.Month, limitEndTime.Day);

						base.OpenUI(isApplyOpenStyle);
					}
				break;
				default:
					CloseUI();
				break;
			}
		}

		public override void RefreshUI()
		{
			OpenUI();
		}

		/// <summary>
		/// Empties the closing-time bar and leaves the label unchanged.
		/// </summary>
		public void SetCloseTimeToZero()
		{
			_sliderCloseTime.value = 0.0f;
		}

		/// <summary>
		/// With no data this does nothing. In Battle it redraws the countdown, and in any other
		/// state, CalculatingReward included, it closes the whole group.
		/// </summary>
		public void UpdateCloseTime(System.TimeSpan span)
		{
            if (_raidview.curRaidData != null)
            {
				RaidState state = _raidview.curRaidData.state;

				switch(state)
				{
					case RaidState.Battle:
                    {
                        // A negative span leaves the label and bar unchanged, but the group is
                        // still reopened below.
                        if (span.TotalSeconds >= 0)
                        {
                            // A span of 1 h 5 min 9 s gives "01:05:09", and with a 7200-second
                            // limit the bar becomes 3909 / 7200, about 0.54.
                            _labelCloseTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
                            float raidTimeLimit = TableRaidList.GetRaidTimeLimit(_raidview.curRaidData.raidTableID);
                            _sliderCloseTime.value = (float)span.TotalSeconds / raidTimeLimit;
                        }

                        // Reopening on every update re-reads HP and the date range along with the
                        // countdown.
                        OpenUI(false);
                    }
					break;
					default:
						CloseUI();
					break;
				}
            }
		}
	}
}
