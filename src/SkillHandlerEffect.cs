/*
 * Plays the visuals of creature and field skills on the battle board and applies their results
 * once the visuals have had their time. ShowSkillEffect and ShowFieldSkillEffect each start one
 * coroutine per cast. That coroutine may show a cut-in banner, then picks an active-effect routine
 * and an after-effect routine from the skill table's target types. It then waits a table-driven
 * time and applies damage or buffs through GameHandler. The roots found in Awake, the cut-in
 * objects built by InitializeSkillCutIn and the shuffled offset lists built by Initialize are
 * shared by every cast, so Initialize has to run before any cut-in, wide-random effect or raid
 * finishing attack. The class also places and clears the range and target marks shown before a
 * skill is used, and runs the raid finishing attack that damages the first red-team creature.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class SkillHandlerEffect : MonoBehaviour
	{
		/// <summary>
		/// Marks created with the default parent are collected here so HideAllSkillRangeMark can
		/// fade them all out; marks created under an explicit parent are not added.
		/// </summary>
		public List<SkillRangeMark> _skillRangeList = new List<SkillRangeMark>();
		/// <summary>
		/// Parent of the cut-in banners, found under the NGUI root in Awake rather than under this
		/// object.
		/// </summary>
		private Transform _skillCutInRoot;
		/// <summary>
		/// The raid finishing attack parents its effects here, and DestroySkillEffect destroys
		/// every child of this root.
		/// </summary>
		private Transform _skillEffectRoot;
		/// <summary>
		/// Default parent for range and target marks when no parent is passed;
		/// DestroySkillRangeMark empties it.
		/// </summary>
		private Transform _skillMarkRoot;
		/// <summary>
		/// Parent for the marks shown around a charge destination; those marks go into the
		/// creature's own charging list instead of _skillRangeList.
		/// </summary>
		private Transform _skillMarkRootcharging;

		/// <summary>
		/// Field cut-in banner with its background sprite and name label, looked up once in
		/// InitializeSkillCutIn and reused for every field skill cast.
		/// </summary>
		private GameObject _fieldSkillCutIn;
		private UISprite _fieldSkillCuntIn_illustBg;
		private UILabel _fieldSkillNameLabel;

		/// <summary>
		/// Player cut-in banner; besides background and name it has an illustration sprite whose
		/// atlas is swapped for each casting creature.
		/// </summary>
		private GameObject _playerSkillCuntIn;
		private UISprite _playerSkillCuntIn_illust;
		private UISprite _playerSkillCuntIn_illustBg;
		private UILabel _playerSkillNameLabel;


		/// <summary>
		/// Enemy cut-in banner, built and filled the same way as the player banner.
		/// </summary>
		private GameObject _enemySkillCuntIn;
		private UISprite _enemySkillCuntIn_illust;
		private UISprite _enemySkillCuntIn_illustBg;
		private UILabel _enemySkillNameLabel;

		/// <summary>
		/// Cut-in for field skills whose secondary type is MoveRestricrion; unlike the other
		/// banners it also has a description label.
		/// </summary>
		private GameObject _moveRestrictionSkillCuntIn;
		private UISprite _moveRestrictionSkillCutIn_illust;
		private UILabel _moveRestrictionSkillName;
		private UILabel _moveRestrictionSkillDesc;

		/// <summary>
		/// Eleven evenly spaced offsets from -200 to 200, filled by Initialize and shared by both
		/// axes of the wide-random effects.
		/// </summary>
		private List<float> _posArray = new List<float>();
		/// <summary>
		/// Shuffled orders of the indexes of _posArray; entry i of each list picks the x and the y
		/// of the i-th wide-random position, so each offset is used once per axis.
		/// </summary>
		private List<int> _xPosArrayIndexes = new List<int>();
		private List<int> _yPosArrayIndexes = new List<int>();

		private List<float> _forestXPosArray = new List<float>();
		private List<float> _forestYPosArray = new List<float>();
		private List<int> _forestXPosArrayIndexes = new List<int>();
		private List<int> _forestYPosArrayIndexes = new List<int>();

		/// <summary>
		/// One record per non-duel cast of a skill that has a duel effect number; the cast's
		/// coroutine flags matching records complete once its values are applied.
		/// </summary>
		private List<CheckApplySkillValueData> _applyFirstSkillValueList = new List<CheckApplySkillValueData>();

		/// <summary>
		/// Returns the live list, so callers see and can change the same offsets this class uses.
		/// </summary>
		public List<float> posArray
		{
			get { return _posArray;}
		}

		/// <summary>
		/// The getter hands out the list itself, so other code reads the completion flags set by
		/// the cast coroutines.
		/// </summary>
		public List<CheckApplySkillValueData> applyFirstSkillValueList
		{
			get { return _applyFirstSkillValueList;}
		}

		/// <summary>
		/// If "UI Root", NguiPrefabRoot, ParentRoot or SkillCutInRoot cannot be found, the chained
		/// calls fail with a null reference; the three roots under ParentRoot are stored as found.
		/// </summary>
		void Awake()
		{
			Transform uiRoot =GameObject.Find("UI Root").transform;
			Transform nguiRoot = uiRoot.FindChild("NguiPrefabRoot").transform;
			Transform parentRoot = this.transform.FindChild("ParentRoot");

			_skillCutInRoot = nguiRoot.FindChild("SkillCutInRoot").transform;

			_skillEffectRoot = parentRoot.FindChild("SkillEffectRoot");
			_skillMarkRoot = parentRoot.FindChild("SkillRangeMark");
			_skillMarkRootcharging = parentRoot.FindChild("SkillRangeMarkCharging");
		}

		/// <summary>
		/// Clears and drops the shared offset list, the tracked-mark list and the roots, so the
		/// wide-random and mark methods cannot be used on this instance afterwards.
		/// </summary>
		void OnDestroy()
		{
			_posArray.Clear();
			_posArray = null;

			_skillRangeList.Clear();
			_skillRangeList = null;

			_skillCutInRoot = null;
			_skillEffectRoot = null;
			_skillMarkRoot = null;
			_skillMarkRootcharging = null;
			_skillMarkRootcharging = null;
		}

		/// <summary>
		/// The lists are appended to and not cleared here, so each call adds another set of offsets
		/// and indexes; the method ends by building the cut-in banners.
		/// </summary>
		public void Initialize()
		{
			int randomIndex = 0;
			float posValue = -200f;

			// Fills _posArray with -200, -160, ..., 200; steps of 40 are exact in float, so the
			// loop stops after 200 with eleven entries.
			do
			{
				_posArray.Add(posValue);
				posValue += 40f;

			} while(posValue <= 200f);

			// Builds a random order of the indexes by drawing and throwing away repeats until
			// there are as many distinct indexes as offsets; each index is kept once, in draw
			// order.
			do
			{
				// A reconnecting PvP game draws from GetRandom and any other game from
				// GetRandomInGame; all four shuffles follow this same choice.
				if( GameHandler.data.isPvPReconnectGame)
				{
					randomIndex = Util.RANDOM.GetRandom(0, _posArray.Count);
				}
				else
				{
					randomIndex = Util.RANDOM.GetRandomInGame(0, _posArray.Count);
				}
				
				// A repeat leaves through continue, which in a do-while still tests the loop
				// condition, so the loop ends only once the count is reached.
				if( _xPosArrayIndexes.Exists( x => x == randomIndex)) continue;
				else _xPosArrayIndexes.Add(randomIndex);
				
				
			}while( _xPosArrayIndexes.Count < _posArray.Count );

			// The y order is drawn separately from the x order, so each wide-random position pairs
			// two independently shuffled offsets.
			do
			{
				if( GameHandler.data.isPvPReconnectGame)
				{
					randomIndex = Util.RANDOM.GetRandom(0, _posArray.Count);
				}
				else
				{
					randomIndex = Util.RANDOM.GetRandomInGame(0, _posArray.Count);
				}
				
				if( _yPosArrayIndexes.Exists( x => x == randomIndex)) continue;
				else _yPosArrayIndexes.Add(randomIndex);
				
			}while( _yPosArrayIndexes.Count < _posArray.Count );

			///////////////////////////////////////////////////////////////////
			// 숲속의 혈투는 범위 조금 줄이자
			///////////////////////////////////////////////////////////////////

			posValue = -20f;

			// Produces -20, 0, ..., 160, which gives ten forest x offsets.
			do
			{
				_forestXPosArray.Add(posValue);
				posValue += 20f;

			} while(posValue <= 160f);

			posValue = -160f;
			
			// Produces -160, -130, ..., 110; the next value, 140, passes 120, so there are also
			// ten forest y offsets.
			do
			{
				_forestYPosArray.Add(posValue);
				posValue += 30f;
				
			} while(posValue <= 120f);

			// Shuffles the forest offsets the same way, each index list sized to its own axis.
			do
			{
				if( GameHandler.data.isPvPReconnectGame)
				{
					randomIndex = Util.RANDOM.GetRandom(0, _forestXPosArray.Count);
				}
				else
				{
					randomIndex = Util.RANDOM.GetRandomInGame(0, _forestXPosArray.Count);
				}
				
				if( _forestXPosArrayIndexes.Exists( x => x == randomIndex)) continue;
				else _forestXPosArrayIndexes.Add(randomIndex);
				
				
			}while( _forestXPosArrayIndexes.Count < _forestXPosArray.Count );

			do
			{
				if( GameHandler.data.isPvPReconnectGame)
				{
					randomIndex = Util.RANDOM.GetRandom(0, _forestYPosArray.Count);
				}
				else
				{
					randomIndex = Util.RANDOM.GetRandomInGame(0, _forestYPosArray.Count);
				}
				
				if( _forestYPosArrayIndexes.Exists( x => x == randomIndex)) continue;
				else _forestYPosArrayIndexes.Add(randomIndex);
				
			}while( _forestYPosArrayIndexes.Count < _forestYPosArray.Count );

			// The cut-in objects are created only here, so ShowSkillCutIn can be used only after
			// Initialize.
			InitializeSkillCutIn();
		}

		/// <summary>
		/// Instantiates the four cut-in prefabs once, caches the sprites and labels that
		/// ShowSkillCutIn changes, and hides each banner until a cast shows it. The child paths are
		/// fixed names inside each prefab, and a renamed child makes the chained lookups throw.
		/// </summary>
		void InitializeSkillCutIn()
		{
			///////////////////////////////////////////////////////////////////
			// 필드 스킬 cutIn
			///////////////////////////////////////////////////////////////////
			_fieldSkillCutIn = ResourceLoader.CreatePrefab(Util.Path.GetEffectNGUIPath(), Util.Path.GetEffectNGUIPrefabName("ui_field_skillaction_01"), _skillCutInRoot);
			// The background sprite is taken as the first child of illust_bg_01 by position, not
			// by name.
			_fieldSkillCuntIn_illustBg = _fieldSkillCutIn.transform.FindChild("pan_skillaction").FindChild("illust_bg_01").GetChild(0).GetComponent<UISprite>();
			_fieldSkillNameLabel = _fieldSkillCutIn.transform.FindChild("pan_skillaction").FindChild("skill_name").FindChild("skill_name_01").GetComponent<UILabel>();
			// Hidden until ShowSkillCutIn turns it on; the same object is reused for every cast.
			_fieldSkillCutIn.SetActive(false);
			///////////////////////////////////////////////////////////////////
			// 플레이어 스킬 cutIn
			///////////////////////////////////////////////////////////////////
			Transform t = null;

			// This prefab is created without a parent and then reparented below with its local
			// position, rotation and scale kept, so after reparenting they keep the values they
			// had before.
			_playerSkillCuntIn = ResourceLoader.CreatePrefab(Util.Path.GetEffectNGUIPath(), Util.Path.GetEffectNGUIPrefabName("ui_player_skillaction_01"));
			
			t = _playerSkillCuntIn.transform;
			
			_playerSkillCuntIn.transform.SetParent(_skillCutInRoot, false);
			_playerSkillCuntIn.transform.localPosition = t.localPosition;
			_playerSkillCuntIn.transform.localRotation = t.localRotation;
			_playerSkillCuntIn.transform.localScale = t.localScale;
			
			// The illustration sprite exists only on the player and enemy banners; ShowSkillCutIn
			// swaps its atlas and sprite for each creature.
			_playerSkillCuntIn_illust = _playerSkillCuntIn.transform.FindChild("pan_skillaction").FindChild("illust").FindChild("illust_01").GetComponent<UISprite>();
			_playerSkillCuntIn_illustBg = _playerSkillCuntIn.transform.FindChild("pan_skillaction").FindChild("illust_bg_01").GetChild(0).GetComponent<UISprite>();
			_playerSkillNameLabel = _playerSkillCuntIn.transform.FindChild("pan_skillaction").FindChild("skill_name").FindChild("skill_name_01").GetComponent<UILabel>();
			_playerSkillCuntIn.SetActive(false);

			///////////////////////////////////////////////////////////////////
			// 적 스킬 cutIn
			///////////////////////////////////////////////////////////////////

			_enemySkillCuntIn = ResourceLoader.CreatePrefab(Util.Path.GetEffectNGUIPath(), Util.Path.GetEffectNGUIPrefabName("ui_enemy_skillaction_01"));
		
			t = _enemySkillCuntIn.transform;
			
			_enemySkillCuntIn.transform.SetParent(_skillCutInRoot, false);
			_enemySkillCuntIn.transform.localPosition = t.localPosition;
			_enemySkillCuntIn.transform.localRotation = t.localRotation;
			_enemySkillCuntIn.transform.localScale = t.localScale;
			
			_enemySkillCuntIn_illust = _enemySkillCuntIn.transform.FindChild("pan_skillaction").FindChild("illust").FindChild("illust_01").GetComponent<UISprite>();
			_enemySkillCuntIn_illustBg = _enemySkillCuntIn.transform.FindChild("pan_skillaction").FindChild("illust_bg_01").GetChild(0).GetComponent<UISprite>();
			_enemySkillNameLabel = _enemySkillCuntIn.transform.FindChild("pan_skillaction").FindChild("skill_name").FindChild("skill_name_01").GetComponent<UILabel>();
			_enemySkillCuntIn.SetActive(false);

			///////////////////////////////////////////////////////////////////////////////////

			_moveRestrictionSkillCuntIn = ResourceLoader.CreatePrefab(Util.Path.GetEffectNGUIPath(), Util.Path.GetEffectNGUIPrefabName("ui_elemental_skillaction_01"), _skillCutInRoot);
			t = _moveRestrictionSkillCuntIn.transform.FindChild("pan_skillaction");
			_moveRestrictionSkillCutIn_illust = t.FindChild("illust_bg_01").GetChild(0).GetComponent<UISprite>();
			
			var skillNameChild = t.FindChild("skill_name").FindChild("skill_name_01");
			
			_moveRestrictionSkillName = skillNameChild.GetComponent<UILabel>();
			// The description label is a child of the name label, so both are reached through the
			// same skill_name_01 node.
			_moveRestrictionSkillDesc = skillNameChild.FindChild("skill_info_01").GetComponent<UILabel>();
			_moveRestrictionSkillCuntIn.SetActive(false);
		}

		/// <summary>
		/// Entry point for creature casts; a duel id above zero picks the effects and the primary
		/// type from the table in place of skillId.
		/// </summary>
		public void ShowSkillEffect(CreatureActivatior caster, int tileId, int skillId, int skillIdDuel, List<int> rangeTileIds, List<CreatureActivatior> targets, bool isShowCutIn)
		{
			StartCoroutine(ShowSkillEffectCoroutine(caster, tileId, skillId, skillIdDuel, rangeTileIds, targets, isShowCutIn, false));
		}

		/// <summary>
		/// Field casts pass -1 as the duel id, meaning no duel skill, and set isFieldSkill so
		/// values use the field skill level.
		/// </summary>
		public void ShowFieldSkillEffect(CreatureActivatior caster, int tileId, int skillId, List<int> rangeTileIds, List<CreatureActivatior> targets, bool isShowCutIn)
		{
			StartCoroutine(ShowSkillEffectCoroutine(caster, tileId, skillId, -1, rangeTileIds, targets, isShowCutIn, true));
		}

		IEnumerator ShowSkillEffectCoroutine(CreatureActivatior caster, int tileId, int skillId, int skillIdDuel, List<int> rangeTileIds, List<CreatureActivatior> targets, bool isShowCutIn, bool isFieldSkill)
		{
			float directionTime = 0f;

			// For a non-duel cast of a skill that has a duel effect number, a record is queued
			// before anything is shown and flagged complete below once ApplySkillValue has run.
			if( skillIdDuel == -1 && TableCreatureSkill.GetDuelSkillEffNo(skillId) > 0)
			{
				CheckApplySkillValueData skilleffectrundata = new CheckApplySkillValueData(skillId);

				_applyFirstSkillValueList.Add(skilleffectrundata);
			}

			// The banner is started and the cast waits _skillCutInTime; the banner hides itself
			// after _skillCutInPlayTime, which is a separate value.
			if( isShowCutIn )
			{
				ShowSkillCutIn(caster, skillId);

				yield return new WaitForSeconds(GameHandler.direction.skillValue._skillCutInTime);
			}

			// A duel id above zero replaces the skill id for choosing effects and the wait time,
			// while skillId is still passed on to the routines.
			int effectSkillId = skillId;

			if( skillIdDuel > 0)
			{
				effectSkillId = skillIdDuel;
			}

			// Active-effect routines are started, not awaited, so the after-effect routines below
			// start in the same frame and delay themselves by the active effect time.
			switch( TableCreatureSkill.GetActiveEffectTarget(effectSkillId) )
			{
			case EffectTargetType.Target:

				// With no targets, a non-duel cast falls back to the range tiles; a duel cast with
				// no targets shows no active effect.
				if( targets.Count > 0)
				{
					StartCoroutine(ActiveEffectToTargets(caster, tileId, skillId, skillIdDuel, rangeTileIds, targets));
				}
				else if( skillIdDuel < 0 )
				{
					StartCoroutine(ActiveEffectToTiles(caster, tileId, skillId, skillIdDuel, rangeTileIds));
				}
				
				break;

			case EffectTargetType.Tile:

				StartCoroutine(ActiveEffectToTiles(caster, tileId, skillId, skillIdDuel, rangeTileIds));

				break;

			case EffectTargetType.ExceptOnTile:

				StartCoroutine(ActiveEffectToExceptOnTiles(caster, skillId, skillIdDuel, tileId, rangeTileIds));

				break;

			case EffectTargetType.WideRandom:

				StartCoroutine(ActiveEffectToWideRandom(caster, tileId, skillId, skillIdDuel));

				break;

			// WideOnce spawns one effect at once, so it needs no coroutine.
			case EffectTargetType.WideOnce:
				ActiveEffectToWideOnce(caster, skillId, skillIdDuel);
				break;
			}

			// After effects use the skill's own after-effect target type, which can differ from
			// the active one.
			switch( TableCreatureSkill.GetAfterEffectTarget(effectSkillId) )
			{
			case EffectTargetType.Target:

				if( targets.Count > 0)
				{
					StartCoroutine(AfterEffectToTargets(caster, skillId, skillIdDuel, tileId, rangeTileIds, targets));
				}
				else if( GameHandler.data.regionType == RegionType.BattleField && skillIdDuel < 0)
				{
					ActiveType activeType = TableCreatureSkill.GetActivePoint(skillId);

					if( activeType != ActiveType.Dungeon)
					{
						StartCoroutine(AfterEffectToExceptOnTiles(caster, skillId, skillIdDuel, tileId, rangeTileIds));
					}
				}

				break;

			case EffectTargetType.Tile:

				StartCoroutine(AfterEffectToTiles(caster, skillId, skillIdDuel, tileId, rangeTileIds));

				break;

			case EffectTargetType.ExceptOnTile:

				StartCoroutine(AfterEffectToExceptOnTiles(caster, skillId, skillIdDuel, tileId, rangeTileIds));
				
				break;

			case EffectTargetType.WideRandom:

				StartCoroutine(AfterEffectToWideRandom(caster, tileId, skillId, skillIdDuel));

				break;
				
			case EffectTargetType.WideOnce:
				AfterEffectToWideOnce(caster, skillId, skillIdDuel);
				break;
			}


			// The wait time is looked up from the effective skill id, the range and the targets;
			// values are applied only once it has passed.
			directionTime = GameHandler.skillFunc.GetSkillEffectWaitTime(effectSkillId, rangeTileIds, targets);

			yield return new WaitForSeconds(directionTime);

			directionTime = ApplySkillValue(caster, skillId, skillIdDuel, tileId, rangeTileIds, targets, isFieldSkill);

			// Flags every queued record with this skill id complete, including records from
			// earlier casts of the same skill still in the list.
			if( skillIdDuel == -1 && TableCreatureSkill.GetDuelSkillEffNo(skillId) > 0)
			{
				for( int i = 0; i < _applyFirstSkillValueList.Count; i++)
				{
					if( _applyFirstSkillValueList[i]._skillId == skillId)
					{
						_applyFirstSkillValueList[i]._isCompleteApplyValue = true;
					}
				}
			}

			// This last wait only keeps the coroutine running; nothing follows it here.
			if( directionTime > 0f)
			{
				yield return new WaitForSeconds(directionTime);
			}
		}

		/// <summary>
		/// Plays the active effect on each living target in list order. With the Serial spray type
		/// it pauses _skillSerialDelay between targets; otherwise all effects appear in the same
		/// frame.
		/// </summary>
		IEnumerator ActiveEffectToTargets(CreatureActivatior caster, int tileId, int skillId, int skillIdDuel, List<int> rangeTileIds, List<CreatureActivatior> targets)
		{
			int effectSkillId = skillId;

			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			for( int i = 0; i < targets.Count; i++)
			{
				// Targets at zero HP get no effect, and continue also skips the pause after them.
				if( targets[i].GetCreatureHp() == 0) continue;

				DoActiveEffectAction(caster, skillId, skillIdDuel, tileId, targets[i], -1, Vector3.zero);

				// There is no pause after the last target, so three living Serial targets give two
				// pauses.
				if( i + 1 < targets.Count )
				{
					if( TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial )
					{
						yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
					}
				}
			}
		}

		/// <summary>
		/// Straight effects fly to the last tiles of the skill range, one effect per end tile;
		/// every other action plays on each range tile.
		/// </summary>
		IEnumerator ActiveEffectToTiles(CreatureActivatior caster, int tileId, int skillId, int skillIdDuel, List<int> rangeTiles)
		{
			int effectSkillId = skillId;

			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;
			
			if( TableCreatureSkill.GetActiveEffectAction(effectSkillId) == EffectActionType.Straight)
			{
				var lastTiles = GameHandler.skillFunc.GetSkillRangeLastTiles(caster, tileId, skillId);

				for( int i = 0; i < lastTiles.Count; i++)
				{
					DoActiveEffectAction(caster, skillId, skillIdDuel, tileId,  null, lastTiles[i], Vector3.zero);

					if( i + 1 < lastTiles.Count )
					{
						if( TableCreatureSkill.GetActiveEffectSpray(skillId) == EffectSprayType.Serial )
						{
							yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
						}
					}
				}
			}
			else
			{
				for( int i = 0; i < rangeTiles.Count; i++)
				{
					DoActiveEffectAction(caster, skillId, skillIdDuel, tileId,  null, rangeTiles[i], Vector3.zero);
					
					if( i + 1 < rangeTiles.Count )
					{
						if( TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial )
						{
							yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like the tile routine but skips every tile the caster occupies, so the caster's
		/// own tiles get no effect; with a null caster nothing is excluded.
		/// </summary>
		IEnumerator ActiveEffectToExceptOnTiles(CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, List<int> rangeTiles)
		{
			int[] exceptTileIds = null;

			if( caster != null)
			{
				exceptTileIds = caster.GetCreatureGameData().tileIndexArray;
			}

			bool isExceptTile = false;
			List<int> targetTiles = null;

			int effectSkillId = skillId;

			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;
			
			if( TableCreatureSkill.GetActiveEffectAction(effectSkillId) == EffectActionType.Straight)
			{
				targetTiles = GameHandler.skillFunc.GetSkillRangeLastTiles(caster, tileId, effectSkillId);
			}
			else
			{
				targetTiles = rangeTiles;
			}

			// A null list from the range lookup ends the routine without any effect.
			if( targetTiles == null) yield break;
			
			for( int i = 0; i < targetTiles.Count; i++)
			{
				isExceptTile = false;
				
				if( exceptTileIds != null)
				{
					for( int j = 0; j < exceptTileIds.Length; j++)
					{
						if( exceptTileIds[j] == targetTiles[i] )
						{
							isExceptTile = true;
							break;
						}
					}
				}


				if( isExceptTile ) continue;

				DoActiveEffectAction(caster, skillId, skillIdDuel, tileId,  null, targetTiles[i], Vector3.zero);
				
				// The pause test uses list position, not the tiles still to be shown, so if the
				// last tile is excluded the tile before it still pauses.
				if( i + 1 < targetTiles.Count )
				{
					if( TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial )
					{
						yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
					}
				}
			}
		}

		/// <summary>
		/// Spreads the active effect over the shared wide-random positions, one per offset, without
		/// reference to board tiles.
		/// </summary>
		IEnumerator ActiveEffectToWideRandom(CreatureActivatior caster, int tileId, int skillId, int skillIdDuel)
		{
			int effectSkillId = skillId;
			
			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			SkillSecondaryType secondaryType = TableCreatureSkill.GetSecondaryType(skillId);

			// Damage-dealing secondary types shake the camera once for the whole spread, before
			// any effect is placed.
			if( secondaryType == SkillSecondaryType.DamageMulti ||
			   secondaryType == SkillSecondaryType.DamageValue ||
			   secondaryType == SkillSecondaryType.DamageMultiAndAtkValueByTarget ||
			   secondaryType == SkillSecondaryType.DamageMultiAndDefValueByTarget ||
			   secondaryType == SkillSecondaryType.DamageMultiAndHealInterruptRatioByTarget ||
			   secondaryType == SkillSecondaryType.DamageMultiAndDotValueByTarget ||
			   secondaryType == SkillSecondaryType.DamageMultiAndDispellByTarget ||
			   secondaryType == SkillSecondaryType.DamageMultiAndEnergyChargeValueByTarget)
			{
				GameHandler.direction.ProduceShakeCamera(CameraShakeType.RangeSkill, 0f, 0f, 1f);
			}
			
			Vector3 randomPosition = Vector3.zero;
			
			for( int i = 0; i < _posArray.Count; i++)
			{
				// If the i-th x index is 3 and the i-th y index is 7, the position is (-200+3*40,
				// -200+7*40) = (-80, 80).
				randomPosition.x = _posArray[_xPosArrayIndexes[i]];
				randomPosition.y = _posArray[_yPosArrayIndexes[i]];

				// Passing null and -1 makes the action methods use randomPosition directly.
				DoActiveEffectAction(caster, skillId, skillIdDuel, tileId, null, -1, randomPosition);
				
				if( i + 1 < _posArray.Count )
				{
					if( TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial )
					{
						yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
					}
				}
			}
		}

		/// <summary>
		/// Spawns the active effect once with no position or target; SetEffectParentByTeam is given
		/// null as the target.
		/// </summary>
		void ActiveEffectToWideOnce(CreatureActivatior caster, int skillId, int skillIdDuel)
		{
			int effectSkillId = skillId;
			
			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			// The prefab name is the table's effect name with ".prefab" appended, loaded from
			// EffectCombat/.
			var skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(TableCreatureSkill.GetActiveEffect(effectSkillId), ".prefab"));
			
			if( skillEffect != null)
			{
				Util.Layer.SetSortingLayer(skillEffect, "EffectUpper");
				GameHandler.direction.SetEffectParentByTeam(skillEffect, null);
			}

		}

		/// <summary>
		/// Chooses how one active effect moves from the table's action type for the effective skill
		/// id; any other action type spawns nothing.
		/// </summary>
		void DoActiveEffectAction( CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, CreatureActivatior target, int targetTileId, Vector3 targetPos)
		{
			int effectSkillId = skillId;
			
			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			switch( TableCreatureSkill.GetActiveEffectAction(effectSkillId) )
			{
			case EffectActionType.Normal:
				EffectActionNormal(caster, skillId, skillIdDuel, tileId, target, targetTileId, targetPos);
				break;
			case EffectActionType.FallDown:
				EffectActionFallDown(caster, skillId, skillIdDuel, tileId, target, targetTileId, targetPos);
				break;
			case EffectActionType.Straight:
				EffectActionStraight(caster, skillId, skillIdDuel, tileId, target, targetTileId, targetPos);
				break;
			}
		}

		/// <summary>
		/// Places a static effect on the target creature if there is one, else on the tile when
		/// targetTileId is not -1, else at targetPos.
		/// </summary>
		void EffectActionNormal( CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, CreatureActivatior target, int targetTileId, Vector3 targetPos)
		{
			int effectSkillId = skillId;
			
			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;
			
			Vector3 position = Vector3.zero;

			if( target != null)
			{
				position = target.transform.position;
			}
			else if( targetTileId != -1)
			{
				position = GameHandler.data.GetTileInfo(targetTileId).transform.position;
			}
			else
			{
				position = targetPos;
			}

			var skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(TableCreatureSkill.GetActiveEffect(effectSkillId), ".prefab"), position);
			
			if( skillEffect != null)
			{
				Util.Layer.SetSortingLayer(skillEffect, "EffectUpper");
				
				GameHandler.direction.SetEffectParentByTeam(skillEffect, target);

				if( target != null)
				{
					// Effects on a big boss take the big-boss scale as their local scale.
					if( target.IsBigBoss() == true )
					{
						skillEffect.transform.localScale = GameHandler.direction.creatureValue._bigBossScale;
					}
				}

				// A destroy time of zero or less schedules no timed destroy.
				if( TableCreatureSkill.GetActiveEffectDestroyTime(effectSkillId) > 0f)
				{
					DestroyEffectDelay(skillEffect, TableCreatureSkill.GetActiveEffectDestroyTime(effectSkillId));
				}
			}
		}

		void EffectActionFallDown( CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, CreatureActivatior target, int targetTileId, Vector3 targetPos)
		{
			EffectMoveTo(caster, skillId, skillIdDuel, tileId, target, targetTileId, targetPos, true);
		}

		void EffectActionStraight( CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, CreatureActivatior target, int targetTileId, Vector3 targetPos)
		{
			EffectMoveTo(caster, skillId, skillIdDuel, tileId, target, targetTileId, targetPos, false);
		}

		/// <summary>
		/// Spawns the active effect at a start point and tweens it linearly to the hit point over
		/// the table's active effect time. FallDown starts above and to one side of the hit point;
		/// Straight starts at the caster, or at the tileId tile when there is no caster.
		/// </summary>
		void EffectMoveTo(CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, CreatureActivatior target, int targetTileId, Vector3 targetPos, bool isFallDown)
		{
			Vector3 moveFrom = Vector3.zero;
			Vector3 moveTo = Vector3.zero;
			
			if( isFallDown)
			{
				if( target != null)
				{
					moveTo = target.transform.position;
				}
				else if( targetTileId != -1)
				{
					moveTo = GameHandler.data.GetTileInfo(targetTileId).transform.position;
				}
				else
				{
					moveTo = targetPos;
				}
				
				// For a hit at (100, 50) a fall starts at (450, 350); for a red-team caster the
				// start is mirrored to (-250, 350).
				moveFrom.x = moveTo.x + 350f;
				moveFrom.y = moveTo.y + 300f;

				if( caster != null && caster.GetCreatureGameData().teamSide == TeamEnum.RedTeam)
				{
					moveFrom.x = moveTo.x - 350f;
					moveFrom.y = moveTo.y + 300f;
				}
				
			}
			else
			{
				if( caster != null)
				{
					moveFrom = caster.transform.position;
				}
				else
				{
					// With no caster the start is the cast tile, so tileId must resolve to a tile
					// here.
					moveFrom = GameHandler.data.GetTileInfo(tileId).transform.position;
				}
				
				if( target != null)
				{
					moveTo = target.transform.position;
				}
				else if( targetTileId != -1)
				{
					moveTo = GameHandler.data.GetTileInfo(targetTileId).transform.position;
				}
				else
				{
					moveTo = targetPos;
				}
			}


			int effectSkillId = skillId;
			
			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			GameObject skillEffect = null;

			// Red-team casters spawn the effect with a fixed rotation passed to the loader; other
			// casters spawn it without one.
			if( caster != null && caster.GetCreatureGameData().teamSide == TeamEnum.RedTeam)
			{
				Quaternion newRotation =new Quaternion( 1f, 180f, 1f, 1f);
				
				skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(TableCreatureSkill.GetActiveEffect(effectSkillId), ".prefab"), moveFrom, newRotation);
			}
			else
			{
				skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(TableCreatureSkill.GetActiveEffect(effectSkillId), ".prefab"), moveFrom);
			}


			if( skillEffect != null)
			{
				GameHandler.direction.SetEffectParentByTeam(skillEffect, target);
				Util.Layer.SetSortingLayer(skillEffect, "EffectUpper");
				
				iTween.MoveTo(skillEffect, iTween.Hash(	"position", moveTo,
				                                "easeType", "linear",
				                                "time", TableCreatureSkill.GetActiveEffectTime(effectSkillId)) );

				// The timed destroy starts together with the tween and does not wait for the move
				// to finish.
				if( TableCreatureSkill.GetActiveEffectDestroyTime(effectSkillId) > 0f)
				{
					DestroyEffectDelay(skillEffect, TableCreatureSkill.GetActiveEffectDestroyTime(effectSkillId));
				}
			}
		}

		/// <summary>
		/// Waits the active effect time of skillId, then spawns the after effect on the target,
		/// tile or position. Effects from casters on the enemy team go on the UI sorting layer and
		/// all others on EffectUpper.
		/// </summary>
		IEnumerator ShowAfterSkillEffect( CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, CreatureActivatior target, int targetTileId, Vector3 targetPos)
		{
			float activeEffectRunTime = TableCreatureSkill.GetActiveEffectTime(skillId);
			
			yield return new WaitForSeconds(activeEffectRunTime);
			
			Vector3 effectPos = Vector3.zero;
			
			if( target != null)
			{
				effectPos = target.transform.position;
			}
			else if( targetTileId != -1)
			{
				effectPos = GameHandler.data.GetTileInfo(targetTileId).transform.position;
			}
			else
			{
				effectPos = targetPos;
			}

			int effectSkillId = skillId;

			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;
			
			var skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(TableCreatureSkill.GetAfterEffect(effectSkillId), ".prefab"), effectPos);
			
			if( skillEffect != null)
			{
				if( caster != null  && caster.GetCreatureGameData().teamSide == GameHandler.data.enemyTeam )
				{
					Util.Layer.SetSortingLayer(skillEffect, "UI");
				}
				else
				{
					Util.Layer.SetSortingLayer(skillEffect, "EffectUpper");
				}
				
				GameHandler.direction.SetEffectParentByTeam(skillEffect, target);

				if( target != null)
				{
					if( target.IsBigBoss() == true )
					{
						skillEffect.transform.localScale = GameHandler.direction.creatureValue._bigBossScale;
					}
				}
			}

			// The destroy time is read from the effective skill id, and a destroy is scheduled
			// whenever it is above zero.
			float destroyTime = TableCreatureSkill.GetAfterEffectDestroyTime(effectSkillId);
			
			if( destroyTime > 0f)
			{
				DestroyEffectDelay(skillEffect, destroyTime);
			}
		}

		/// <summary>
		/// Starts one delayed after effect per living target. The gap between starts is zero when
		/// the active target type is WideOnce, _skillSerialDelay when the spray is Serial, and zero
		/// otherwise. Unlike the active routines, it yields between targets even when the gap is
		/// zero.
		/// </summary>
		IEnumerator AfterEffectToTargets(CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, List<int> rangeTileIds, List<CreatureActivatior> targets)
		{
			int effectSkillId = skillId;


			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;
			
			float sprayTypeDelay = 0f;

			if( TableCreatureSkill.GetActiveEffectTarget(effectSkillId) == EffectTargetType.WideOnce)
			{
				sprayTypeDelay = 0f;
			}
			else if(TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial)
			{
				sprayTypeDelay = GameHandler.direction.skillValue._skillSerialDelay;
			}

			for( int i = 0; i < targets.Count; i++)
			{
				if( targets[i].GetCreatureHp() == 0) continue;

				StartCoroutine(ShowAfterSkillEffect(caster, skillId, skillIdDuel, tileId, targets[i], -1, Vector3.zero));
				
				if( i + 1 < targets.Count)
				{
					yield return new WaitForSeconds(sprayTypeDelay);
				}
			}
		}

		/// <summary>
		/// Uses the same gap rule as the target version; Straight actions use the last range tiles
		/// looked up with the effective skill id.
		/// </summary>
		IEnumerator AfterEffectToTiles(CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, List<int> rangeTiles)
		{
			int effectSkillId = skillId;


			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			float sprayTypeDelay = 0f;
			
			if( TableCreatureSkill.GetActiveEffectTarget(effectSkillId) == EffectTargetType.WideOnce)
			{
				sprayTypeDelay = 0f;
			}
			else if(TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial)
			{
				sprayTypeDelay = GameHandler.direction.skillValue._skillSerialDelay;
			}

			if( TableCreatureSkill.GetActiveEffectAction(effectSkillId) == EffectActionType.Straight )
			{
				var lastTiles = GameHandler.skillFunc.GetSkillRangeLastTiles(caster, tileId, effectSkillId);

				for( int i = 0; i < lastTiles.Count; i++)
				{
					StartCoroutine(ShowAfterSkillEffect(caster, skillId, skillIdDuel, tileId, null, lastTiles[i], Vector3.zero));
					
					if( i + 1 < lastTiles.Count)
					{
						yield return new WaitForSeconds(sprayTypeDelay);
					}
				}
			}
			else
			{
				for( int i = 0; i < rangeTiles.Count; i++)
				{
					StartCoroutine(ShowAfterSkillEffect(caster, skillId, skillIdDuel, tileId, null, rangeTiles[i], Vector3.zero));
					
					if( i + 1 < rangeTiles.Count)
					{
						yield return new WaitForSeconds(sprayTypeDelay);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors ActiveEffectToExceptOnTiles, but each kept tile starts a delayed after effect
		/// instead of an active one.
		/// </summary>
		IEnumerator AfterEffectToExceptOnTiles(CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, List<int> rangeTiles)
		{
			int effectSkillId = skillId;
			
			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			int[] exceptTileIds = null;
			
			if( caster != null)
			{
				exceptTileIds = caster.GetCreatureGameData().tileIndexArray;
			}
			
			bool isExceptTile = false;
			List<int> targetTiles = null;
			
			if( TableCreatureSkill.GetActiveEffectAction(effectSkillId) == EffectActionType.Straight)
			{
				targetTiles = GameHandler.skillFunc.GetSkillRangeLastTiles(caster, tileId, effectSkillId);
			}
			else
			{
				targetTiles = rangeTiles;
			}
			
			if( targetTiles == null) yield break;
			
			for( int i = 0; i < targetTiles.Count; i++)
			{
				isExceptTile = false;
				
				if( exceptTileIds != null)
				{
					for( int j = 0; j < exceptTileIds.Length; j++)
					{
						if( exceptTileIds[j] == targetTiles[i] )
						{
							isExceptTile = true;
							break;
						}
					}
				}
				
				
				if( isExceptTile ) continue;

				StartCoroutine(ShowAfterSkillEffect(caster, skillId, skillIdDuel, tileId, null, targetTiles[i], Vector3.zero));
				
				if( i + 1 < targetTiles.Count )
				{
					if( TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial )
					{
						yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same shuffled positions in the same order as the active wide-random spread, so
		/// each after effect lands where an active effect was placed.
		/// </summary>
		IEnumerator AfterEffectToWideRandom(CreatureActivatior caster, int tileId, int skillId, int skillIdDuel)
		{
			int effectSkillId = skillId;


			if( skillIdDuel > 0 ) effectSkillId = skillIdDuel;

			float sprayTypeDelay = 0f;
			
			if( TableCreatureSkill.GetActiveEffectTarget(effectSkillId) == EffectTargetType.WideOnce)
			{
				sprayTypeDelay = 0f;
			}
			else if(TableCreatureSkill.GetActiveEffectSpray(effectSkillId) == EffectSprayType.Serial)
			{
				sprayTypeDelay = GameHandler.direction.skillValue._skillSerialDelay;
			}

			Vector3 randomPos = Vector3.zero;
			
			for( int i = 0; i < _posArray.Count; i++)
			{
				randomPos.x = _posArray[_xPosArrayIndexes[i]];
				randomPos.y = _posArray[_yPosArrayIndexes[i]];
				
				StartCoroutine(ShowAfterSkillEffect(caster, skillId, skillIdDuel, tileId, null, -1, randomPos));
				
				if( i + 1 < _posArray.Count)
				{
					yield return new WaitForSeconds(sprayTypeDelay);
				}
			}
		}

		/// <summary>
		/// Passes -1 for both tile ids and no target, so the after effect is spawned at
		/// Vector3.zero before being parented.
		/// </summary>
		void AfterEffectToWideOnce(CreatureActivatior caster, int skillId, int skillIdDuel)
		{
			StartCoroutine(ShowAfterSkillEffect(caster, skillId, skillIdDuel, -1, null, -1, Vector3.zero));
		}

		/// <summary>
		/// Applies the skill's result by primary type, read from the duel skill when its id is
		/// above zero. Levels come from the field skill level for field casts, from the caster's
		/// skill and upgrade levels for creature casts, and are 1 and 0 when there is no caster.
		/// Returns the active routine's value for Active, 1 for Buff and Debuff, and 0 for any
		/// other type.
		/// </summary>
		float ApplySkillValue( CreatureActivatior caster, int skillId, int skillIdDuel, int tileId, List<int> tileIds, List<CreatureActivatior> targets, bool isFieldSkill)
		{
			float resultValue = 0f;

			SkillPrimaryType primaryType = TableCreatureSkill.GetPrimaryType(skillId);

			if( skillIdDuel > 0 )
			{
				primaryType = TableCreatureSkill.GetPrimaryType(skillIdDuel);
			}
			
			switch( primaryType )
			{
			case SkillPrimaryType.Active:
				
				if( isFieldSkill)
				{
					resultValue = ApplyActiveSkillValue(caster, tileId, skillId, skillIdDuel, GameHandler.data.fieldSkillLevel, 0, tileIds, targets);
				}
				else if( caster != null)
				{
					resultValue = ApplyActiveSkillValue(caster, tileId, skillId, skillIdDuel, caster.GetCreatureGameData().skillLevel, caster.GetCreatureGameData().skillUpgradeLevel, tileIds, targets);
				}
				else
				{
					resultValue = ApplyActiveSkillValue(caster, tileId, skillId, skillIdDuel, 1, 0, tileIds, targets);
				}

				break;
			case SkillPrimaryType.Buff:
			case SkillPrimaryType.Debuff:
				
				if( isFieldSkill)
				{
					resultValue = AddBuffSkillValueToTargets(tileId, skillId, skillIdDuel, GameHandler.data.fieldSkillLevel, 0, caster, targets);
				}
				else if( caster != null)
				{
					resultValue = AddBuffSkillValueToTargets(tileId, skillId, skillIdDuel, caster.GetCreatureGameData().skillLevel, caster.GetCreatureGameData().skillUpgradeLevel, caster, targets);
				}
				else
				{
					resultValue = AddBuffSkillValueToTargets(tileId, skillId, skillIdDuel, 1, 0, caster, targets);
				}

				break;
			}

			return resultValue;
		}

		/// <summary>
		/// For every range tile and every living target standing on it, applies the skill through
		/// GameHandler.skill, so a target covering several range tiles is hit once per tile.
		/// Returns the value of the last hit, or 0 if no target stood on a range tile.
		/// </summary>
		float ApplyActiveSkillValue( CreatureActivatior caster, int tileId, int skillId, int skillidDuel, int skillLevel, int skillUpgradeLevel, List<int> tileIds, List<CreatureActivatior> targets)
		{
			float hitDamage = 0f;
			
			SkillSecondaryType secondaryType = TableCreatureSkill.GetSecondaryType(skillId);

			EffectTargetType targetType = TableCreatureSkill.GetActiveEffectTarget(skillId);

			if( skillidDuel > 0)
			{
				targetType = TableCreatureSkill.GetActiveEffectTarget(skillidDuel);
			}

			bool isDirection = false;
			
			// Per-hit camera shakes are limited to DamageMulti and DamageValue skills whose active
			// target type is not WideOnce or WideRandom.
			if( targetType != EffectTargetType.WideOnce && targetType != EffectTargetType.WideRandom)
			{
				if( secondaryType == SkillSecondaryType.DamageMulti ||
				   secondaryType == SkillSecondaryType.DamageValue )
				{
					isDirection = true;
				}
			}
			
			Tile tile = null;
			
			for( int tileIndex = 0; tileIndex < tileIds.Count; tileIndex++)
			{
				tile = GameHandler.data.GetTileInfo(tileIds[tileIndex]);
				
				for( int targetIndex = 0; targetIndex < targets.Count; targetIndex++)
				{
					if( targets[targetIndex].GetCreatureHp() == 0) continue;

					if( tile._linkedCreature != null && tile._linkedCreature == targets[targetIndex] )
					{
						hitDamage = GameHandler.skill.ApplyActiveSkillTarget(caster, skillId, skillidDuel, skillLevel, skillUpgradeLevel, tileId, targets[targetIndex], tileIds[tileIndex]);
						
						
						// Big bosses do not shake the camera; every other living target of a
						// direct damage skill shakes it once per hit.
						if( targets[targetIndex].IsBigBoss() == false )
						{
							if( isDirection )
							{
								if( secondaryType == SkillSecondaryType.DamageMulti ||
								   secondaryType == SkillSecondaryType.DamageValue )
								{
									GameHandler.direction.ProduceShakeCamera(CameraShakeType.NormalAttack, 0f, 0f, 1f);
								}
							}
						}
					}
				}
			}
			
			return hitDamage;
		}

		/// <summary>
		/// Adds the buff or debuff to each living target with 0 as the last argument, and returns 1
		/// in every case.
		/// </summary>
		float AddBuffSkillValueToTargets( int tileId, int skillId, int skillIdDuel, int skillLevel, int skillUpgradeLevel, CreatureActivatior caster, List<CreatureActivatior> targets)
		{
			for( int i = 0; i < targets.Count; i++)
			{
				if( targets[i].GetCreatureHp() == 0) continue;

				GameHandler.skill.AddBuffSkillValue(caster, targets[i], skillId, skillIdDuel, skillLevel, skillUpgradeLevel, 0f);
			}

			return 1f;
		}

		/// <summary>
		/// Uses an iTween value tween on this object as a timer: after time seconds, iTween calls
		/// OnCompelteSkillEffect here with the effect, which destroys it. The callbacks are found
		/// by their name strings, so the method names must stay spelled as in the hash.
		/// </summary>
		public void DestroyEffectDelay(GameObject effectObject, float time)
		{
			iTween.ValueTo(
				this.gameObject,
				iTween.Hash(
					"from", 0f,
					"to", 1f,
					"time", time,
					"onupdate", "OnUpateSkillEffect",
					"OnComplete", "OnCompelteSkillEffect",
					"OnCompleteTarget", this.gameObject,
					"OnCompleteParams", effectObject
					)
				);
		}

		/// <summary>
		/// Named as the timer tween's update callback; it does nothing.
		/// </summary>
		void OnUpateSkillEffect()
		{

		}

		/// <summary>
		/// The parameter arrives as object and is cast back to the GameObject passed to
		/// DestroyEffectDelay.
		/// </summary>
		void OnCompelteSkillEffect(object effect)
		{
			Destroy((GameObject)effect);
		}

		/// <summary>
		/// With no creature, the cast counts as a field skill: it uses the _02 element backgrounds
		/// and shows a banner only when the skill's caster type is Field. With a creature, it uses
		/// the _01 backgrounds and shows the player or enemy banner with that creature's
		/// illustration. Each banner is hidden again by a tween lasting _skillCutInPlayTime.
		/// </summary>
		public void ShowSkillCutIn(CreatureActivatior creature, int skillId)
		{
			var illustBgName = string.Empty;

			if( creature == null)
			{
				switch(TableCreatureSkill.GetElemental(skillId))
				{
				case ElementalType.Dark :
					illustBgName = "ui_field_skillaction_dark_bg_02";
					
					break;
					
				case ElementalType.Fire:
					illustBgName = "ui_field_skillaction_fire_bg_02";
					
					break;
					
				case ElementalType.Forest:
					illustBgName = "ui_field_skillaction_forest_bg_02";
					
					break;
					
				case ElementalType.Light:
					illustBgName = "ui_field_skillaction_light_bg_02";
					
					break;
					
				case ElementalType.Neutral:
					illustBgName = "ui_field_skillaction_neutral_bg_02";
					
					break;
					
				case ElementalType.Water:
					illustBgName = "ui_field_skillaction_water_bg_02";
					
					break;
				}

				// A null creature with a non-Field caster type shows no banner, though
				// ShowSkillEffectCoroutine still waits the cut-in time.
				if( TableCreatureSkill.GetCaster(skillId) == SkillCasterType.Field)
				{
					if( TableCreatureSkill.GetSecondaryType(skillId) == SkillSecondaryType.MoveRestricrion)
					{
						_moveRestrictionSkillCutIn_illust.spriteName = illustBgName;

						_moveRestrictionSkillName.text = TableCreatureSkill.GetName(skillId);

						// The description is a format string filled with the skill's value,
						// multiplier and ratio as arguments 0, 1 and 2.
						_moveRestrictionSkillDesc.text = string.Format(TableCreatureSkill.GetDescription(skillId), Util.GameContents.GetSkillValue(skillId), Util.GameContents.GetSkillMulti(skillId), Util.GameContents.GetSkillRatio(skillId));

						_moveRestrictionSkillCuntIn.SetActive(true);
						
						iTween.ValueTo(
							this.gameObject,
							iTween.Hash(
							"from", 0f,
							"to", 1f,
							"time", GameHandler.direction.skillValue._skillCutInPlayTime,
							"OnUpdate", "UpdateCutInDirection",
							"OnComplete", "DisableCutInObject",
							"OnCompleteTarget", this.gameObject,
							"OnCompleteParams", _moveRestrictionSkillCuntIn
							)
							);

					}
					else
					{
						_fieldSkillCuntIn_illustBg.spriteName = illustBgName;
						
						_fieldSkillNameLabel.text = TableCreatureSkill.GetName(skillId);
						
						_fieldSkillCutIn.SetActive(true);
						
						iTween.ValueTo(
							this.gameObject,
							iTween.Hash(
							"from", 0f,
							"to", 1f,
							"time", GameHandler.direction.skillValue._skillCutInPlayTime,
							"OnUpdate", "UpdateCutInDirection",
							"OnComplete", "DisableCutInObject",
							"OnCompleteTarget", this.gameObject,
							"OnCompleteParams", _fieldSkillCutIn
							)
							);
					}
				}
			}
			else
			{
				switch(TableCreatureSkill.GetElemental(skillId))
				{
				case ElementalType.Dark :
					illustBgName = "ui_field_skillaction_dark_bg_01";

					break;
					
				case ElementalType.Fire:
					illustBgName = "ui_field_skillaction_fire_bg_01";
					
					break;
					
				case ElementalType.Forest:
					illustBgName = "ui_field_skillaction_forest_bg_01";
					
					break;
					
				case ElementalType.Light:
					illustBgName = "ui_field_skillaction_light_bg_01";
					
					break;
					
				case ElementalType.Neutral:
					illustBgName = "ui_field_skillaction_neutral_bg_01";
					
					break;
					
				case ElementalType.Water:
					illustBgName = "ui_field_skillaction_water_bg_01";
					
					break;
				}
				
				// Creatures on the player team use the player banner; every other creature uses
				// the enemy banner.
				if( creature.GetCreatureGameData().teamSide == GameHandler.data.playerTeam)
				{
					string path = TableCreature.GetIllustAtlasName(creature.GetCreatureGameData().tableIndex);
					string name = TableCreature.GetIllustName(creature.GetCreatureGameData().tableIndex);
					
					// The illustration can sit in a different atlas for each creature, so the
					// atlas is switched together with the sprite name.
					Util.ATLAS.ChangeAtlasWithSprite(_playerSkillCuntIn_illust, path, name);
					_playerSkillCuntIn_illustBg.spriteName = illustBgName;			
					_playerSkillNameLabel.text = TableCreatureSkill.GetName(skillId);
					
					_playerSkillCuntIn.SetActive(true);

					iTween.ValueTo(
						this.gameObject,
						iTween.Hash(
						"from", 0f,
						"to", 1f,
						"time", GameHandler.direction.skillValue._skillCutInPlayTime,
						"OnUpdate", "UpdateCutInDirection",
						"OnComplete", "DisableCutInObject",
						"OnCompleteTarget", this.gameObject,
						"OnCompleteParams", _playerSkillCuntIn
						)
						);
				}
				else
				{
					string path = TableCreature.GetIllustAtlasName(creature.GetCreatureGameData().tableIndex);
					string name = TableCreature.GetIllustName(creature.GetCreatureGameData().tableIndex);
					
					Util.ATLAS.ChangeAtlasWithSprite(_enemySkillCuntIn_illust, path, name);
					_enemySkillCuntIn_illustBg.spriteName = illustBgName;			
					_enemySkillNameLabel.text = TableCreatureSkill.GetName(skillId);
					
					_enemySkillCuntIn.SetActive(true);

					iTween.ValueTo(
						this.gameObject,
						iTween.Hash(
						"from", 0f,
						"to", 1f,
						"time", GameHandler.direction.skillValue._skillCutInPlayTime,
						"OnUpdate", "UpdateCutInDirection",
						"OnComplete", "DisableCutInObject",
						"OnCompleteTarget", this.gameObject,
						"OnCompleteParams", _enemySkillCuntIn
						)
						);
				}
			}
		}

		/// <summary>
		/// Named as the cut-in tween's update callback; it does nothing.
		/// </summary>
		void UpdateCutInDirection()
		{

		}

		/// <summary>
		/// Called when the cut-in tween completes, with the banner passed through OnCompleteParams.
		/// </summary>
		void DisableCutInObject(GameObject cutInObject)
		{
			cutInObject.SetActive(false);
		}

		/// <summary>
		/// Fades out every mark created under the default root and forgets them, passing
		/// isDoDestroy to each FadeOut. Charging marks are not in this list and are left as they
		/// are.
		/// </summary>
		public void HideAllSkillRangeMark(bool isDoDestroy)
		{
			for( int i = 0; i < _skillRangeList.Count; i++)
			{
				_skillRangeList[i].FadeOut(isDoDestroy);
			}
			
			_skillRangeList.Clear();
		}

		/// <summary>
		/// Destroy takes effect at the end of the frame, so childCount does not shrink during the
		/// loop and each child is reached. The charging root is not touched.
		/// </summary>
		public void DestroySkillRangeMark()
		{
			for( int i = 0; i < _skillMarkRoot.childCount; i++)
			{
				Destroy(_skillMarkRoot.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// 땅에 대한 메테오 사인 차저 클래스의 스킬 범위 마크 표시
		/// </summary>
		/// <param name="attacker">Attacker.</param>
		/// <param name="destTileIndex">Destination tile index of a charge.</param>
		public void ShowAttackerSkillRangeDirectionCharged( CreatureActivatior attacker, int destTileIndex)
		{
			// Stores the charge destination on the attacker's skill, then marks the range around
			// that destination rather than around the attacker.
			attacker.GetCreatureskill().chargingSkillTileId = destTileIndex;
			
			List<int> tileIndexes = null;
			tileIndexes = GameHandler.skillFunc.FindSkillRangeTileIndexes(attacker, destTileIndex,  attacker.GetCreatureskill().skillId, -1);

			List<CreatureActivatior> targets = GameHandler.skillFunc.FindSkillTargets(attacker, tileIndexes, attacker.GetCreatureskill().skillId, -1);
		
			Tile tile = null;
			SkillRangeMark skillrange = null;
			bool isaddedtargetlist = false;
			
			for( int i = 0; i < tileIndexes.Count; i++)
			{

				
				// The attacker's first tile gets the current-tile mark when it falls inside the
				// range.
				if( tileIndexes[i] == attacker.GetCreatureGameData().tileIndexArray[0] )
				{
					GameHandler.direction.ShowCurrentTileMark(tileIndexes[i], true);
				}
				
				// The destination tile gets no range or target mark; if it is also the attacker's
				// first tile, the current-tile mark above is still shown.
				if(tileIndexes[i] == destTileIndex)
				{
					continue;
				}
				
				isaddedtargetlist = false;
				tile = GameHandler.data.GetTileInfo(tileIndexes[i]); // 범위에 잡힌 타일 정보
				
				if( tile == null)
				{
					// A tile id with no tile info is logged and gets no mark.
					Debug.Log("tile == null");
				}
				else
				{
					// A tile whose creature is a target gets a target mark, and any other tile
					// gets a range mark, including tiles holding non-targets. All go under the
					// charging root and into the attacker's chargingSkillRangeList, so
					// HideAllSkillRangeMark does not reach them.
					for( int j = 0; j < targets.Count; j++)
					{
						if( tile._linkedCreature == targets[j]  )
						{
							skillrange = ShowSkillTargetMark(tile, _skillMarkRootcharging);
							attacker.GetCreatureskill().chargingSkillRangeList.Add(skillrange);
							isaddedtargetlist = true;
							break;
						}
					}
					if( isaddedtargetlist == false)
					{
						skillrange = ShowSkillRangeMark(tile, _skillMarkRootcharging);
						attacker.GetCreatureskill().chargingSkillRangeList.Add(skillrange);
					}
					
				}
			}
		}
		
		/// <summary>
		/// Shows the attacker skill range direction.
		/// </summary>
		/// <param name="attacker">Attacker.</param>
		public void ShowAttackerSkillRangeDirection( CreatureActivatior attacker)
		{
			// Unlike the charged version, the range is centred on the attacker's first tile, and
			// the marks go under the default root, where HideAllSkillRangeMark tracks them.
			// Occupied tiles whose creature is not a target get no mark.
			List<int> tileIndexes = null;
			tileIndexes = GameHandler.skillFunc.FindSkillRangeTileIndexes(attacker, attacker.GetCreatureGameData().tileIndexArray[0],  attacker.GetCreatureskill().skillId, -1);
			List<CreatureActivatior> targets = GameHandler.skillFunc.FindSkillTargets(attacker, tileIndexes, attacker.GetCreatureskill().skillId, -1);
			Tile tile = null;
			
			for( int i = 0; i < tileIndexes.Count; i++)
			{
				if( tileIndexes[i] == attacker.GetCreatureGameData().tileIndexArray[0] )
				{
					GameHandler.direction.ShowCurrentTileMark(tileIndexes[i], true);
				}
				
				tile = GameHandler.data.GetTileInfo(tileIndexes[i]); // 범위에 잡힌 타일 정보
				
				if( null == tile ) continue;			
				
				if( tile._linkedCreature == null)
				{
					ShowSkillRangeMark(tile, null);
				}
				else
				{
					if( targets == null)
						continue;
					
					for( int j = 0; j < targets.Count; j++)
					{
						if( tile._linkedCreature == targets[j]  )
						{
							ShowSkillTargetMark(tile, null);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks a field skill's range the same way as ShowAttackerSkillRangeDirection, but shows
		/// no current-tile mark.
		/// </summary>
		public void ShowFieldSkillRange(int curTileId, List<int> tileIds, List<CreatureActivatior> targets)
		{
			Tile tile = null;

			for( int index = 0; index < tileIds.Count; index++)
			{
				tile = GameHandler.data.GetTileInfo(tileIds[index]);
				
				if( null == tile ) continue;			
				
				if( tile._linkedCreature == null)
				{
					ShowSkillRangeMark(tile, null);
				}
				else
				{
					if( targets == null)
						continue;
					
					for( int i = 0; i < targets.Count; i++)
					{
						if( tile._linkedCreature == targets[i]  )
						{
							ShowSkillTargetMark(tile, null);
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Creates a target mark on the tile. A null parent means the default mark root, and only
		/// then is the mark added to _skillRangeList; with an explicit parent the caller keeps the
		/// returned mark.
		/// </summary>
		SkillRangeMark ShowSkillTargetMark( Tile targetTile,  Transform parent)
		{
			GameObject markObj = null;
			SkillRangeMark mark = null;
			Transform p = parent;
			
			if( null == parent )			
				p = _skillMarkRoot;		
			
			markObj = ResourceLoader.CreatePrefab("EffectUI/", "ui_mark_skilltarget.prefab", p);
			mark = markObj.AddComponent<SkillRangeMark>();
			
			if( null == parent )
			{
				_skillRangeList.Add(mark);
			}
			
			// The position is set after parenting and in world space, so the parent's transform
			// does not offset the mark from its tile.
			markObj.transform.position = targetTile.transform.position;
			return mark;
		}
		
		/// <summary>
		/// Works like ShowSkillTargetMark but uses the range mark prefab.
		/// </summary>
		SkillRangeMark ShowSkillRangeMark( Tile targetTile,  Transform parent)
		{
			GameObject markObj = null;
			SkillRangeMark mark = null;
			Transform p = parent;
			
			if( null == parent )			
				p = _skillMarkRoot;		
			
			
			
			markObj = ResourceLoader.CreatePrefab("EffectUI/", "ui_mark_skillrange.prefab", p);
			
			mark = markObj.AddComponent<SkillRangeMark>();
			
			if( null == parent )
			{
				_skillRangeList.Add(mark);
			}
			
			markObj.transform.position = targetTile.transform.position;
			return mark;
		}

		/// <summary>
		/// Destroys every child of the skill effect root, including the raid finishing-attack
		/// effects; deferred destruction keeps childCount steady during the loop.
		/// </summary>
		public void DestroySkillEffect()
		{
			GameObject effectObj = null;
			
			for(int i = 0; i < _skillEffectRoot.childCount; i++)
			{
				
				effectObj = _skillEffectRoot.GetChild(i).gameObject;
				
				Destroy(effectObj);
			}
		}

		/// <summary>
		/// Starts the finishing attack without waiting for it, then sends the raid result after the
		/// fixed wide-area run time; the result call does not wait for the damage step in
		/// ProduceLastAttackSkill.
		/// </summary>
		public IEnumerator RaidLastAttackCoroutine()
		{
			StartCoroutine(ProduceLastAttackSkill());

			yield return new WaitForSeconds(GameHandler.direction.skillValue._activeSkillWideAreaRunTime);

			GameHandler.dungeonUI.SendRaidResult();
		}

		/// <summary>
		/// Spawns the raid's gem attack effect at each shuffled wide-random position with a random
		/// pause between them, then computes the damage and applies it to the first red-team
		/// creature.
		/// </summary>
		IEnumerator ProduceLastAttackSkill()
		{
			// The first red-team creature is taken as the boss, so that list must hold at least
			// one creature.
			var bigBoss = GameHandler.data.redTeamCreatures[0];
			int skillId = TableRaidList.GetGemAttackIndex(StorageDungeon.instance.currentRaidTableNo);
			GameObject skillEffect = null;
			
			Vector3 randomPosition = Vector3.zero;
			
			for( int i = 0; i < _posArray.Count; i++)
			{
				randomPosition.x = _posArray[_xPosArrayIndexes[i]];
				randomPosition.y = _posArray[_yPosArrayIndexes[i]];
				
				skillEffect = ResourceLoader.CreatePrefab("EffectCombat/", Util.Text.StringFormat(TableCreatureSkill.GetActiveEffect(skillId), ".prefab"), randomPosition);
				Util.Layer.SetSortingLayer(skillEffect, "EffectUpper");
				
				// Parenting to _skillEffectRoot lets DestroySkillEffect remove these effects.
				skillEffect.transform.parent = _skillEffectRoot;
				
				// Each pause is drawn from 0 to 0.3 seconds with Unity's random generator; eleven
				// pauses add up to at most 3.3 seconds before damage is applied.
				float delay = Random.Range(0f, 0.3f);
				
				yield return new WaitForSeconds(delay);
			}
			// 대 데미지 구하기 시작

			float resultDamage = 0f;
			// Example: a table value of 1000 at an elemental rate of 1.5 gives 1500, and a defense
			// of 200 leaves 1300. If the reduction leaves that unchanged and the boss is level 11
			// with an increase of 10, adding 100 gives 1400.
			float elementalValue = CreatureDamageBase.GetElementalRate(TableCreatureSkill.GetElemental(skillId), bigBoss.GetCreatureGameData().elemental);
			
			resultDamage = TableCreatureSkill.GetResultByValue(skillId);
			
			resultDamage *= elementalValue;
			
			resultDamage -= bigBoss.GetCreatureGameData().defense;
			// The reduction helper receives the damage by ref, and its return value also
			// overwrites it.
			resultDamage = GameHandler.skillFunc.SKILLDAMAGE_FORMULA_BuffDamageReduce(bigBoss, ref resultDamage);
			
			// Level scaling is added after defense and reduction, so a level 1 boss adds nothing.
			resultDamage += (bigBoss.GetCreatureGameData().level - 1) * TableCreatureSkill.GetIncreaseValue(skillId);

			// Anything at or below zero is raised to 1, so the hit always does at least 1.
			if(resultDamage <= 0f)
			{
				resultDamage = 1f;
			}
			
			// HP loses the floored value, for example 1400 for 1400.7, while the damage display
			// receives the unfloored float.
			bigBoss.DecreaseHP(Mathf.FloorToInt(resultDamage));
			bigBoss.SyncHPGauge();
			
			bigBoss.UnderAttackBySkill(skillId);
			
			GameHandler.damage.ShowSkillDamage(skillId, bigBoss.transform.position, resultDamage, 0.5f);

			// 대 데미지 구하기 끝
		}
	}
}
