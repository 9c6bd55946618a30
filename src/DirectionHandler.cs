using UnityEngine;
using System.Collections;

namespace Creatures
{
	/// <summary>
	/// The battle's directions: banners, camera zooms and shakes, tile marks, effects, the moves
	/// between areas, and the endings (win, defeat, draw, give-up, continue). The tuned timings
	/// come from the Direction*Value parts on the same object. Nothing is drawn headless: the
	/// directions keep their timings and call back the battle where it waits for them.
	/// </summary>
	public class DirectionHandler : MonoBehaviour
	{
		public EventDelegate.Callback _onCompleteMoveAreaFunc;
		public EventDelegate.Callback _onCompleteBigBossApeear;
		public EventDelegate.Callback _aiProcessDelegate;
		public EventDelegate.Callback _reStartTimer;

		public bool isCompleteBossApeear;
		public bool isCriticalZoomIn;
		public float attackTime = 0.5f;
		public float mainCameraOrthoSize = 5f;

		GameObject _mainCameraGObject;
		GameObject _uiCameraGObject;
		GameObject _currentTileMark;
		GameObject _selectedTileMark;
		GameObject _previousTileMarkForAI;
		UILabel _animationText;

		public DirectionCameraValue cameraValue { get { return GetComponent<DirectionCameraValue>(); } }
		public DirectionCombatValue combatValue { get { return GetComponent<DirectionCombatValue>(); } }
		public DirectionCreatureValue creatureValue { get { return GetComponent<DirectionCreatureValue>(); } }
		public DirectionDungeonValue dungeonValue { get { return GetComponent<DirectionDungeonValue>(); } }
		public DirectionEffectValue effectValue { get { return GetComponent<DirectionEffectValue>(); } }
		public DirectionSkillValue skillValue { get { return GetComponent<DirectionSkillValue>(); } }
		public DirectionTextValue textValue { get { return GetComponent<DirectionTextValue>(); } }
		public DirectionUIValue uiValue { get { return GetComponent<DirectionUIValue>(); } }

		public GameObject mainCameraGObject { get { return _mainCameraGObject; } }
		public GameObject uiCameraGObject { get { return _uiCameraGObject; } }

		/// <summary>A jump goes up and comes down again.</summary>
		public float jumpUpDownTime { get { return dungeonValue._jumpUpTime + dungeonValue._jumpDownTime; } }

		public void Initialize()
		{
			_mainCameraGObject = null != Camera.main ? Camera.main.gameObject : new GameObject("Main Camera");
			_uiCameraGObject = GameObject.Find("UI Root");
			_animationText = _uiCameraGObject.transform.FindChild("DungeonText").GetComponent<UILabel>();
			if (null != Camera.main)
			{
				mainCameraOrthoSize = Camera.main.orthographicSize;
			}

			_currentTileMark = new GameObject("CurrentTileMark");
			_selectedTileMark = new GameObject("SelectedTileMark");
			_previousTileMarkForAI = new GameObject("PreviousTileMarkForAI");
			_currentTileMark.SetActive(false);
			_selectedTileMark.SetActive(false);
			_previousTileMarkForAI.SetActive(false);
			isCompleteBossApeear = false;
			isCriticalZoomIn = false;
		}

		#region texts
		/// <summary>
		/// The banner of the battle's moment (AnimText_ and the type) stays until the next one.
		/// </summary>
		public void ShowAnimationText(AnimTextType animTextType)
		{
			_animationText.text = Localization.Get("AnimText_" + animTextType);
		}

		public void EnableDungeonTextRoot(bool isEnable)
		{
			_animationText.gameObject.SetActive(isEnable);
		}

		/// <summary>True when the battle has a field skill to warn about; no dungeon of src/ has one.</summary>
		public bool PrintFieldSkillWarning()
		{
			return GameHandler.dungeon.GetFieldSkillRanges().Count > 0;
		}
		#endregion

		#region marks
		static Vector3 GetTilePosition(int tileId)
		{
			return GameHandler.data.GetTilePos(tileId);
		}

		public void ShowCurrentTileMark(Tile tile, bool isShow = true)
		{
			ShowMark(_currentTileMark, null == tile ? Vector3.zero : tile.transform.position, isShow && null != tile);
		}

		public void ShowCurrentTileMark(int tileId, bool isShow = true)
		{
			ShowMark(_currentTileMark, GetTilePosition(tileId), isShow);
		}

		public void ShowSelectedTileMark(Tile tile, bool isShow = true)
		{
			ShowMark(_selectedTileMark, null == tile ? Vector3.zero : tile.transform.position, isShow && null != tile);
		}

		public void ShowSelectedTileMark(int tileId, bool isShow = true)
		{
			ShowMark(_selectedTileMark, GetTilePosition(tileId), isShow);
		}

		public void ProducePreviousTileMarkForAI(Vector3 position)
		{
			ShowMark(_previousTileMarkForAI, position, true);
		}

		public void StopProducePreviousTileMarkForAI()
		{
			ShowMark(_previousTileMarkForAI, Vector3.zero, false);
		}

		static void ShowMark(GameObject mark, Vector3 position, bool isShow)
		{
			mark.transform.position = position;
			mark.SetActive(isShow);
		}

		public void HideAllTargetMark()
		{
			for (int i = 0; i < GameHandler.data.GetTileCount(); i++)
			{
				GameHandler.data.GetTileInfo(i).EnableTargetMark(false);
			}
		}

		public void HideTeamIndicator()
		{
		}
		#endregion

		#region camera
		public void CriticalDirectionZoomIn(CreatureActivatior target)
		{
			isCriticalZoomIn = true;
		}

