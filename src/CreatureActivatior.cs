using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// A creature on the battle field: its HP, its place on the tiles, what it can attack this
	/// turn, the damage it has composed against each target, and its death, revival, moves and
	/// status effects. Combat runs in two phases: the value phase (Attack) changes the real HP,
	/// the direction phase (AttackDirection) brings the HP gauge down to it.
	/// </summary>
	public class CreatureActivatior : CreatureBase
	{
		List<CreatureActivatior> _attackableTargets = new List<CreatureActivatior>();
		List<Tile> _attackableTiles = new List<Tile>();
		List<CreatureActivatior> _counterTargets = new List<CreatureActivatior>();
		List<NormalDamage> _attackDamages = new List<NormalDamage>();
		List<int> _moveableTileIds = new List<int>();

		public int comboPoint;
		public int underAttackPoint;
		public DieState dieState = DieState.None;
		public bool isKnockback;
		public bool isTryUseLeaderSkillByRevive;
		public int nextTileId = -1;
		public Situation situation = Situation.None;

		public List<CreatureActivatior> attackableTargets { get { return _attackableTargets; } }
		public List<Tile> attackableTiles { get { return _attackableTiles; } }
		public List<CreatureActivatior> counterTargets { get { return _counterTargets; } }
		public List<int> moveableTileIds { get { return _moveableTileIds; } }

		#region all creatures
		static List<CreatureActivatior> GetAllCreatures()
		{
			List<CreatureActivatior> creatures = new List<CreatureActivatior>(GameHandler.data.blueTeamCreatures);
			creatures.AddRange(GameHandler.data.redTeamCreatures);
			return creatures;
		}

		public static void ClearAllCreatureCombatData()
		{
			foreach (CreatureActivatior creature in GetAllCreatures())
			{
				creature._attackableTargets.Clear();
				creature._attackableTiles.Clear();
				creature._counterTargets.Clear();
				creature.comboPoint = 0;
				creature.underAttackPoint = 0;
			}
		}

		public static void ClearAllCreatureDamageData()
		{
			foreach (CreatureActivatior creature in GetAllCreatures())
			{
				creature._attackDamages.Clear();
			}
		}

		public static void ClearCounterDamageData()
		{
			foreach (CreatureActivatior creature in GetAllCreatures())
			{
				creature.GetItemAbility().ClearCounterDamage();
			}
		}

		/// <summary>
		/// Fills the attackable targets and tiles of each creature of the current team: the enemies
		/// on the tiles its attack arrows point at. The excluded creature gets none.
		/// </summary>
		public static void GetAllCreatureTargetListCurrentTeam(CreatureActivatior excludedCreature, bool isCheckArrow = true)
		{
			foreach (CreatureActivatior creature in GameHandler.data.GetCurrentTeamList())
			{
				creature._attackableTargets.Clear();
				creature._attackableTiles.Clear();
				if (creature == excludedCreature || false == creature.IsAttackableCreature())
				{
					continue;
				}

				int tileId = creature.GetCreatureGameData().tileIndexArray[0];
				creature._attackableTargets.AddRange(TileHandler.GetAttackableTargetListAtTile(tileId, creature));
				creature._attackableTiles.AddRange(TileHandler.GetAttackableTileListAtTile(tileId, creature));
			}
		}

		/// <summary>
		/// A creature whose gauge reached 0 while its death was not started dies now.
		/// </summary>
		public static void CheckHealthGaugeForDead()
		{
			foreach (CreatureActivatior creature in GetAllCreatures())
			{
				if (creature.GetCreatureHp() <= 0 && creature.dieState == DieState.None)
				{
					creature.Die();
				}
			}
		}
		#endregion

		#region hp
		/// <summary>
		/// The gauge's label shows the creature and the HP its gauge stands at.
		/// </summary>
		void LateUpdate()
		{
			GameObject gauge = GetCreatureHPGauge().healthGaugeObject;
			if (null != gauge)
			{
				gauge.transform.FindChild("HP").GetComponent<UILabel>().text = TableCreature.GetName(GetCreatureGameData().tableIndex) + " " + GetGaugeHp() + "/" + GetCreatureGameData().maxHP;
			}
		}

		public int GetCreatureHp()
		{
			return GetCreatureGameData().GetHp();
		}

		public void SetCreatureHP(int hp)
		{
			GetCreatureGameData().SetHp(System.Math.Max(0, System.Math.Min(hp, GetCreatureGameData().maxHP)));
		}

		public void DecreaseHP(int damage)
		{
			SetCreatureHP(GetCreatureHp() - damage);
		}

		public void IncreaseHP(int heal)
		{
			SetCreatureHP(GetCreatureHp() + heal);
		}

		public void DecreaseHPBySkill(int damage)
		{
			DecreaseHP(damage);
			SyncHPGauge();
		}

		public void IncreaseHPBySkill(int heal)
		{
			IncreaseHP(heal);
			SyncHPGauge();
		}

		/// <summary>
		/// Brings only the gauge down; the real HP was already lowered in the value phase. An
		/// empty gauge makes the creature die.
		/// </summary>
		public void DecreaseHPGauge(int damage)
		{
			int gaugeHp = System.Math.Max(0, GetGaugeHp() - damage);
			GetCreatureHPGauge().UpdateHPGauge(gaugeHp);
			if (gaugeHp <= 0 && GetCreatureHp() <= 0)
			{
				Die();
			}
		}

		/// <summary>
		/// Hit by a skill: the creature charges its skill energy, and a killing skill ends it.
		/// </summary>
		public void UnderAttackBySkill(int skillId)
		{
			GetCreatureskill().ChargingEnergyBySkillUnderAttack();
			if (GetCreatureHp() <= 0)
			{
				Die();
			}
		}

		public void SyncHPGauge()
		{
			GetCreatureHPGauge().UpdateHPGauge(GetCreatureHp());
		}

		public void SynHPToMaxHP()
		{
			SetCreatureHP(GetCreatureGameData().maxHP);
			SyncHPGauge();
		}

		public void UpdateHPGaugeMaxHP()
		{
			GetCreatureHPGauge().UpdateMaxHpGauge(GetCreatureGameData().maxHP);
		}

		public void CreateHealthGauge()
		{
			GetCreatureHPGauge().CreateHealthGauge(GetCreatureHp(), GetCreatureGameData().maxHP);
		}

		public void SetActiveHPGauge(bool isActive)
		{
			GetCreatureHPGauge().SetActiveHPGauge(isActive);
		}

		/// <summary>
		/// Starts the death: the creature leaves its tiles and joins the dying list; it has ended
		/// dying at once, as there is no death animation to wait for.
		/// </summary>
		public void Die()
		{
			if (dieState == DieState.Dying || dieState == DieState.EndDie)
			{
				return;
			}

			dieState = DieState.Dying;
			foreach (int tileId in GetCreatureGameData().tileIndexArray)
			{
				Tile tile = GameHandler.data.GetTileInfo(tileId);
				if (null != tile && tile._linkedCreature == this)
				{
					GameHandler.data.SetTileInfo(tileId, TileAttr.Empty, null);
				}
			}

			if (false == GameHandler.data.dyingCreatures.Contains(this))
			{
				GameHandler.data.dyingCreatures.Add(this);
			}
			if (GetCreatureGameData().teamSide == GameHandler.data.playerTeam)
			{
				GameHandler.data.deadCreatureCount++;
			}
			else
			{
				GameHandler.data.enemyKillCount++;
				GameHandler.data.deadNpcCreatures.Add(this);
				if (GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					// An arena kill scores a hundred points a wave reached.
					GameHandler.data.enemyKillPoint += 100 * GameHandler.data.waveCount;
					GameHandler.dungeonUI.SetChallengeArenaKillCount(GameHandler.data.enemyKillCount);
					GameHandler.dungeonUI.SetChallengeArenaScore((int)GameHandler.data.enemyKillPoint);
				}
			}

			GetCreatureskill().SetPortraitState(true);
			SetActiveHPGauge(false);
			dieState = DieState.EndDie;
		}
		#endregion

		#region combat
		public bool IsAttackableCreature()
		{
			return GetCreatureHp() > 0 && situation != Situation.Stun && situation != Situation.Disarmament;
		}

		public bool IsAttackableTarget(CreatureActivatior target)
		{
			return _attackableTargets.Contains(target);
		}

		/// <summary>
		/// This creature can hit back at the target: both alive (by gauge in the direction phase),
		/// it has a counter option, and the target stands where one of its arrows points.
		/// </summary>
		public bool IsCountAttackableTarget(CreatureActivatior target, bool isApplyGaugeHP)
		{
			if (null == target)
			{
				return false;
			}
			int hp = isApplyGaugeHP ? GetGaugeHp() : GetCreatureHp();
			int targetHp = isApplyGaugeHP ? target.GetGaugeHp() : target.GetCreatureHp();
			if (hp <= 0 || targetHp <= 0 || false == IsAttackableCreature())
			{
				return false;
			}
			return GetItemAbility().GetAbilityTableIndex(ItemOptionType.Counter) != -1 && CounterAttackDirection(target);
		}

		public bool CounterAttackDirection(CreatureActivatior target)
		{
			AttackDir attackDir = TileHandler.GetAttackDirection(this, target, true);
			return attackDir != AttackDir.Start && GetAttackDirCount(attackDir) > 0;
		}

		/// <summary>
		/// Composes one hit on the target: the target remembers this attacker for its counter.
		/// </summary>
		public void ComposeAttackDamage(CreatureActivatior target, AttackDir attackDir, bool isEvasion)
		{
			_attackDamages.Add(new NormalDamage(this, target, attackDir, false, isEvasion, GameHandler.data.isPlayerAIMode, false, 0));
			if (false == target._counterTargets.Contains(this))
			{
				target._counterTargets.Add(this);
			}
		}

		public void ComposePierceDamage(CreatureActivatior target, AttackDir attackDir)
		{
			CreatureActivatior pierceTarget = target.FindPierceTarget(this, attackDir, false);
			if (null != pierceTarget)
			{
				_attackDamages.Add(new NormalDamage(this, target, pierceTarget, attackDir, false, 0));
			}
		}

		/// <summary>
		/// The creature behind this one, seen from the attacker, when the attacker's pierce option
		/// reaches it and it is alive.
		/// </summary>
		public CreatureActivatior FindPierceTarget(CreatureActivatior attacker, AttackDir attackDir, bool isApplyGaugeHP)
		{
			if (attackDir == AttackDir.Start || attacker.GetItemAbility().GetAbilityTableIndex(ItemOptionType.Pierce) == -1)
			{
				return null;
			}

			int behindTileId = GameHandler.skillFunc.GetTileIdByAttackDir(attackDir, GetCreatureGameData().tileIndexArray[0], GameHandler.data.tileXCount);
			if (false == TileHandler.VerifySkillTargetTileId(attackDir, GetCreatureGameData().tileIndexArray[0], behindTileId))
			{
				return null;
			}

			Tile tile = GameHandler.data.GetTileInfo(behindTileId);
			CreatureActivatior behind = null == tile ? null : tile._linkedCreature;
			if (null == behind || behind == this || behind.GetCreatureGameData().teamSide != GetCreatureGameData().teamSide)
			{
				return null;
			}
			int hp = isApplyGaugeHP ? behind.GetGaugeHp() : behind.GetCreatureHp();
			return hp > 0 ? behind : null;
		}

		/// <summary>
		/// Value phase: the composed hits on the target (and what pierces it) lower the real HP,
		/// and both sides charge skill energy.
		/// </summary>
		public void Attack(CreatureActivatior target)
		{
			int hitCount = 0;
			bool isCritical = false;
			foreach (NormalDamage damage in _attackDamages)
			{
				if (damage.target != target)
				{
					continue;
				}

				if (null != damage.pierceTarget)
				{
					damage.pierceTarget.DecreaseHP(damage.CalcDamagePierce());
				}
				else
				{
					target.DecreaseHP(damage.CalcDamageAttack());
					hitCount++;
					isCritical |= damage.isCritical;
				}
			}

			if (hitCount > 0)
			{
				GetCreatureskill().ChargingEnergyByAttack(hitCount, target.comboPoint, isCritical);
				target.GetCreatureskill().ChargingEnergyByUnderAttack(hitCount);
			}
		}

		/// <summary>
		/// Direction phase: the target's gauge (and that of what was pierced) comes down to the
		/// composed damage. True when a hit was critical.
		/// </summary>
		public bool AttackDirection(CreatureActivatior target)
		{
			bool isCritical = false;
			foreach (NormalDamage damage in _attackDamages)
			{
				if (damage.target != target)
				{
					continue;
				}

				if (null != damage.pierceTarget)
				{
					damage.pierceTarget.DecreaseHPGauge(damage.CalcDamagePierce());
				}
				else
				{
					target.DecreaseHPGauge(damage.CalcDamageAttack());
					isCritical |= damage.isCritical;
				}
			}
			return isCritical;
		}

		/// <summary>
		/// True when a hit composed against the target is critical.
		/// </summary>
		public bool IsHaveCriticalDamageByClone(CreatureActivatior target)
		{
			return _attackDamages.Exists(damage => damage.target == target && damage.isCritical);
		}
		#endregion

		#region tiles and moves
		public Vector3 GetCreaturePosition()
		{
			return GetJumpTransform().position;
		}

		/// <summary>
		/// A big boss covers the 2x2 block whose top left is tileId; others one tile.
		/// </summary>
		public void SetTileIndex(int tileId)
		{
			int[] tileIds = GetCreatureGameData().tileIndexArray;
			tileIds[0] = tileId;
			tileIds[1] = IsBigBoss() ? tileId + 1 : tileId;
			tileIds[2] = IsBigBoss() ? tileId + GameHandler.data.tileXCount : tileId;
			tileIds[3] = IsBigBoss() ? tileId + 1 + GameHandler.data.tileXCount : tileId;
			// The name ends with the tile, which the creature's gauge shows a player.
			name = name.Substring(0, name.LastIndexOf('_') + 1) + tileId;
			if (null != GetCreatureHPGauge().healthGaugeObject)
			{
				GetCreatureHPGauge().healthGaugeObject.name = name + "_HealthGauge";
			}
		}

		public bool IsMoveableSituation()
		{
			return GetCreatureHp() > 0 && situation != Situation.Bind && situation != Situation.Stun;
		}

		/// <summary>
		/// Moves to the tile: the old tile is freed, the new one taken.
		/// </summary>
		public void Move(Tile tile, bool isDirect)
		{
			int oldTileId = GetCreatureGameData().tileIndexArray[0];
			if (GameHandler.data.GetTileInfo(oldTileId)._linkedCreature == this)
			{
				GameHandler.data.SetTileInfo(oldTileId, TileAttr.Empty, null);
			}
			SetTileIndex(tile._tileId);
			GameHandler.data.SetTileInfo(tile._tileId, TileAttr.Creature, this);
			transform.position = tile.transform.position;
		}

		/// <summary>
		/// A jump onto the tile (a big boss lands on the 2x2 block there); returns how long the jump takes.
		/// </summary>
		public float Jump(int tileId, bool isDirect)
		{
			SetTileIndex(tileId);
			transform.position = IsBigBoss() ? GameHandler.data.GetBigBossTilePos(tileId) : GameHandler.data.GetTilePos(tileId);
			return GameHandler.direction.jumpUpDownTime;
		}

		/// <summary>
		/// Pushed onto another tile; -1 leaves it where it is.
		/// </summary>
		public void Knockback(int tileId, AttackDir attackDir, int distance)
		{
			if (tileId < 0)
			{
				return;
			}
			isKnockback = true;
			Move(GameHandler.data.GetTileInfo(tileId), true);
			isKnockback = false;
		}

		public void ResetPosForCancelTileSelect()
		{
			int tileId = GetCreatureGameData().tileIndexArray[0];
			transform.position = IsBigBoss() ? GameHandler.data.GetBigBossTilePos(tileId) : GameHandler.data.GetTilePos(tileId);
		}

		/// <summary>
		/// Before the big boss appears every player creature goes back to the tile it started on.
		/// </summary>
		public float MoveToBasePosByBigBossAppear()
		{
			int baseTileId = GetCreatureGameData().baseTileId;
			if (baseTileId != GetCreatureGameData().tileIndexArray[0] && GameHandler.dungeon.IsEmptyTile(baseTileId))
			{
				Move(GameHandler.data.GetTileInfo(baseTileId), true);
				return GameHandler.direction.creatureValue._appearTime;
			}
			return 0f;
		}

		/// <summary>
		/// A creature that steps on a dungeon object uses it up (isApply false only tells how
		/// long that takes); returns the time to wait.
		/// </summary>
		public float UpdateConsumableObjectSkill(Tile tile, bool isApply)
		{
			if (null == tile._tileObjectInfo || tile._tileObjectInfo.objectId <= 0)
			{
				return 0f;
			}
			if (isApply)
			{
				tile._tileObjectInfo.DestroyTileObject();
			}
			return GameHandler.direction.skillValue._activeSkillRunTime;
		}
		#endregion

		#region situation
		public void Bind()
		{
			situation = Situation.Bind;
		}

		public void Stun()
		{
			situation = Situation.Stun;
		}

		public void Disarmament()
		{
			situation = Situation.Disarmament;
		}

		public void ReleaseSituation()
		{
			situation = Situation.None;
		}
		#endregion

		#region look
		/// <summary>Sprites, particles, sorting and speech bubbles are not drawn headless.</summary>
		public void UpdateSortingLayer()
		{
		}

		public void ForceSetSortingLayer(string layerName)
		{
			GetAttackArrow().GetChildSortingLayer().UpdateSortingLayer(layerName);
		}

		public void UpdateChildParticleScale()
		{
		}

		public void StartPuppetAnimation()
		{
		}

		public void StopPuppetAnimation()
		{
		}

		public void OpenTalkBox(string stringId)
		{
			Debug.Log(name + " : " + Localization.Get(stringId));
		}

		public void AppearTalkBox()
		{
		}

		public void ChargingTalkBox()
		{
		}

		public void CommandWaitTalkBox()
		{
		}

		public void CloseAllTalkBox()
		{
		}
		#endregion
	}
}
