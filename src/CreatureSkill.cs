/*
 * Holds one creature's combat skill state: its active skill's energy gauge and stack count, its
 * leader skill, its guild ability skills, and the timed buffs and debuffs on it, together with the
 * effect objects and portrait UI that show them. Initialize reads skill ids and gauge limits from
 * the skill tables. Energy then arrives through the Charging methods, and UpdateSkillEnergy clamps
 * it, derives the stack count and refreshes the portrait. UseSkill spends one stack; for player
 * casts it runs a coroutine that waits out the skill and any death or revive presentation, then
 * settles the combat result. Static helpers run these steps over the blue or red team lists in
 * GameHandler.data, mostly for the team whose turn it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using creatures;

namespace Creatures
{
	/// <summary>
	/// Awake stores this instance in the inherited _creatureSkill field, and the rest of the class
	/// reads its creature's data and activation through the base accessors.
	/// </summary>
	public class CreatureSkill : CreatureBase
	{
		/// <summary>
		/// -1 means the creature has no leader skill; Initialize skips the leader table lookups for
		/// it and UseLeaderSkill returns without casting.
		/// </summary>
		int _skillIdLeader = -1;
		public bool isEnableGuildAbilitySkill
		{
			get { return _isEnableGuildAbilitySkill; }
		}
		/// <summary>
		/// Reports whether the updater currently holds a leader skill (its skillId is not -1),
		/// which can differ from whether this creature owns one in _skillIdLeader.
		/// </summary>
		public bool isApplyLeaderSkill
		{
			get
			{
				if(_leaderSkillUpdater.skillId == -1) return false;
				else return true;
			}
		}
		public bool isCharged
		{
			get { return _isCharged; }
		}
		public int skillIdLeader
		{
			get { return _skillIdLeader; }
			set { _skillIdLeader = value; }
		}
		RaceType _targetRaceLeader;
		public RaceType targetRaceLeader
		{
			get { return _targetRaceLeader; }
			set { _targetRaceLeader = value; }
		}
		ElementalType _targetElementalLeader;
		public ElementalType targetElementalLeader
		{
			get { return _targetElementalLeader; }
			set { _targetElementalLeader = value; }
		}
		/// <summary>
		/// -1 means no active skill; UpdateSkillEnergy, ShowSkillRange, UseSkill, the IsEnable
		/// checks and the effect getters all return early or an empty value on it.
		/// </summary>
		int _skillId = -1;
		public int skillId
		{
			get { return _skillId; }
			set { _skillId = value; }
		}
		/// <summary>
		/// -1 means the skill has no duel variant; PlayerUseSkillCoroutine, UseSkill and
		/// UseChargedSkill branch on this value.
		/// </summary>
		int _skillIdDuel = -1;
		public int skillIdDuel
		{
			get { return _skillIdDuel; }
			set { _skillIdDuel = value; }
		}
		int _skillLevel = 1;
		public int skillLevel
		{
			get { return _skillLevel; }
			set { _skillLevel = value; }
		}
		int _skillUpgradeLevel = 1;
		public int skillUpgradeLevel
		{
			get { return _skillUpgradeLevel; }
			set { _skillUpgradeLevel = value; }
		}
		public float skillEnergy
		{
			get { return _skillEnergy; }
			set { _skillEnergy = value; }
		}
		public float skillMaxEnergy
		{
			get { return _skillMaxEnergy; }
			set { _skillMaxEnergy = value; }
		}
		public int skillStackCount
		{
			get { return _skillStackCount; }
			set { _skillStackCount = value; }
		}
		public int skillMaxStackCount
		{
			get { return _skillMaxStackCount; }
			set { _skillMaxStackCount = value; }
		}
		/// <summary>
		/// Filled from the leader skill's table row by Initialize and
		/// UpdateLeaderSkillDataByEditor.
		/// </summary>
		int _activeCombo;
		public int activeCombo
		{
			get { return _activeCombo; }
			set { _activeCombo = value; }
		}
		int _activeComboByGuildAbility;
		public int activeComboByGuildAbility
		{
			get { return _activeComboByGuildAbility; }
			set { _activeComboByGuildAbility = value; }
		}
		ActiveType _skillActiveType;
		public ActiveType skillActiveType
		{
			get { return _skillActiveType; }
		}
		/// <summary>
		/// Total energy across all stacks. UpdateSkillEnergy keeps it between 0 and _skillMaxEnergy
		/// * _skillMaxStackCount and counts each full _skillMaxEnergy in it as one stack.
		/// </summary>
		float _skillEnergy;
		/// <summary>
		/// Energy before the latest change. UpdateSkillEnergy prints the difference as a popup
		/// whenever the two differ, so callers set this equal to _skillEnergy beforehand to hide a
		/// change, or afterwards so a later update does not print it again.
		/// </summary>
		float _skillEnergyPrev;
		/// <summary>
		/// Pending gain from attack events. The attack-based Charging methods only add to it;
		/// ChargingEnergyByTurn is the one place it is added to _skillEnergy and reset to 0, so
		/// those gains show up at the next turn charge.
		/// </summary>
		float _gainEnergy;
		float _skillMaxEnergy;
		int _skillStackCount;
		int _skillMaxStackCount;
		/// <summary>
		/// Set when a Charge-type skill is cast and cleared by the non-duel path of
		/// UseChargedSkill; while it is set, ShowSkillRange, UseSkill and IsEnableUseSkill refuse.
		/// </summary>
		bool _isCharged;
		LeaderSkillUpdater _leaderSkillUpdater = new LeaderSkillUpdater();
		public LeaderSkillUpdater leaderSkillUpdater
		{
			get { return _leaderSkillUpdater; }
		}
        List<BuffSkill> _buffSkills = new List<BuffSkill>();
		public List<BuffSkill> buffSkills
		{
			get { return _buffSkills; }
		}
		/// <summary>
		/// Scratch list reused to collect entries for removal, so _buffSkills is never changed
		/// while it is being walked by index.
		/// </summary>
		List<BuffSkill> _completeBuffSkills = new List<BuffSkill>();
		/// <summary>
		/// Created when a Charge skill is cast, attached to the creature's jump transform, and
		/// destroyed when the charged skill fires in UseChargedSkill.
		/// </summary>
		GameObject _chargingEffect;
		/// <summary>
		/// One effect object per visual kind. Each is created by the first buff of its kind and
		/// reused by later ones, then destroyed when the matching duration sum reaches zero or all
		/// buffs are released.
		/// </summary>
		GameObject _buffEffectObject;
		GameObject _debuffEffectObject;
		GameObject _moveRestrictionEffect;
		GameObject _stunEffectObject;
		GameObject _bindEffectObject;
        GameObject _barrierEffectObject;
        InGameCreatureStateViewer _creatureStateViewer;
		InGamePortrait _portrait;
		public InGamePortrait portrait
		{
			get { return _portrait; }
		}

		/// <summary>
		/// Range marks for a pending charged skill; HideChargingSkillRange fades each one out and
		/// empties the list.
		/// </summary>
		List<SkillRangeMark> _chargingSkillRangeList = new List<SkillRangeMark>();
		public List<SkillRangeMark> chargingSkillRangeList
		{
			get { return _chargingSkillRangeList; }
		}
		int _chargingSkillTileId = -1;
		public int chargingSkillTileId
		{
			get { return _chargingSkillTileId; }
			set { _chargingSkillTileId = value; }
		}
		/// <summary>
		/// Guild ability skills split by whether the ability is equipped. Both lists are cast,
		/// updated and cancelled the same way; lookups search the equipped list first.
		/// </summary>
		List<GuildAbilitySkillData> _equipGuildAbilitySkillDataList = new List<GuildAbilitySkillData>();
		List<GuildAbilitySkillData> _nonequipGuildAbilitySkillDataList = new List<GuildAbilitySkillData>();
		List<int> _userBuffSkillList = new List<int>();

		// 벤치마킹
		Stopwatch _stopwatch = new Stopwatch();
		
		/// <summary>
		/// Set by UseGuildAbilitySkill and cleared only by CancelGuildAbilitySkillForHP. While it
		/// is false, UpdateGuildAbilitySkill and both guild cancel methods do nothing.
		/// </summary>
		bool _isEnableGuildAbilitySkill;

		/// <summary>
		/// Disposes each active BuffSkill and drops the list entries, clears references to UI and
		/// range marks, and destroys any live effect object before handing over to the base class.
		/// </summary>
		void OnDestroy()
		{
			_chargingEffect = null;
			_leaderSkillUpdater = null;

			int i = 0;
			for(i = 0; i < _buffSkills.Count; i++)
			{
				_buffSkills[i].Dispose();
				_buffSkills[i] = null;
			}
			
			for(i = 0; i < _completeBuffSkills.Count; i++)
			{
				_completeBuffSkills[i] = null;
			}
			_buffSkills.Clear();
			_completeBuffSkills.Clear();

			for(i = 0; i < _chargingSkillRangeList.Count; i++)
			{
				_chargingSkillRangeList[i] = null;
			}
			_chargingSkillRangeList.Clear();
			_chargingSkillRangeList = null;
			
			_creatureStateViewer = null;
			_portrait = null;
			
			if(null != _buffEffectObject)
			{
				Destroy(_buffEffectObject);
				_buffEffectObject = null;
			}
			
			if(null != _debuffEffectObject)
			{
				Destroy(_debuffEffectObject);
				_debuffEffectObject = null;
			}
			
			if(null != _moveRestrictionEffect)
			{
				Destroy(_moveRestrictionEffect);
				_moveRestrictionEffect = null;
			}
			
			if(null != _stunEffectObject)
			{
				Destroy(_stunEffectObject);
				_stunEffectObject = null;
			}
			
			if(null != _bindEffectObject)
			{
				Destroy(_bindEffectObject);
				_bindEffectObject = null;
			}
			
			if(null != _barrierEffectObject)
			{
				Destroy(_barrierEffectObject);
				_barrierEffectObject = null;
			}
			
			base.OnDestroy();
		}

		/// <summary>
		/// Registers this component with the base class before any other callback runs, so base
		/// accessors can reach the skill component.
		/// </summary>
		void Awake()
		{
			_creatureSkill = this;
		}

		/// <summary>
		/// Big bosses only get a boss portrait, which is created hidden; their skill ids stay at
		/// -1. Every other creature loads its leader skill, unit skill, levels and gauge limits
		/// from the tables, picks a portrait slot by formation, and ends with UpdateSkillEnergy so
		/// the stack count and portrait match the starting energy.
		/// </summary>
		public void Initialize()
		{
			// 보스는 스킬은 없이 포트레이트만 생성함.
			if(IsBigBoss())
			{
				GameHandler.dungeonUI.OpenBossPortrait(GetCreatureGameData());
				GameHandler.dungeonUI.bossPortrait.gameObject.SetActive(false);
			}
			else
			{
				// 리더 스킬 설정
				_skillIdLeader = TableCreature.GetLeaderSkill(GetCreatureGameData().tableIndex);
				if(-1 != _skillIdLeader)
				{
					_targetRaceLeader = TableCreatureSkill.GetTargetRace(_skillIdLeader);
					_targetElementalLeader = TableCreatureSkill.GetTargetElemental(_skillIdLeader);
					_activeCombo = TableCreatureSkill.GetActiveCombo(_skillIdLeader);
				}
				
				// The unit skill id is read before the duel lookup because the duel id comes from
				// that skill's row.
				_skillId = TableCreature.GetUnitSkill(GetCreatureGameData().tableIndex);
				// The duel id is only looked up for positive skill ids; for 0 or -1, _skillIdDuel
				// keeps its earlier value, which is -1 on a fresh component.
				if(_skillId > 0)
					_skillIdDuel = TableCreatureSkill.GetDuelSkillEffNo(_skillId);
				
				_skillLevel = GetCreatureGameData().skillLevel;
				_skillUpgradeLevel = GetCreatureGameData().skillUpgradeLevel;
				
				if(-1 != _skillId)
				{
					_skillActiveType = TableCreatureSkill.GetActivePoint(_skillId);
					_skillMaxEnergy = TableCreatureSkill.GetMaxEnergy(_skillId);
					_skillMaxStackCount = TableCreatureSkill.GetMaxEnergyStackCount(_skillId);
					// When the rule pre-charges this creature's team, the gauge starts full. For
					// example, a max energy of 100 with 3 stacks gives 300, which
					// UpdateSkillEnergy turns into 3 stacks. Otherwise energy keeps its earlier
					// value, 0 on a fresh component.
					if(GameHandler.rule._isEnableSkillChargingBlueTeam
					   && GetCreatureGameData().teamSide == TeamEnum.BlueTeam)
					{
						_skillEnergy = _skillMaxEnergy * _skillMaxStackCount;
					}
					
					if(GameHandler.rule._isEnableSkillChargingRedTeam
					   && GetCreatureGameData().teamSide == TeamEnum.RedTeam)
					{
						_skillEnergy = _skillMaxEnergy * _skillMaxStackCount;
					}
				}
				
				// The portrait slot is indexed by formation. Enemies use the enemy row; test
				// enemies and the NPC types get no portrait, so every portrait call later skips
				// them; all other types use the user row.
				switch(GetCreatureGameData().creatureType)
				{
				case CreatureType.Enemy:
					_portrait = GameHandler.dungeonUI.enemyPortraits[(int)GetCreatureGameData().formation];
					break;
					
				case CreatureType.TestEnemy:
				case CreatureType.NormalNPC:
				case CreatureType.DivdeNPC:
					break;
					
				default:
					_portrait = GameHandler.dungeonUI.userPortraits[(int)GetCreatureGameData().formation];
					break;
				}
				
				// Registers the portrait's click handler only when a portrait was assigned.
				if(null != _portrait)
				{
					_portrait.gameObject.SetActive(true);
					_portrait.SetPortrait(this);
					GameHandler.dungeonUI.SetClickUserPortratFunc(_portrait);
				}
				
				UpdateSkillEnergy();
			}
		}

		/// <summary>
		/// Runs only when the stored user has a guild id and guild data. Each attack or defence
		/// ability becomes a GuildAbilitySkillData holding the ability's table skill id and level,
		/// filed by whether equipAbilityList contains it. The lists are not cleared here, so each
		/// call appends another entry per ability.
		/// </summary>
		public void InitializeGuildBuffSkill()
		{
			if(GSingleton<StorageUser>.instance.guildId > 0 && null != GSingleton<StorageUser>.instance.guildData)
			{
				int abilityIndex = -1;
				int abilityLv = 0;
				foreach(KeyValuePair<int, int> guildAbilityData in GSingleton<StorageUser>.instance.guildData.guildAbilityList)
				{
					abilityIndex = guildAbilityData.Key;
					abilityLv = guildAbilityData.Value;
					
					GuildAbilityType guildAbilityType = TableGuildAbility.GetAbilityType(abilityIndex);
					if(GuildAbilityType.AttackAbility == guildAbilityType ||
					   GuildAbilityType.DefenceAbility == guildAbilityType)
					{
						if(GSingleton<StorageUser>.instance.guildData.equipAbilityList.Contains(abilityIndex))
						{
							GuildAbilitySkillData guildAbilitySkillData = new GuildAbilitySkillData();
							guildAbilitySkillData._skillId = TableGuildAbility.GetGuildAbilityIndex(abilityIndex);
							guildAbilitySkillData._skillLevel = abilityLv;
							_equipGuildAbilitySkillDataList.Add(guildAbilitySkillData);
						}
						else
						{
							GuildAbilitySkillData guildAbilitySkillData = new GuildAbilitySkillData();
							guildAbilitySkillData._skillId = TableGuildAbility.GetGuildAbilityIndex(abilityIndex);
							guildAbilitySkillData._skillLevel = abilityLv;
							if(!_equipGuildAbilitySkillDataList.Contains(guildAbilitySkillData))
								_nonequipGuildAbilitySkillDataList.Add(guildAbilitySkillData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing in BattleField and ChallengeArena regions; everywhere else, every blue team
		/// creature casts its guild skills.
		/// </summary>
		public static void UseGuildAbilitySkillMyTeam()
		{
			if(RegionType.BattleField == GameHandler.data.regionType
			   || RegionType.ChallengeArena == GameHandler.data.regionType)
			{
				return;
			}

			for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
			{
				GameHandler.data.blueTeamCreatures[i].GetCreatureskill().UseGuildAbilitySkill();
			}
		}

		/// <summary>
		/// Returns false in BattleField and ChallengeArena and outside the blue team's turn.
		/// Otherwise it updates every blue creature without stopping early and returns true if any
		/// of them reported a change.
		/// </summary>
		public static bool UpdateGuildAbilitySkillMyTeam()
		{
			if(RegionType.BattleField == GameHandler.data.regionType
			   || RegionType.ChallengeArena == GameHandler.data.regionType)
			{
				return false;
			}

			bool result = false;
			if(TeamEnum.BlueTeam == GameHandler.data.currentTeam)
			{
				for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					if(GameHandler.data.blueTeamCreatures[i].GetCreatureskill().UpdateGuildAbilitySkill())
					{
						result = true;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Dead creatures cast nothing and leave the flag unset. Otherwise the flag is set first
		/// and each guild skill is cast from the creature's first tile, equipped ones before the
		/// rest.
		/// </summary>
		public void UseGuildAbilitySkill()
		{
			if(0 == GetCreatureActivation().GetCreatureHp())
				return;
			
			_isEnableGuildAbilitySkill = true;

			for(int i = 0; i < _equipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _equipGuildAbilitySkillDataList[i];
				GameHandler.skill.UseGuildAbilitySkill(GetCreatureActivation(),
                                                       GetCreatureGameData().tileIndexArray[0],
                                                       guildAbilitySkillData._skillId,
                                                       guildAbilitySkillData._skillLevel);
             }

			for(int i = 0; i < _nonequipGuildAbilitySkillDataList.Count; i++)
            {
				GuildAbilitySkillData guildAbilitySkillData = _nonequipGuildAbilitySkillDataList[i];
				GameHandler.skill.UseGuildAbilitySkill(GetCreatureActivation(),
                                                       GetCreatureGameData().tileIndexArray[0],
                                                       guildAbilitySkillData._skillId,
                                                       guildAbilitySkillData._skillLevel);
			}
        }

		/// <summary>
		/// Returns the level of the first entry with this id, equipped list first; 0 when no entry
		/// matches.
		/// </summary>
		public int GetGuildAbilitySkillLevel(int skillId)
		{
			for(int i = 0; i < _equipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _equipGuildAbilitySkillDataList[i];
				if(skillId == guildAbilitySkillData._skillId)
					return guildAbilitySkillData._skillLevel;
			}
			
			for(int i = 0; i < _nonequipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _nonequipGuildAbilitySkillDataList[i];
				if(skillId == guildAbilitySkillData._skillId)
					return guildAbilitySkillData._skillLevel;
			}
			
			return 0;
		}

		/// <summary>
		/// Only the equipped list is searched, so an unequipped ability with the same id returns
		/// false.
		/// </summary>
		public bool IsEquipGuildAbilitySkill(int skillId)
		{
			for(int i = 0; i < _equipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _equipGuildAbilitySkillDataList[i];
				if(skillId == guildAbilitySkillData._skillId)
				   return true;
			}

			return false;
		}

		/// <summary>
		/// Every guild skill is updated even after one reports true. The result is true if any
		/// UpdateBuffValuePerTurn call returned true.
		/// </summary>
		bool UpdateGuildAbilitySkill()
		{
			if(!_isEnableGuildAbilitySkill)
				return false;

			if(0 == GetCreatureActivation().GetCreatureHp())
				return false;

			bool result = false;
			for(int i = 0; i < _equipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _equipGuildAbilitySkillDataList[i];
				// Guild skills have no duel variant, so -1 is passed for the duel id.
				if(GameHandler.skill.UpdateBuffValuePerTurn(GetCreatureActivation(), guildAbilitySkillData._skillId, -1, guildAbilitySkillData._skillLevel, 0, 0))
					result = true;
			}

			for(int i = 0; i < _nonequipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _nonequipGuildAbilitySkillDataList[i];
				if(GameHandler.skill.UpdateBuffValuePerTurn(GetCreatureActivation(), guildAbilitySkillData._skillId, -1, guildAbilitySkillData._skillLevel, 0, 0))
					result = true;
			}

			return result;
		}

		/// <summary><para>증가한 HP값만큼 길드 버프스킬 효과를 제거합니다.</para> <para>HP를 회복할 때 수치를 참고합니다.</para></summary>
		public void CancelGuildAbilitySkillForHP()
		{
			// Clearing the flag below makes a later CancelGuildAbilitySkillForHPGauge return at
			// once. Releasing both the gauge and HP parts therefore needs the gauge variant to run
			// before this one.
			if(RegionType.BattleField == GameHandler.data.regionType
			   || RegionType.ChallengeArena == GameHandler.data.regionType)
				return;

			if(!_isEnableGuildAbilitySkill)
				return;

			_isEnableGuildAbilitySkill = false;

			for(int i = 0; i < _equipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _equipGuildAbilitySkillDataList[i];
				GameHandler.skill.ReleaseBuffSkillValueForHP(GetCreatureActivation(), guildAbilitySkillData._skillId, -1, guildAbilitySkillData._skillLevel, 0);
			}

			for(int i = 0; i < _nonequipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _nonequipGuildAbilitySkillDataList[i];
				GameHandler.skill.ReleaseBuffSkillValueForHP(GetCreatureActivation(), guildAbilitySkillData._skillId, -1, guildAbilitySkillData._skillLevel, 0);
			}
			// After the per-skill release, the creature's accumulated guild buff data is reset as
			// well.
			GetCreatureGameData().buffDataGuild.ResetData();
		}

		/// <summary><para>길드 버프스킬이 끼치는 영향을 제거합니다.</para> <para>Gauge값을 회복할 때 수치를 참고합니다.</para></summary>
		public void CancelGuildAbilitySkillForHPGauge()
		{
			if(RegionType.BattleField == GameHandler.data.regionType
			   || RegionType.ChallengeArena == GameHandler.data.regionType)
				return;

			// Unlike the HP variant, this leaves the flag set and buffDataGuild untouched, so
			// UpdateGuildAbilitySkill keeps running afterwards.
			if(!_isEnableGuildAbilitySkill)
				return;

			for(int i = 0; i < _equipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _equipGuildAbilitySkillDataList[i];
				GameHandler.skill.ReleaseBuffSkillValueForHPGauge(GetCreatureActivation(), guildAbilitySkillData._skillId, -1);
			}

			for(int i = 0; i < _nonequipGuildAbilitySkillDataList.Count; i++)
			{
				GuildAbilitySkillData guildAbilitySkillData = _nonequipGuildAbilitySkillDataList[i];
				GameHandler.skill.ReleaseBuffSkillValueForHPGauge(GetCreatureActivation(), guildAbilitySkillData._skillId, -1);
			}
		}

		/// <summary>
		/// TeamEnum.None covers both teams, blue first. Only Front-formation creatures are asked,
		/// and UseLeaderSkill checks formation again together with its other conditions.
		/// </summary>
		public static void UseLeaderSkillForTeam(TeamEnum teamSide = TeamEnum.None)
		{
			if(TeamEnum.None == teamSide)
			{
				for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					CreatureActivatior target = GameHandler.data.blueTeamCreatures[i];
					if(Formation.Front != target.GetCreatureGameData().formation)
						continue;

					target.GetCreatureskill().UseLeaderSkill();
				}

				for(int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
				{
					CreatureActivatior target = GameHandler.data.redTeamCreatures[i];
					if(Formation.Front != target.GetCreatureGameData().formation)
						continue;

					target.GetCreatureskill().UseLeaderSkill();
				}
			}
			else if(TeamEnum.BlueTeam == teamSide)
			{
				for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					CreatureActivatior target = GameHandler.data.blueTeamCreatures[i];
					if(Formation.Front != target.GetCreatureGameData().formation)
						continue;

					target.GetCreatureskill().UseLeaderSkill();
				}
			}
			else if(TeamEnum.RedTeam == teamSide)
			{
				for(int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
				{
					CreatureActivatior target = GameHandler.data.redTeamCreatures[i];
					if(Formation.Front != target.GetCreatureGameData().formation)
						continue;

					target.GetCreatureskill().UseLeaderSkill();
				}
			}
		}

		/// <summary>
		/// Only the team whose turn it is gets updated; with any other currentTeam, nothing is
		/// updated and the result is false.
		/// </summary>
		public static bool UpdateAllLeaderSkill()
		{
			bool result = false;
			if(TeamEnum.BlueTeam == GameHandler.data.currentTeam)
			{
				for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					if(GameHandler.data.blueTeamCreatures[i].GetCreatureskill().UpdateLeaderSkill())
						result = true;
				}
			}
			else if(TeamEnum.RedTeam == GameHandler.data.currentTeam)
			{
				for(int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
				{
					if(GameHandler.data.redTeamCreatures[i].GetCreatureskill().UpdateLeaderSkill())
						result = true;
				}
			}

			return result;
		}

		/// <summary><para>증가한 HP값만큼 리더스킬 효과를 제거합니다.</para> <para>HP를 회복할 때 수치를 참고합니다.</para></summary>
		public static void CancelLeaderSkillAllTeam(TeamEnum teamSide)
		{
			// Any side other than BlueTeam, None included, is handled as the red team. The
			// per-creature cancels act only for Front creatures, and each such creature releases
			// the updater of every creature on its team.
			if(TeamEnum.BlueTeam == teamSide)
			{
				for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					GameHandler.data.blueTeamCreatures[i].GetCreatureskill().CancelLeaderSkillForHP();
					GameHandler.data.blueTeamCreatures[i].GetCreatureskill().CancelLeaderSkillForHPGauge();
				}
			}
			else
			{
				for(int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
				{
					GameHandler.data.redTeamCreatures[i].GetCreatureskill().CancelLeaderSkillForHP();
					GameHandler.data.redTeamCreatures[i].GetCreatureskill().CancelLeaderSkillForHPGauge();
				}
			}
		}

		/// <summary>
		/// The creature must be in Front formation, own a leader skill, not be a Friend type and be
		/// alive. After the cast, the leader skill UI is refreshed for its whole team.
		/// </summary>
		public void UseLeaderSkill()
		{
			if(Formation.Front != GetCreatureGameData().formation)
				return;

			if(_skillIdLeader == -1)
				return;
			
			if(GetCreatureGameData().creatureType == CreatureType.Friend)
				return;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			GameHandler.skill.UseLeaderSkill(GetCreatureActivation(),
			                                 GetCreatureGameData().tileIndexArray[0],
			                                 _skillIdLeader);

			SetLeaderSkillUIForTeam(GetCreatureGameData().teamSide);
		}
		
		/// <summary>
		/// Returns whatever the updater reports for this turn's leader skill processing.
		/// </summary>
		public bool UpdateLeaderSkill()
		{
			return _leaderSkillUpdater.UpdateLeaderSkill();
		}

		public void AddLeaderSkillToUpdater(int skillId)
		{
			_leaderSkillUpdater.AddSkill(GetCreatureActivation(), skillId);
		}

		/// <summary>
		/// Only a Front-formation creature acts. It releases the HP part of the leader skill from
		/// every teammate's updater and resets each teammate's buffDataLeader.
		/// </summary>
		public void CancelLeaderSkillForHP()
		{
			if(Formation.Front != GetCreatureGameData().formation)
				return;

			List<CreatureActivatior> teamlist = GameHandler.data.GetTeamList(GetCreatureGameData().teamSide);
			for(int i = 0; i < teamlist.Count; i++)
			{
				teamlist[i].GetCreatureskill()._leaderSkillUpdater.ReleaseLeaderSkillForHP();
				teamlist[i].GetCreatureGameData().buffDataLeader.ResetData();
			}
		}

		/// <summary>
		/// Same team-wide release for the gauge part. This variant also refreshes the team's leader
		/// skill UI, which the HP variant does not.
		/// </summary>
		public void CancelLeaderSkillForHPGauge()
		{
			if(Formation.Front != GetCreatureGameData().formation)
				return;

			List<CreatureActivatior> teamlist = GameHandler.data.GetTeamList(GetCreatureGameData().teamSide);
			for(int i = 0; i < teamlist.Count; i++)
			{
				teamlist[i].GetCreatureskill()._leaderSkillUpdater.ReleaseLeaderSkillForHPGauge();
			}
			
			SetLeaderSkillUIForTeam(GetCreatureGameData().teamSide);
		}
		
		/// <summary>
		/// Creatures without a portrait, such as NPCs and bosses, are skipped.
		/// </summary>
		public void SetLeaderSkillUI()
		{
			if(null != _portrait)
				_portrait.SetLeaderSkillStateUI();
		}
		
		void SetLeaderSkillUIForTeam(TeamEnum teamSide)
		{
			if(TeamEnum.BlueTeam == teamSide)
			{
				foreach(CreatureActivatior creature in GameHandler.data.blueTeamCreatures)
				{
					creature.GetCreatureskill().SetLeaderSkillUI();
				}
			}
			else
			{
				foreach(CreatureActivatior creature in GameHandler.data.redTeamCreatures)
				{
					creature.GetCreatureskill().SetLeaderSkillUI();
				}
			}
		}

		/// <summary>
		/// Shows nothing for creatures without a skill, outside their team's turn, when dead, or
		/// while a charged skill is waiting. Charge skills draw the range from the creature's first
		/// tile. Passing false marks a player cast in progress through isCastingSkill.
		/// </summary>
		public void ShowSkillRange(bool isAIState)
		{
			if(-1 == skillId)
				return;

			if(GameHandler.data.currentTeam != GetCreatureGameData().teamSide)
				return;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			if(_isCharged)
				return;
			
			if(_skillActiveType == ActiveType.Charge)
			{
				GameHandler.skillEffect.ShowAttackerSkillRangeDirectionCharged(GetCreatureActivation(),
				                                                               GetCreatureGameData().tileIndexArray[0]);
			}
			else
			{
				GameHandler.skillEffect.ShowAttackerSkillRangeDirection(GetCreatureActivation());
			}
			
			if(!isAIState)
			{
				GameHandler.data.isCastingSkill = true;
			}
		}

		/// <summary>
		/// Charge skills clear their own range marks; other skills clear every range mark. Either
		/// way, the creature's current tile mark is then hidden.
		/// </summary>
		public void HideSkillRange()
		{
			if(_skillActiveType == ActiveType.Charge)
			{
				HideChargingSkillRange();
			}
			else
			{
				GameHandler.skillEffect.HideAllSkillRangeMark(true);
			}

			GameHandler.direction.ShowCurrentTileMark(GetCreatureGameData().tileIndexArray[0], false);
		}

		/// <summary>
		/// Replaces the active skill and adds one stack's worth of energy so UseSkill's stack check
		/// passes; the new skill keeps the current _skillMaxEnergy. Below the cap the spend cancels
		/// the addition. At the cap it is clamped: with max 100 and 3 stacks, 300 becomes 400, is
		/// clamped to 300, and drops to 200 after the cast. If UseSkill returns early, the added
		/// energy stays.
		/// </summary>
		public float UseSkillBySkillId(int skillId, SkillUserType userType)
		{
			_skillId = skillId;
            _skillEnergyPrev = _skillEnergy;
            _skillEnergy += _skillMaxEnergy;
			_skillActiveType = TableCreatureSkill.GetActivePoint(_skillId);

			UpdateSkillEnergy();

			return UseSkill(userType);
		}

		/// <summary>
		/// The checks run in order: the team's turn, a skill, alive, not disarmed, no pending
		/// charge, a stack (big bosses skip this one), and a duel id when a duel cast is asked for.
		/// A refused cast returns 0 and spends nothing.
		/// </summary>
		public float UseSkill(SkillUserType userType, bool isDuelSkill = false)
		{
			if(GameHandler.data.currentTeam != GetCreatureGameData().teamSide)
				return 0;
			
			if(-1 == skillId)
				return 0;

			if(0 == GetCreatureActivation().GetCreatureHp())
				return 0;

			// 0503 현재 스턴 상태에서도 발사할 수 있도록 되어 있어서 필요 없는 체크이긴 하지만 다른 버프 상태가 생길 수 있으니 놔둠
			if(Situation.Disarmament == GetCreatureActivation().situation)
				return 0;

			if(_isCharged)
				return 0;

			// 보스의 경우 게이지 없이 궁을 쏠 수 있다.
			if(false == IsBigBoss() && 0 == _skillStackCount)
				return 0;

			if(isDuelSkill && -1 == _skillIdDuel)
				return 0;
			
			// Range marks are hidden before spending, so they are gone even when the cast only
			// starts charging.
			HideSkillRange();

			float directionTime = 0;

	        // One stack is spent. A big boss firing with no stacks goes below zero here, and
	        // UpdateSkillEnergy clamps it back to 0.
	        _skillEnergy -= _skillMaxEnergy;

			// When charging is enabled for the caster's team the gauge is refilled after every
			// cast.
			if ((GameHandler.rule._isEnableSkillChargingBlueTeam && GetCreatureGameData().teamSide == TeamEnum.BlueTeam)
			    || (GameHandler.rule._isEnableSkillChargingRedTeam && GetCreatureGameData().teamSide == TeamEnum.RedTeam)) 
			{
				_skillEnergy = _skillMaxEnergy * _skillMaxStackCount;
			}

            // Setting the previous value equal to the current one keeps the spend, and any refill,
            // from showing as a charge popup.
            _skillEnergyPrev = _skillEnergy;
            
            UpdateSkillEnergy();

			// Charge skills do not fire now. They set _isCharged, attach the charging effect and
			// return the configured charging run time; the skill itself fires later through
			// UseChargedSkill.
			if(_skillActiveType == ActiveType.Charge)
			{
				_isCharged = true;
				_chargingEffect = GameHandler.direction.ShowCreatureEffect("eff_creature_charging_01", GetCreatureActivation(), EffectType.Normal, true, 0f);
				_chargingEffect.transform.parent = GetJumpTransform();

				directionTime = GameHandler.direction.skillValue._chargingSkillRunTime;
			}
			else
			{
				if(isDuelSkill)
					directionTime = GameHandler.skill.UseSkill(GetCreatureActivation(), _skillId, _skillIdDuel, GetCreatureGameData().tileIndexArray[0], null, false);
				else
					directionTime = GameHandler.skill.UseSkill(GetCreatureActivation(), _skillId, -1, GetCreatureGameData().tileIndexArray[0], null, true);
			}

			// In arena duels, a command packet is sent only for the player's own turn or when
			// enemy AI mode is on. In the tutorial, the casting time is passed on when the
			// tutorial is waiting for this cast.
			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
			{
				if(
					GameHandler.data.currentTeam == GameHandler.data.playerTeam
				 || 
					GameHandler.data.isEnemyAIMode
				)
				SendUseSkillPacket();
			}	
			else if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
			{
				if(TutorialState.PreprareUseSkill == GameHandler.tutorial.tutorialState)
					GameHandler.tutorial.AfterTutorialUseSkill(directionTime);
			}

			// For non-AI casts of non-Charge skills, the current combat state is saved and
			// replaced with UseSkill. The coroutine restores it unless the battle ends.
			if(SkillUserType.AI != userType)
			{
				if(_skillActiveType == ActiveType.Charge)
				{

				}
				else
				{
					GameHandler.data.combatStatePrev = GameHandler.data.combatState;
					GameHandler.data.combatState = CombatState.UseSkill;
					StartCoroutine(PlayerUseSkillCoroutine(directionTime));
				}
			}
				
			return directionTime;
		}

		/// <summary>
		/// Waits out the cast, then any death or revive presentation, then picks the next combat
		/// state. Without a duel skill, it only waits the given time. With one, it waits for the
		/// first skill's value application before firing the duel skill and waiting its own time.
		/// </summary>
		IEnumerator PlayerUseSkillCoroutine(float directionTime)
		{
			if(-1 == _skillIdDuel)
			{
				yield return new WaitForSeconds(directionTime);
			}
			else
			{
				CheckApplySkillValueData checkApplySkillValueData = null;
				// The loop does not stop at a match, so the last entry for this skill id is the
				// one used.
				for(int i = 0; i < GameHandler.skillEffect.applyFirstSkillValueList.Count; i++)
				{
					if(GameHandler.skillEffect.applyFirstSkillValueList[i]._skillId == _skillId)
					{
						checkApplySkillValueData = GameHandler.skillEffect.applyFirstSkillValueList[i];
					}
				}

				if(null == checkApplySkillValueData)
				{
					yield return new WaitForSeconds(directionTime);
				}
				else
				{
					// Polls once per frame until the value is applied, giving up after 5 seconds
					// of wall-clock time. The entry is removed afterwards either way.
					_stopwatch.Start();
					while(checkApplySkillValueData._isCompleteApplyValue == false)
					{
						yield return null;
						if(_stopwatch.Elapsed.TotalSeconds > 5)
							break;
					}
					_stopwatch.Reset();

					GameHandler.skillEffect.applyFirstSkillValueList.Remove(checkApplySkillValueData);
				}

				float duelSkillDirectionTime = GameHandler.skill.UseSkill(GetCreatureActivation(), _skillId, _skillIdDuel, GetCreatureGameData().tileIndexArray[0], null, false);
				yield return new WaitForSeconds(duelSkillDirectionTime);
			}

			// Waits only while the creature check returns a positive count. It stops once every
			// dying creature has reached EndDie and every reviving creature has reached EndRevive,
			// or after 10 seconds of smoothed frame time.
			if(0 < GameHandler.creature.CheckCreatureHp())
			{
				int dyingCount = 0;
				int reviveCount = 0;
				float waitTime = 0;
				while(true)
				{
					dyingCount = 0;
					reviveCount = 0;

					for(int i = 0; i < GameHandler.data.dyingCreatures.Count; i++)
					{
						if(DieState.EndDie == GameHandler.data.dyingCreatures[i].dieState)
						{
							dyingCount += 1;
						}
					}

					for(int i = 0; i < GameHandler.data.reviveCreatures.Count; i++)
					{
						if(DieState.EndRevive == GameHandler.data.reviveCreatures[i].dieState)
						{
							reviveCount += 1;
						}
					}

					if(dyingCount == GameHandler.data.dyingCreatures.Count
						&& reviveCount == GameHandler.data.reviveCreatures.Count)
					{
						break;
					}
					yield return null;
					waitTime += Time.smoothDeltaTime;

					// 보험
					// 혹시 몰라 10초 ~ 30초로 했다가 제한 시간내에 연출 끝내자고 해서 변경
					if(waitTime >= 10f)
					{
						break;
					}
				}
			}

			// A wiped player side means defeat. A wiped enemy side means the next wave in
			// ChallengeArena, and outside BattleField it means victory on the last area or moving
			// on to the next area. In BattleField the result state is left as it was, but the
			// combat state still switches to Result.
			if(GameHandler.creature.CheckDeadPlayerCreatures())
			{
				GameHandler.data.resultState = ResultState.Defeat;
				GameHandler.combat._changeCombatStateFunc(CombatState.Result);
			}
			else if(GameHandler.creature.CheckDeadEnemyCreatures())
			{
				if(RegionType.ChallengeArena == GameHandler.data.regionType)
				{
					GameHandler.data.resultState = ResultState.GoNextWave;
				}
				else if(RegionType.BattleField != GameHandler.data.regionType)
				{
					if(GameHandler.data.isLastArea)
						GameHandler.data.resultState = ResultState.Victory;
					else
						GameHandler.data.resultState = ResultState.GoNextArea;	
				}
				
				GameHandler.combat._changeCombatStateFunc(CombatState.Result);
			}
			else
			{
				// With neither side wiped, the state saved by UseSkill or UseChainSkill is
				// restored.
				GameHandler.data.combatState = GameHandler.data.combatStatePrev;
			}
		}

		/// <summary>
		/// Fires the current skill as a chain skill from the first tile. It has no turn, life or
		/// stack checks and spends no energy. Player casts go through the same state save and
		/// coroutine as UseSkill.
		/// </summary>
		public float UseChainSkill(SkillUserType userType)
		{
			float directionTime = GameHandler.skill.UseChainSkill(GetCreatureActivation(),
                                                                  _skillId,
                                                                  GetCreatureGameData().tileIndexArray[0],
                                                                  null,
                                                                  false);

			if(SkillUserType.AI != userType)
			{
				GameHandler.data.combatStatePrev = GameHandler.data.combatState;
				GameHandler.data.combatState = CombatState.UseSkill;

				StartCoroutine(PlayerUseSkillCoroutine(directionTime));
			}

			return directionTime;
		}

		/// <summary>
		/// The command's target_creature is the caster's formation index. The same command object
		/// is sent to the arena server and added to the duel snapshot's command list.
		/// </summary>
		void SendUseSkillPacket()
		{
			creatures.Request request = new creatures.Request();
			request.command = new creatures.Command();
			request.command.type = creatures.Command.CommandType.SKILL;
			request.command.target_creature = (int)GetCreatureGameData().formation;

			NetSingleton<ArenaNetHandler_Clone>.instance.Send<creatures.Request>(creatures.C2S_Command.DUEL_COMMAND,
                                                                                 request,
                                                                                 new ResponseDelegate(ResponseUseSkill),
                                                                                 true);
			
			GSingleton<StorageArena>.instance.duelSnapshot.commands.Add(request.command);
		}

		void ResponseUseSkill(creatures.Response msg)
		{
			
		}

		/// <summary>
		/// The duel path needs a duel id, but it neither checks nor clears _isCharged. The normal
		/// path needs a pending charge, clears it, destroys the charging effect and range marks,
		/// then fires with the flag that the duel path passes as false. Both paths return the
		/// presentation time.
		/// </summary>
		public float UseChargedSkill(bool isDuelSkill)
		{
			if(isDuelSkill)
			{
				if(-1 == _skillIdDuel)
				   return 0;
			}
			else
			{
				if(!_isCharged)
				   return 0;

		        _isCharged = false;

		        if(null != _chargingEffect)
				{
					Destroy(_chargingEffect);
					_chargingEffect = null;
				}
			
				HideChargingSkillRange();
			}
			
			float directionTime = 0;

	        if(isDuelSkill)
				directionTime = GameHandler.skill.UseSkill(GetCreatureActivation(), _skillId, _skillIdDuel, GetCreatureGameData().tileIndexArray[0], null, false);
			else
				directionTime = GameHandler.skill.UseSkill(GetCreatureActivation(), _skillId, -1, GetCreatureGameData().tileIndexArray[0], null, true);

			return directionTime;
		}

		/// <summary>
		/// Needs the creature's own turn, the SelectTile combat state, a skill and being alive;
		/// unlike IsEnableUseSkill, it ignores stacks and any pending charge.
		/// </summary>
		public bool IsEnableCastSkill()
		{
			if(GameHandler.data.currentTeam != GetCreatureGameData().teamSide)
				return false;
			
			if(GameHandler.data.combatState != CombatState.SelectTile)
				return false;
			
			if(-1 == skillId)
				return false;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return false;

			return true;
		}
		
		/// <summary>
		/// Adds to IsEnableCastSkill's checks at least one stack and no pending charged skill.
		/// </summary>
		public bool IsEnableUseSkill()
		{
			if(GameHandler.data.currentTeam != GetCreatureGameData().teamSide)
				return false;
			
			if(GameHandler.data.combatState != CombatState.SelectTile)
				return false;

			if(-1 == skillId)
				return false;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return false;
			
			if(0 == _skillStackCount)
				return false;

			if(_isCharged)
				return false;

			return true;
		}

		/// <summary>
		/// With turn energy disabled, nothing happens and pending attack gains keep waiting. In
		/// BattleField the per-turn amount is scaled by the PVP multiplier; for example, an amount
		/// of 10 with a multiplier of 2 adds 20. Pending gains are added in the same step.
		/// </summary>
		public void ChargingEnergyByTurn()
		{
			if(false == GameHandler.rule._isEnableTurnEnergy)
				return;

			if(RegionType.BattleField == GameHandler.data.regionType)
			{
				_gainEnergy += (TableInitData.GetPVPEnergyChargeMulti(1)
				                * TableInitData.GetDefaultEnergyChargeAmount(1));
			}
			else
			{
				_gainEnergy += TableInitData.GetDefaultEnergyChargeAmount(1);
			}
            // The previous value is taken before adding, so the popup shows the whole turn gain.
            // Resetting it afterwards keeps the next update from printing it again.
            _skillEnergyPrev = _skillEnergy;
            _skillEnergy += _gainEnergy;

			UpdateSkillEnergy();
			_gainEnergy = 0;
            _skillEnergyPrev = skillEnergy;
		}

		/// <summary>
		/// Nothing is added for dead creatures or when attack energy is off. Each hit adds the
		/// default amount, combos of 2 or more add a table bonus, and a critical scales the sum and
		/// truncates it to an integer. For example, 2 hits at 10 give 20, and with a rate of 1.5 a
		/// critical gives 30. The gain only goes into _gainEnergy here.
		/// </summary>
		public void ChargingEnergyByAttack(int attackCount, int comboCount, bool isCritical)
		{
			if(false == GameHandler.rule._isEnableAttackEnergy)
				return;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			float chargingEnergyAmount = 0;
			chargingEnergyAmount += attackCount * TableInitData.GetDefaultEnergyChargeAmount(1);

			if(comboCount > 1)
				chargingEnergyAmount += TableBattleAssist.GetComboEnergyCharge(comboCount);

			if(isCritical)
				chargingEnergyAmount = (int)(chargingEnergyAmount * TableInitData.GetDefaultCriticalRate(1));

			_gainEnergy += chargingEnergyAmount;
			
			UpdateSkillEnergy();
		}
		
		/// <summary>
		/// Each hit taken adds the default amount to pending gain. It becomes energy at the next
		/// turn charge.
		/// </summary>
		public void ChargingEnergyByUnderAttack(int attackCount)
		{
			if(false == GameHandler.rule._isEnableUnderAttackEnergy)
				return;

			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			_gainEnergy += attackCount * TableInitData.GetDefaultEnergyChargeAmount(1);

			UpdateSkillEnergy();
		}

		/// <summary>
		/// Being hit by a skill counts as two default hits of pending gain.
		/// </summary>
		public void ChargingEnergyBySkillUnderAttack()
		{
			if(false == GameHandler.rule._isEnableSkillUnderAttackEnergy)
				return;

			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			_gainEnergy += 2 * TableInitData.GetDefaultEnergyChargeAmount(1);
			
			UpdateSkillEnergy();
		}
		
		/// <summary>
		/// Fills the gauge to every stack or empties it. The previous value is taken first, so the
		/// change shows as a popup.
		/// </summary>
		public void DirectChargeSkillEnergy(bool isEnableCharging)
		{
            _skillEnergyPrev = _skillEnergy;

			if(isEnableCharging)
			{
				_skillEnergy = _skillMaxEnergy * _skillMaxStackCount;
			}
			else
			{
				_skillEnergy = 0;
			}

			UpdateSkillEnergy();
		}

		/// <summary>
		/// The charge is a share of the full gauge; for example, max 100, 3 stacks and a ratio of
		/// 0.5 add 150. The displayed amount is floored. No life or rule check is made, and the
		/// previous value is reset only after the update.
		/// </summary>
		public void SkillChargingBySkill(int skillId)
		{
			float chargeValue = _skillMaxEnergy * _skillMaxStackCount * TableCreatureSkill.GetRatio(skillId);
			GameHandler.direction.ProduceSkillEnergy(GetCreatureActivation(),
			                                         Mathf.FloorToInt(chargeValue));

            _skillEnergy += chargeValue;

			UpdateSkillEnergy();
            _skillEnergyPrev = skillEnergy;
		}

		/// <summary>
		/// Uses the under-attack energy rule as its gate and skips dead creatures. The amount is
		/// shown and added at once rather than through pending gain.
		/// </summary>
		public void ChargingEnergyByValue(int chargeValue)
		{
			if(false == GameHandler.rule._isEnableUnderAttackEnergy)
				return;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			GameHandler.direction.ProduceSkillEnergy(GetCreatureActivation(), chargeValue);

            _skillEnergyPrev = _skillEnergy;
            _skillEnergy += chargeValue;

			UpdateSkillEnergy();
            _skillEnergyPrev = _skillEnergy;
		}
				
		/// <summary>
		/// Does nothing for creatures without a skill or dead ones, so their energy is not clamped.
		/// The stack count is the whole number of full gauges; for example, with max 100, energy
		/// 250 gives 2 stacks.
		/// </summary>
		public void UpdateSkillEnergy()
		{
			if(-1 == _skillId)
				return;
			
			if(0 == GetCreatureActivation().GetCreatureHp())
				return;

			// The old stack count is kept so the talk box below fires only when a new stack is
			// reached.
			int stackCount = _skillStackCount;

			if(_skillEnergy > _skillMaxEnergy * _skillMaxStackCount)
				_skillEnergy = _skillMaxEnergy * _skillMaxStackCount;

			if(_skillEnergy <= 0)
			{
				_skillEnergy = 0;
				_skillStackCount = 0;
			}
			else
			{
				_skillStackCount = (int)(_skillEnergy / _skillMaxEnergy);
			}

			if(null != _portrait
			   && !IsBigBoss())
			{
                // The popup shows the integer difference since the previous value, and the
                // portrait gauge is redrawn every time. Both are skipped for bosses and creatures
                // without a portrait.
                if (_skillEnergyPrev != _skillEnergy)
                {
					GameHandler.damage.PrintSkillChargedValue(transform.position,
                                                              (int)(_skillEnergy - _skillEnergyPrev),
                                                              _portrait.transform);
                }

                _portrait.UpdateSkillEnergyUI();
			}

			// While at least one stack is ready, the active, after and duration effect prefabs of
			// the skill are loaded ahead of the cast.
			if(_skillStackCount > 0)
			{
				string effectName = TableCreatureSkill.GetActiveEffect(_skillId);
				ResourceLoader.LoadResource("EffectCombat/", effectName + ".prefab");

				effectName = TableCreatureSkill.GetAfterEffect(_skillId);
				ResourceLoader.LoadResource("EffectCombat/", effectName + ".prefab");

				effectName = TableCreatureSkill.GetDurationEffect(_skillId);
				ResourceLoader.LoadResource("EffectCombat/", effectName + ".prefab");
			}

			if(_skillStackCount > stackCount && null != GetCreatureActivation())
				GetCreatureActivation().ChargingTalkBox();
		}

		/// <summary>
		/// User-cast skills are always accepted. Skills with no duration, or one already active,
		/// are refused. The buff cap applies only when the creature has a state viewer.
		/// </summary>
		public bool IsApplyableBuffSkill(int skillId)
		{
			if(SkillCasterType.User == TableCreatureSkill.GetCaster(skillId))
				return true;
			
			if(TableCreatureSkill.GetDuration(skillId) <= 0)
				return false;
			
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				if(skillId == _buffSkills[i].skillId)
				{
					return false;
				}
			}
			
			if(null == GetCreatureStateViewer())
				return true;

            if(TableInitData.GetMaxBuffCount(1) == _buffSkills.Count)
				return false;

			return true;
		}

		/// <summary>
		/// Guild and User casters get no timed entry, and neither do skills without a duration;
		/// both return null. Casting a skill that is already active removes its old entry, and the
		/// new one goes to the end of the list. Returns the new BuffSkill, or null when the cap is
		/// reached.
		/// </summary>
		public BuffSkill AddBuffSkillToUpdater(int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel, float skillDamageIncreaseMulti)
		{
			// 유저나 길드어빌리티 버프를 통한 활성화는 지정턴 효과 없음.
			if(SkillCasterType.User == TableCreatureSkill.GetCaster(skillId)
				|| SkillCasterType.Guild == TableCreatureSkill.GetCaster(skillId))
				return null;
			
			if(TableCreatureSkill.GetDuration(skillId) <= 0)
				return null;
			
			bool isSame = false;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				if(skillId == _buffSkills[i].skillId)
				{
					_buffSkills.Remove(_buffSkills[i]);
					isSame = true;
					break;
				}
			}

			SkillSecondaryType secondaryType = TableCreatureSkill.GetSecondaryType(skillId);
			if(false == isSame)
			{
				SkillSecondaryType checkSecondaryType = SkillSecondaryType.None;
	            // Only one barrier-family buff is kept: a new one removes the first existing
	            // barrier entry, whatever its id. This runs only when the same skill was not
	            // already replaced above.
	            if(secondaryType == SkillSecondaryType.BarrierValue
	                || secondaryType == SkillSecondaryType.BarrierRatio
	                || secondaryType == SkillSecondaryType.HealRatioAndBarrierValueByTarget)
	            {
	                for(int i = 0; i < _buffSkills.Count; i++)
	                {
						checkSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
	                    if(checkSecondaryType == SkillSecondaryType.BarrierValue
	                        || checkSecondaryType == SkillSecondaryType.BarrierRatio
	                        || checkSecondaryType == SkillSecondaryType.HealRatioAndBarrierValueByTarget)
	                    {
	                        _buffSkills.Remove(_buffSkills[i]);
	                        break;
	                    }
	                }
	            }
			}

			// The cap is counted after removals, so replacing an active skill or barrier never
			// runs into it.
			if(null != GetCreatureStateViewer())
            {
                if(TableInitData.GetMaxBuffCount(1) == _buffSkills.Count)
				   return null;
            }
            
            // Big bosses scale their effect objects by the configured boss scale; everyone else
            // uses unit scale.
            Vector3 scale = new Vector3(1f, 1f, 1f);
			if(IsBigBoss())
				scale = GameHandler.direction.creatureValue._bigBossScale;
			
            // 버프, 디버프(DOT) 이펙트
            SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);
			// A positive duel id takes over for choosing the effect kind and its prefab. The buff
			// branch still tells barriers apart by the base skill's secondary type.
			int myIndex = skillId;
			if(skillIdDuel > 0)
            {
				primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);
				myIndex = skillIdDuel;
            }

            // Each kind creates its effect object only when none exists, so later buffs of the
            // same kind reuse the first one's prefab.
            if(primaryType == SkillPrimaryType.Buff)
            {
                if(secondaryType == SkillSecondaryType.BarrierValue
				   || secondaryType == SkillSecondaryType.BarrierRatio
				   || secondaryType == SkillSecondaryType.HealRatioAndBarrierValueByTarget)
                {
					if(null == _barrierEffectObject)
                    {
						string effectName = TableCreatureSkill.GetDurationEffect(myIndex);
						_barrierEffectObject = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(new string[] { effectName, ".prefab" }));
						if(null != _barrierEffectObject)
						{
							_barrierEffectObject.transform.localScale = scale;
							_barrierEffectObject.transform.parent = GetEffectRootBuff();
							_barrierEffectObject.transform.localPosition = Vector3.zero;
							Util.Layer.SetSortingLayer(_barrierEffectObject, "EffectUpper");
						}
                    }
                }
				else
				{
					if(null == _buffEffectObject)
					{
						string effectName = TableCreatureSkill.GetDurationEffect(myIndex);
						_buffEffectObject = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(new string[] { effectName, ".prefab" }));
						if(null != _buffEffectObject)
						{
							_buffEffectObject.transform.localScale = scale;
							_buffEffectObject.transform.parent = GetEffectRootBuff();
							_buffEffectObject.transform.localPosition = Vector3.zero;
							Util.Layer.SetSortingLayer(_buffEffectObject, "EffectUpper");
						}
					}
				}
            }
            else if(primaryType == SkillPrimaryType.Debuff)
            {
                // Debuffs are sorted into stun, bind, move restriction or generic by the secondary
                // type of the id chosen above.
                SkillSecondaryType skillSecondaryType = TableCreatureSkill.GetSecondaryType(myIndex);
                if(skillSecondaryType == SkillSecondaryType.Stun)
                {
                    if(null == _stunEffectObject)
                    {
						string effectName = TableCreatureSkill.GetDurationEffect(myIndex);
						_stunEffectObject = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(new string[] { effectName, ".prefab" }));
						if(null != _stunEffectObject)
                        {
							_stunEffectObject.transform.localScale = scale;
							_stunEffectObject.transform.parent = GetEffectRootBuff();
							_stunEffectObject.transform.localPosition = Vector3.zero;
							Util.Layer.SetSortingLayer(_stunEffectObject, "EffectUpper");
                        }
                    }
                }
                else if(skillSecondaryType == SkillSecondaryType.Bind)
                {
                    if(null == _bindEffectObject)
                    {
						string effectName = TableCreatureSkill.GetDurationEffect(myIndex);
						_bindEffectObject = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(new string[] { effectName, ".prefab" }));
						if(null != _bindEffectObject)
                        {
							_bindEffectObject.transform.localScale = scale;
							_bindEffectObject.transform.parent = GetEffectRootBuff();
							_bindEffectObject.transform.localPosition = Vector3.zero;
							Util.Layer.SetSortingLayer(_bindEffectObject, "EffectUpper");
                        }
                    }
                }
				else if(skillSecondaryType == SkillSecondaryType.MoveRestricrion)
				{
					if(null == _moveRestrictionEffect)
					{
						string effectName = TableCreatureSkill.GetDurationEffect(myIndex);
						_moveRestrictionEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(new string[] { effectName, ".prefab" }));
						if(null != _moveRestrictionEffect)
						{
							_moveRestrictionEffect.transform.localScale = scale;
							_moveRestrictionEffect.transform.parent = GetEffectRootBuff();
							_moveRestrictionEffect.transform.localPosition = Vector3.zero;
							Util.Layer.SetSortingLayer(_moveRestrictionEffect, "EffectUpper");
						}
					}

					// Unlike the effect object, these run for every move restriction debuff, even
					// when the effect already exists. Big bosses keep their elemental flag.
					if(!IsBigBoss())
						GetCreatureGameData().isOppositeElemental = true;

					GetCreatureActivation().OpenTalkBox("talkbox07");
				}
                else
                {
                    if(null == _debuffEffectObject)
                    {
						string effectName = TableCreatureSkill.GetDurationEffect(myIndex);
						_debuffEffectObject = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(new string[] { effectName, ".prefab" }));
						if(null != _debuffEffectObject)
                        {
							_debuffEffectObject.transform.localScale = scale;
							_debuffEffectObject.transform.parent = GetEffectRootBuff();
							_debuffEffectObject.transform.localPosition = Vector3.zero;
							Util.Layer.SetSortingLayer(_debuffEffectObject, "EffectUpper");
                        }
                    }
                }
            }
			
			// Only damage-over-time secondary types carry the caster's damage multiplier.
			BuffSkill buffSkill = new BuffSkill(skillId, skillIdDuel, skillLevel, skillUpgradeLevel, GetCreatureActivation());
			if(SkillSecondaryType.DotValue == secondaryType || SkillSecondaryType.DamageMultiAndDotValueByTarget == secondaryType)
				buffSkill.skillDamageIncreaseMulti = skillDamageIncreaseMulti;

			_buffSkills.Add(buffSkill);
			
			RenewBuffUI();

			return buffSkill;
		}
		
		/// <summary>
		/// Sums the remaining turns of Buff-type entries, judged by the duel id when there is one.
		/// Durations of 99 or more are left out of the sum, so an entry of 99 adds 0.
		/// </summary>
		int GetBuffDurationCount()
		{
			int result = 0;

			SkillPrimaryType skillPrimaryType = SkillPrimaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillId);
				if(_buffSkills[i].skillIdDuel > 0)
					skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillIdDuel);
				
				if(SkillPrimaryType.Buff == skillPrimaryType
				   && _buffSkills[i].durationCount < 99)
				{
					result += _buffSkills[i].durationCount;
				}
			}
             
			return result;
		}
		
		/// <summary>
		/// Same as the buff sum for Debuff-type entries. Stun and bind are left out because they
		/// have their own sums and effect objects.
		/// </summary>
		int GetDeBuffDurationCount()
		{
			int result = 0;
			
			SkillPrimaryType skillPrimaryType = SkillPrimaryType.None;
			SkillSecondaryType skillSecondaryType = SkillSecondaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
				// Stun and bind are judged by the base skill id's secondary type.
				if(skillSecondaryType == SkillSecondaryType.Bind
				   || skillSecondaryType == SkillSecondaryType.Stun)
					continue;

				skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillId);
				if(_buffSkills[i].skillIdDuel > 0)
					skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillIdDuel);
				
				if(SkillPrimaryType.Debuff == skillPrimaryType
				   && _buffSkills[i].durationCount < 99)
				{
					result += _buffSkills[i].durationCount;
				}
			}
			
			return result;
		}

		/// <summary>
		/// The bind, stun and barrier sums include every duration, 99 or more as well.
		/// </summary>
		int GetBindDebuffDurationCount()
		{
			int result = 0;
			
			SkillSecondaryType skillSecondaryType = SkillSecondaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
				if(SkillSecondaryType.Bind == skillSecondaryType)
				{
					result += _buffSkills[i].durationCount;
				}
			}
			
			return result;
		}

		int GetStunDebuffDurationCount()
		{
			int result = 0;
			
			SkillSecondaryType skillSecondaryType = SkillSecondaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
				if(SkillSecondaryType.Stun == skillSecondaryType)
				{
					result += _buffSkills[i].durationCount;
				}
			}
			
			return result;
		}

        int GetBarrierBuffDurationCount()
        {
            int result = 0;

            SkillSecondaryType skillSecondaryType = SkillSecondaryType.None;
            for(int i = 0; i < _buffSkills.Count; i++)
            {
                skillSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
                if(skillSecondaryType == SkillSecondaryType.BarrierValue
                   || skillSecondaryType == SkillSecondaryType.BarrierRatio
				   || skillSecondaryType == SkillSecondaryType.HealRatioAndBarrierValueByTarget)
                {
                    result += _buffSkills[i].durationCount;
                }
            }

            return result;
        }
		
		/// <summary>
		/// Ticks every entry first and removes the finished ones in a second pass, then refreshes
		/// the icons and drops effect objects whose kind has no duration left.
		/// </summary>
		public void UpdateBuffDuration()
		{
			_completeBuffSkills.Clear();
			
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				if(_buffSkills[i].UpdateDuration())
				{
					_completeBuffSkills.Add(_buffSkills[i]);
				}
			}
			
			for(int i = 0; i < _completeBuffSkills.Count; i++)
			{
				_buffSkills.Remove(_completeBuffSkills[i]);
			}

			RenewBuffUI();
			RenewEffectByDuration();
		}

		/// <summary>
		/// Every entry is processed even after one reports true.
		/// </summary>
		public bool UpdateBuffValueByStartTurn()
		{
			bool result = false;

			for(int i = 0; i < _buffSkills.Count; i++)
			{
				if(_buffSkills[i].UpdateBuffValueByStartTurn())
					result = true;
			}

			RenewBuffUI();
			RenewEffectByDuration();
			
			return result;
		}

		/// <summary>
		/// Icon slot i shows the entry at index i of _buffSkills, using the duel id's icon when
		/// set. Removing an entry shifts later icons down one slot, and the remaining slots up to
		/// the cap are released.
		/// </summary>
		public void RenewBuffUI()
		{
			if(null == GetCreatureStateViewer())
				return;
			
			if(0 == _buffSkills.Count)
			{
				for(int i = 0; i < TableInitData.GetMaxBuffCount(1); i++)
				{
					GetCreatureStateViewer().ReleaseBuffIcon(i);
				}
				return;
			}
			
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				if(-1 == _buffSkills[i].skillIdDuel)
				{
					GetCreatureStateViewer().SetBuffIcon(i, _buffSkills[i].durationCount, _buffSkills[i].skillId);
				}
				else
				{
					GetCreatureStateViewer().SetBuffIcon(i, _buffSkills[i].durationCount, _buffSkills[i].skillIdDuel);
				}
			}
			
			for(int i = _buffSkills.Count; i < TableInitData.GetMaxBuffCount(1); i++)
			{
				GetCreatureStateViewer().ReleaseBuffIcon(i);
			}
		}

		/// <summary>
		/// Does nothing when there is no viewer or no active buff.
		/// </summary>
		public void ShowBuffIcon(bool isShow)
		{
			if(null == GetCreatureStateViewer())
				return;
			
			if(0 == _buffSkills.Count)
				return;
			
			GetCreatureStateViewer().ShowBuffIcon(isShow);
		}
		
		/// <summary>
		/// Each effect object is destroyed once its kind's duration sum is zero. The move
		/// restriction object is not checked here.
		/// </summary>
		void RenewEffectByDuration()
		{
			if(0 == GetBuffDurationCount()
			   && null != _buffEffectObject)
			{
				Destroy(_buffEffectObject);
				_buffEffectObject = null;
			}
			
			if(0 == GetDeBuffDurationCount()
			   && null != _debuffEffectObject)
			{
				Destroy(_debuffEffectObject);
				_debuffEffectObject = null;
			}
			
			if(0 == GetStunDebuffDurationCount()
			   && null != _stunEffectObject)
			{
				Destroy(_stunEffectObject);
				_stunEffectObject = null;
			}
			
			if(0 == GetBindDebuffDurationCount()
			   && null != _bindEffectObject)
			{
				Destroy(_bindEffectObject);
				_bindEffectObject = null;
			}

			if(0 == GetBarrierBuffDurationCount()
			   && null != _barrierEffectObject)
			{
				Destroy(_barrierEffectObject);
				_barrierEffectObject = null;
			}
		}
		
		/// <summary>
		/// Destroys every effect object whatever buffs remain; used after the list has been
		/// emptied.
		/// </summary>
		void ReleaseBuffEffect()
		{
			if(null != _buffEffectObject)
			{
				Destroy(_buffEffectObject);
				_buffEffectObject = null;
			}
			
			if(null != _debuffEffectObject)
			{
				Destroy(_debuffEffectObject);
				_debuffEffectObject = null;
			}
			
			if(null != _stunEffectObject)
			{
				Destroy(_stunEffectObject);
				_stunEffectObject = null;
			}
			
			if(null != _bindEffectObject)
			{
				Destroy(_bindEffectObject);
				_bindEffectObject = null;
			}
			
			if(null != _moveRestrictionEffect)
			{
				Destroy(_moveRestrictionEffect);
				_moveRestrictionEffect = null;
			}

			if(null != _barrierEffectObject)
			{
				Destroy(_barrierEffectObject);
				_barrierEffectObject = null;
			}
		}

		/// <summary>
		/// Only toggles visibility, so hidden effects keep their state and reappear as they were.
		/// </summary>
		public void EnableBuffEffect(bool isEnable)
		{
			if(null != _buffEffectObject)
				_buffEffectObject.SetActive(isEnable);

			if(null != _debuffEffectObject)
				_debuffEffectObject.SetActive(isEnable);

			if(null != _stunEffectObject)
				_stunEffectObject.SetActive(isEnable);

			if(null != _bindEffectObject)
				_bindEffectObject.SetActive(isEnable);

			if(null != _moveRestrictionEffect)
				_moveRestrictionEffect.SetActive(isEnable);

			if(null != _barrierEffectObject)
				_barrierEffectObject.SetActive(isEnable);
		}
		
		/// <summary>
		/// Only non-duel, Buff-type entries with 1 to 98 turns left are dispelled. Both their HP
		/// and gauge parts are released before they are removed. The buff and barrier effect
		/// objects are destroyed even if entries that were not dispelled remain.
		/// </summary>
		public void RemoveBuffByDispell()
		{
			_completeBuffSkills.Clear();
			
			SkillPrimaryType skillPrimaryType = SkillPrimaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				if(_buffSkills[i].skillIdDuel == -1)
				{
					skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillId);
					if(_buffSkills[i].skillIdDuel > 0)
						skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillId);
					
					if(SkillPrimaryType.Buff == skillPrimaryType
					   && _buffSkills[i].durationCount > 0
					   && _buffSkills[i].durationCount < 99)
					{
						_completeBuffSkills.Add(_buffSkills[i]);
					}
				}
			}
			
			for(int i = 0; i < _completeBuffSkills.Count; i++)
			{
				_completeBuffSkills[i].ReleaseBuffSkillForHP();
				_completeBuffSkills[i].ReleaseBuffSkillForHPGauge();
			}
			
			for(int i = 0; i < _completeBuffSkills.Count; i++)
			{
				_buffSkills.Remove(_completeBuffSkills[i]);
			}
			
			RenewBuffUI();
			
			if(null != _buffEffectObject)
			{
				Destroy(_buffEffectObject);
				_buffEffectObject = null;
			}

			if(null != _barrierEffectObject)
			{
				Destroy(_barrierEffectObject);
				_barrierEffectObject = null;
			}
		}
		
		/// <summary>
		/// Debuff-type entries with 1 to 98 turns left are cured, with duel ids judged by the duel
		/// type. Only the generic debuff object is destroyed; stun, bind and move restriction
		/// objects stay.
		/// </summary>
		public void RemoveDebuffByCure()
		{
			_completeBuffSkills.Clear();
			
			SkillPrimaryType skillPrimaryType = SkillPrimaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillId);
				if(_buffSkills[i].skillIdDuel > 0)
					skillPrimaryType = TableCreatureSkill.GetPrimaryType(_buffSkills[i].skillIdDuel);
				
				if(SkillPrimaryType.Debuff == skillPrimaryType
				   && _buffSkills[i].durationCount > 0
				   && _buffSkills[i].durationCount < 99)
				{
					_completeBuffSkills.Add(_buffSkills[i]);
				}
			}
			
			for(int i = 0; i < _completeBuffSkills.Count; i++)
			{
				_completeBuffSkills[i].ReleaseBuffSkillForHP();
				_completeBuffSkills[i].ReleaseBuffSkillForHPGauge();
			}
			
			for(int i = 0; i < _completeBuffSkills.Count; i++)
			{
				_buffSkills.Remove(_completeBuffSkills[i]);
			}
			
			RenewBuffUI();
			
			if(null != _debuffEffectObject)
			{
				Destroy(_debuffEffectObject);
				_debuffEffectObject = null;
			}
		}

		/// <summary>
		/// Releases the HP part of barrier entries but keeps them in the list. It has to run before
		/// ForceReleaseBarrierBuffForHPGauge, which removes them.
		/// </summary>
		public void ForceReleaseBarrierBuffForHP()
		{
			SkillSecondaryType skillSecondaryType = SkillSecondaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
				if(skillSecondaryType == SkillSecondaryType.BarrierValue
				    || skillSecondaryType == SkillSecondaryType.BarrierRatio
					|| skillSecondaryType == SkillSecondaryType.HealRatioAndBarrierValueByTarget)
				{
					_buffSkills[i].ReleaseBuffSkillForHP();
				}
			}
		}

		/// <summary>
		/// Releases the gauge part of each barrier entry and removes it. The barrier effect is
		/// destroyed only once no barrier duration is left.
		/// </summary>
		public void ForceReleaseBarrierBuffForHPGauge()
		{
			_completeBuffSkills.Clear();

			SkillSecondaryType skillSecondaryType = SkillSecondaryType.None;
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				skillSecondaryType = TableCreatureSkill.GetSecondaryType(_buffSkills[i].skillId);
				if(skillSecondaryType == SkillSecondaryType.BarrierValue
					|| skillSecondaryType == SkillSecondaryType.BarrierRatio
					|| skillSecondaryType == SkillSecondaryType.HealRatioAndBarrierValueByTarget)
				{
					_buffSkills[i].ReleaseBuffSkillForHPGauge();
					_completeBuffSkills.Add(_buffSkills[i]);
				}
			}
			
			for(int i = 0; i < _completeBuffSkills.Count; i++)
			{
				_buffSkills.Remove(_completeBuffSkills[i]);
			}

			RenewBuffUI();

			if(0 == GetBarrierBuffDurationCount()
			   && null != _barrierEffectObject)
			{
				Destroy(_barrierEffectObject);
				_barrierEffectObject = null;
			}
		}

		/// <summary>
		/// Both release-all variants empty the list, so whichever runs second has nothing left to
		/// release.
		/// </summary>
		public void ReleaseAllBuffSkillForHP()
		{
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				_buffSkills[i].ReleaseBuffSkillForHP();
			}
			
			_buffSkills.Clear();
			
			RenewBuffUI();
			ReleaseBuffEffect();
		}
		
		public void ReleaseAllBuffSkillForHPGauge()
		{
			for(int i = 0; i < _buffSkills.Count; i++)
			{
				_buffSkills[i].ReleaseBuffSkillForHPGauge();
			}
			
			_buffSkills.Clear();
			
			RenewBuffUI();
			ReleaseBuffEffect();
		}

		/// <summary>
		/// Fades every mark out and empties the list; OnDestroy sets this list to null.
		/// </summary>
		public void HideChargingSkillRange()
		{
			for(int i = 0; i < _chargingSkillRangeList.Count; i++)
			{
				_chargingSkillRangeList[i].FadeOut(true);
			}
			
			_chargingSkillRangeList.Clear();
		}

		public string GetSkillName(int skillId)
		{
			if(-1 == skillId)
				return string.Empty;

			return TableCreatureSkill.GetName(skillId);
		}

		/// <summary>
		/// The viewer is fetched from the HP gauge on first use and cached. When it is null, buff
		/// icons are skipped and the buff cap is not applied.
		/// </summary>
		InGameCreatureStateViewer GetCreatureStateViewer()
		{
			if(null == _creatureStateViewer)
				_creatureStateViewer = GetCreatureHPGauge().creatureStateViewer;
			
			return _creatureStateViewer;
		}

		public void RunPortraitAnimation()
		{
			if(null != _portrait)
				_portrait.RunPortraitScale();
		}
		
		public void StopPortraitAnimation()
		{
			if(null != _portrait)
				_portrait.StopPortraitScale();
		}

		/// <summary>
		/// Passes false as the second argument to the portrait's LifeState; creatures without a
		/// portrait are skipped.
		/// </summary>
		public void SetPortraitState(bool isDie)
		{			
			if (null == _portrait)
				return;
			
			_portrait.LifeState(isDie, false);
		}

		/// <summary>
		/// Dead creatures on the current team get no turn energy.
		/// </summary>
		public static void ChargingSkillEnergyCurrentTeamByTurn()
		{
			List<CreatureActivatior> teamCreatures = GameHandler.data.GetCurrentTeamList();
			
			for(int i = 0; i < teamCreatures.Count; i++)
			{
				if(teamCreatures[i].GetCreatureHp() == 0)
				{
					continue;
				}				
				
				teamCreatures[i].GetCreatureskill().ChargingEnergyByTurn();
			}
		}
		
		/// <summary>
		/// Ticks buff durations for living creatures of the team whose turn it is; with any other
		/// currentTeam, nothing happens.
		/// </summary>
		public static void UpdateAllBuffDurationByPhase()
		{
			if(TeamEnum.BlueTeam == GameHandler.data.currentTeam)
			{
				for(int i = 0; i < GameHandler.data.blueTeamCreatures.Count; i++)
				{
					if(GameHandler.data.blueTeamCreatures[i].GetCreatureHp() == 0)
					{
						continue;
					}
					
					GameHandler.data.blueTeamCreatures[i].GetCreatureskill().UpdateBuffDuration();
				}
			}
			else if(TeamEnum.RedTeam == GameHandler.data.currentTeam)
			{
				for(int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
				{
					if(GameHandler.data.redTeamCreatures[i].GetCreatureHp() == 0)
					{
						continue;
					}
					
					GameHandler.data.redTeamCreatures[i].GetCreatureskill().UpdateBuffDuration();
				}
			}
		}

		/// <summary>
		/// True if any living creature on the current team reported a start-of-turn buff change.
		/// </summary>
		public static bool UpdateAllBuffValue()
		{
			bool result = false;

			List<CreatureActivatior> teamCreatures = GameHandler.data.GetCurrentTeamList();
			for(int i = 0; i < teamCreatures.Count; i++)
			{
				if(teamCreatures[i].GetCreatureHp() == 0)
				{
					continue;
				}			
				
				if(teamCreatures[i].GetCreatureskill().UpdateBuffValueByStartTurn())
					result = true;
			}

			return result;
		}

		/// <summary>
		/// These getters return an empty name or None when there is no skill, and read the active
		/// skill's table row otherwise.
		/// </summary>
		public string GetActiveEffectName()
		{
			if(-1 == _skillId)
				return string.Empty;

			return TableCreatureSkill.GetActiveEffect(_skillId);
		}
		public EffectTargetType GetActiveEffectTargetType()
		{
			if(-1 == _skillId)
				return EffectTargetType.None;

			return TableCreatureSkill.GetActiveEffectTarget(_skillId);
		}
		
		public EffectActionType GetActiveEffectActionType()
		{
			if(-1 == _skillId)
				return EffectActionType.None;

			return TableCreatureSkill.GetActiveEffectAction(_skillId);
		}

		public EffectSprayType GetActiveEffectSprayType()
		{
			if(-1 == _skillId)
				return EffectSprayType.None;

			return TableCreatureSkill.GetActiveEffectSpray(_skillId);
		}
		
		public string GetAfterEffectName()
		{
			if(-1 == _skillId)
				return string.Empty;

			return TableCreatureSkill.GetAfterEffect(_skillId);
		}
		public EffectTargetType GetAfterEffectTargetType()
		{
			if(-1 == _skillId)
				return EffectTargetType.None;
			
			return TableCreatureSkill.GetAfterEffectTarget(_skillId);
		}

		public SkillPrimaryType GetSkillPrimaryType(int skillId)
		{
			if(-1 == skillId)
				return SkillPrimaryType.None;

			return TableCreatureSkill.GetPrimaryType(skillId);
		}

		public SkillSecondaryType GetSkillSecondaryType(int skillId)
		{
			if(-1 == skillId)
				return SkillSecondaryType.None;
			
			return TableCreatureSkill.GetSecondaryType(skillId);
		}

		/// <summary>
		/// Reloads the duel id, activation type and max energy from the table for the current skill
		/// id, leaving the max stack count unchanged.
		/// </summary>
		public void UpdateSkillDataByEditor()
		{
			_skillIdDuel = TableCreatureSkill.GetDuelSkillEffNo(_skillId);
			_skillActiveType = TableCreatureSkill.GetActivePoint(_skillId);
			_skillMaxEnergy = TableCreatureSkill.GetMaxEnergy(_skillId);
			// Sets energy to exactly one stack's worth; UpdateSkillEnergy then derives the stack
			// count from it.
			_skillEnergy = _skillMaxEnergy;
			UpdateSkillEnergy();
		}

		/// <summary>
		/// Reloads the leader skill's target and combo fields, then re-applies the skill through
		/// UseLeaderSkill, so all of that method's conditions still apply.
		/// </summary>
		public void UpdateLeaderSkillDataByEditor()
		{
			_targetRaceLeader = TableCreatureSkill.GetTargetRace(_skillIdLeader);
			_targetElementalLeader = TableCreatureSkill.GetTargetElemental(_skillIdLeader);
			_activeCombo = TableCreatureSkill.GetActiveCombo(_skillIdLeader);
			UseLeaderSkill();
		}
	}
}