		/// <summary>Returns how long the zoom back out takes.</summary>
		public float CriticalDirectionZoomOut()
		{
			isCriticalZoomIn = false;
			return cameraValue._zoomInTime;
		}

		public void CriticalDirectionZoomOutDirect()
		{
			isCriticalZoomIn = false;
		}

		public void ResetCameraOrthoSize()
		{
			if (null != Camera.main)
			{
				Camera.main.orthographicSize = mainCameraOrthoSize;
			}
		}

		public void ProduceShakeCamera(CameraShakeType shakeType, float time, float rangeX = 0f, float rangeY = 0f)
		{
		}
		#endregion

		#region effects
		/// <summary>
		/// Puts an effect object on the creature's effect root (its ability root for abilities).
		/// </summary>
		public GameObject ShowCreatureEffect(string effectName, CreatureActivatior creature, EffectType effectType, bool isAttach, float destroyTime)
		{
			GameObject effect = new GameObject(effectName);
			Transform root = effectType == EffectType.Ability ? creature.GetEffectRootBuff() : creature.GetEffectRoot();
			effect.transform.parent = isAttach ? root : transform;
			effect.transform.position = root.position;
			return effect;
		}

		/// <summary>
		/// An effect follows the creature it belongs to; one of no creature stays on the field.
		/// </summary>
		public void SetEffectParentByTeam(GameObject effect, CreatureActivatior creature)
		{
			effect.transform.parent = null == creature ? transform : creature.transform;
		}

		public void DestroyAllEffect()
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}

		public void DestroyEffectByCreatureTurn()
		{
		}

		public void DestroyDropObjects()
		{
		}

		public void ProduceHealing(CreatureActivatior target, int heal)
		{
			Debug.Log(target.name + " heals " + heal);
		}

		public void ProduceSkillEnergy(CreatureActivatior creature, int energy)
		{
		}

		/// <summary>
		/// A heal of the ability (value above 0) shows on the creature's gauge.
		/// </summary>
		public IEnumerator ProduceItemAbility(CreatureActivatior creature, ItemOptionType optionType, int value)
		{
			Debug.Log(creature.name + " uses " + optionType + " " + value);
			if (0 < value)
				creature.SyncHPGauge();
			yield return new WaitForSeconds(skillValue._abilityCastingTime);
		}
		#endregion

		#region areas
		public IEnumerator ProduceJumpArea()
		{
			yield return new WaitForSeconds(jumpUpDownTime);
		}

		/// <summary>
		/// The camera moves on to the next area, the HUD counts it; then the battle is told the move
		/// is done.
		/// </summary>
		public IEnumerator ProduceMoveArea()
		{
			yield return new WaitForSeconds(dungeonValue._wallMoveTime);
			GameHandler.dungeonUI.RunAcquireDirection(ResDirectionType.Area);
			_onCompleteMoveAreaFunc();
		}

		public IEnumerator ProduceGoNextAreaForChallengeTower()
		{
			yield return new WaitForSeconds(dungeonValue._wallMoveTime);
			_onCompleteMoveAreaFunc();
		}
		#endregion

		#region endings
		public void ProduceWin()
		{
			StartCoroutine(ProduceResultCoroutine(textValue._dungeonClearTextTime));
		}

		public IEnumerator ProduceDefeatCoroutine()
		{
			return ProduceResultCoroutine(creatureValue._dieProcessTime);
		}

		public IEnumerator ProduceDrawCoroutine()
		{
			return ProduceResultCoroutine(creatureValue._dieProcessTime);
		}

		public IEnumerator ProduceGiveupCoroutine()
		{
			return ProduceResultCoroutine(0f);
		}

		IEnumerator ProduceResultCoroutine(float delay)
		{
			yield return new WaitForSeconds(delay);
			GameHandler.dungeonUI.OpenResult();
		}

		/// <summary>
		/// Every fallen player creature stands up again with full HP on its tile.
		/// </summary>
		public void RevivePlayerCreature()
		{
			foreach (CreatureActivatior creature in GameHandler.data.GetPlayerTeamList())
			{
				if (creature.GetCreatureHp() > 0)
				{
					continue;
				}

				creature.gameObject.SetActive(true);
				creature.dieState = DieState.EndRevive;
				creature.situation = Situation.None;
				creature.SetTileIndex(creature.GetCreatureGameData().tileIndexArray[0]);
				foreach (int tileId in creature.GetCreatureGameData().tileIndexArray)
				{
					GameHandler.data.SetTileInfo(tileId, creature.IsBigBoss() ? TileAttr.BigBoss : TileAttr.Creature, creature);
				}
				creature.SetActiveHPGauge(true);
				creature.SynHPToMaxHP();
				creature.GetCreatureskill().SetPortraitState(false);
			}
			GameHandler.data.dyingCreatures.Clear();
		}

		/// <summary>
		/// The player paid to go on: the team stands up again and it is the player's turn.
		/// </summary>
		public void ContinueGameByGEM()
		{
			RevivePlayerCreature();
			GameHandler.data.resultState = ResultState.None;
			// The lost battle's Result state locks every state change (ChangeCombatState): the
			// battle leaves it to run again.
			GameHandler.data.combatState = CombatState.None;
			GameHandler.data.currentTeam = GameHandler.data.playerTeam;
			GameHandler.dungeonUI.ShowTopUI(true, uiValue._setTopUITweenTime);
			GameHandler.dungeonUI.ShowPortraits(true, uiValue._setTopUITweenTime);

			if (null != _reStartTimer)
			{
				_reStartTimer();
			}

			if (GameHandler.data.isPlayerAIMode)
			{
				_aiProcessDelegate();
			}
			else
			{
				GameHandler.combat._changeCombatStateFunc(CombatState.SelectTile);
			}
		}
		#endregion
	}
}
