/*
 * Builds and drives the attack-direction arrows shown on a creature. The arrow prefab is created
 * once under the jump transform. Each direction shows as many images as
 * CreatureGameData.attackDirArray gives it, tinted by creature type, and CreatureAlphaControl then
 * collects the arrow and shadow sprites. Directions with visible arrows map to a
 * CreatureArrowAnimation that pulses singly or, through static helpers, across the current team.
 * Arrow alpha can be tweened with iTween or set directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class CreatureAttackArrow : MonoBehaviour
	{
		private Transform _jumpTransform;
		private Transform _shadowTransform;
		private GameObject _attakArrowObject;
		private Transform _globalCtrl;
		private CreatureAlphaControl _creatureAlphaControl;
		private CreatureActivatior _creatureActivation;
		private CreatureGameData _creatureGameData;
		private Puppet2D_GlobalControl _pupet2DControl;

		private bool _isCreated = false;
		/// <summary>
		/// Holds only directions that have at least one visible arrow.
		/// </summary>
		private Dictionary<AttackDir, CreatureArrowAnimation> _arrowObjectList
			= new Dictionary<AttackDir, CreatureArrowAnimation>();

		/// <summary>
		/// Arrow images made visible by UpdateArrowImageCount, which the alpha methods write to.
		/// UpdateAttackArrowCount clears the dictionary but not this list, so each call appends
		/// again.
		/// </summary>
		private List<SpriteRenderer> _arrowSpriteRenderer = new List<SpriteRenderer>();

		public GameObject attakArrowObject
		{
			get
			{
				return this._attakArrowObject;
			}
		}

		public GameObject jumpObject
		{
			get
			{
				return this.GetJumpTransform().gameObject;
			}
		}

		public Transform jumpTransform
		{
			get
			{
				return this.GetJumpTransform();
			}
		}

		private void OnDestroy()
		{
			this._jumpTransform = null;
			this._shadowTransform = null;
			Destroy(this._attakArrowObject);
			this._attakArrowObject = null;
			this._globalCtrl = null;
			this._arrowObjectList.Clear();
			this._creatureAlphaControl = null;
			this._creatureGameData = null;
			this._creatureActivation = null;
			this._pupet2DControl = null;
			for (int i = 0; i < this._arrowSpriteRenderer.Count; i++)
			{
				this._arrowSpriteRenderer[i] = null;
			}
		}

		private void Start()
		{
			this.CreateAttackArrow(false);
		}

		/// <summary>
		/// The _isCreated guard makes this run once. A call with isCombineBigBoss true before Start
		/// therefore turns Start's call into a no-op, and the boss doubling is skipped.
		/// </summary>
		public void CreateAttackArrow(bool isCombineBigBoss)
		{
			if (this._isCreated)
			{
				return;
			}

			this._attakArrowObject = ResourceLoader.CreatePrefab("EffectUI/", "object_arrow.prefab");
			this._attakArrowObject.transform.parent = this.GetJumpTransform();
			this._attakArrowObject.transform.localPosition = Vector3.zero;

			Util.Layer.SetSortingLayer(this._attakArrowObject, "Arrow");
			this.UpdateAttackArrowCount();
			this.UpdateAttackArrowColor();

			if (StorageDungeon.instance.IsHaveSaveData() &&
				GameHandler.data.isLoadedArea &&
				this.GetCreatureActivation().IsBigBoss() &&
				(false == isCombineBigBoss))
			{
				// Big bosses restored from save data get their arrows doubled in x and y; e.g.
				// scale (1, 1, 1) becomes (2, 2, 1).
				var originalSize = this._attakArrowObject.transform.localScale;
				originalSize.x *= 2.0f;
				originalSize.y *= 2.0f;
				this._attakArrowObject.transform.localScale = originalSize;
			}

			// Runs after the arrow is parented so the alpha control's search can reach it. The
			// shadow sprites and their alpha are captured here too.
			this.GetCreatureAlphaControl().GetArrowSpriteRenderer();
			this.GetCreatureAlphaControl().GetShadowSpriteRenderer();
			this._isCreated = true;
		}

		public void SetActiveAttackArrow(bool isActive)
		{
			if (null == this._attakArrowObject)
			{
				return;
			}

			this._attakArrowObject.SetActive(isActive);
		}

		public Transform GetJumpTransform()
		{
			if (null == this._jumpTransform)
			{
				this._jumpTransform = this.transform.FindChild("creature_jump_position");
			}
			return this._jumpTransform;
		}

		public Transform GetShadowTransform()
		{
			if (null == this._shadowTransform)
			{
				this._shadowTransform = this.transform.FindChild("creature_shadow");
			}
			return this._shadowTransform;
		}

		private CreatureAlphaControl GetCreatureAlphaControl()
		{
			if (null == this._creatureAlphaControl)
			{
				// Expects the alpha control on the creature_jump_position child rather than on
				// this object.
				this._creatureAlphaControl = this.transform.FindChild("creature_jump_position").GetComponent<CreatureAlphaControl>();
			}
			return this._creatureAlphaControl;
		}

		private CreatureGameData GetCreatureGameData()
		{
			if (null == this._creatureGameData)
			{
				this._creatureGameData = this.gameObject.GetComponent<CreatureGameData>();
			}
			return this._creatureGameData;
		}

		private CreatureActivatior GetCreatureActivation()
		{
			if (null == this._creatureActivation)
			{
				this._creatureActivation = this.gameObject.GetComponent<CreatureActivatior>();
			}
			return this._creatureActivation;
		}
		

		/// <summary>
		/// Only true has an effect: it toggles the puppet flip and turns the shadow 170 degrees
		/// about this object's up axis, through its position.
		/// </summary>
		public void Flip(bool isFlip)
		{
			if (true == isFlip)
			{
				if (true == this.GetPuppet2DControl().flip)
				{
					this.GetPuppet2DControl().flip = false;
				}
				else
				{
					this.GetPuppet2DControl().flip = true;
				}

				var shadowTransform = this.GetShadowTransform();
				shadowTransform.RotateAround(this.transform.position, this.transform.up, 170.0f);
			}
		}
		
		public void UpdateAttackArrowColor()
		{
			if (null == this._attakArrowObject)
			{
				return;
			}

			// Team색에 따라 공격 방향 색상도 변경.
			SpriteRenderer[] sprites = this._attakArrowObject.GetComponentsInChildren<SpriteRenderer>(true);
			// Inactive images are tinted too, so images shown later already match.
			foreach (SpriteRenderer sprite in sprites)
			{
				sprite.color = UIColor.GetAttackArrowColor(this.GetCreatureGameData().creatureType);
			}
		}

		public void UpdateAttackArrowCount()
		{
			this._arrowObjectList.Clear();
			// Index i is cast to AttackDir, so attackDirArray must follow the enum's order; e.g.
			// entry 2 holding 3 shows three arrows for the third direction.
			for (int i = 0; i < this.GetCreatureGameData().attackDirArray.Length; i++)
			{
				this.UpdateArrowImageCount((AttackDir)i, this.GetCreatureGameData().attackDirArray[i]);
			}
		}

		/// <summary>
		/// Needs a child named by attackDir.ToString(). The first count images are shown at alpha 0
		/// and the rest are hidden. Count 0 adds no dictionary entry.
		/// </summary>
		private void UpdateArrowImageCount(AttackDir attackDir, int count)
		{
			GameObject attackDirArrowObject = this._attakArrowObject.transform.FindChild(attackDir.ToString()).gameObject;
			bool isActive = false;
			SpriteRenderer spriteRenderer = null;

			for (int i = 0; i < attackDirArrowObject.transform.childCount; i++)
			{
				if (i < count)
				{
					attackDirArrowObject.transform.GetChild(i).gameObject.SetActive(true);
					isActive = true;
					spriteRenderer = attackDirArrowObject.transform.GetChild(i).GetComponent<SpriteRenderer>();
					var color = spriteRenderer.color;
					color.a = 0.0f;
					spriteRenderer.color = color;
					this._arrowSpriteRenderer.Add(spriteRenderer);
				}
				else
				{
					attackDirArrowObject.transform.GetChild(i).gameObject.SetActive(false);
				}
			}

			if (isActive)
			{
				this._arrowObjectList.Add(attackDir, attackDirArrowObject.GetComponent<CreatureArrowAnimation>());
			}
		}

		public static void StartTurnArrowAnimationCurrnetTeam()
		{
			foreach (var creature in GameHandler.data.GetCurrentTeamList())
			{
				var attackArrow = creature.GetAttackArrow();
				attackArrow.StartTurnArrowAnimation();
			}

		}

		private void StartTurnArrowAnimation()
		{
			foreach (var obj in this._arrowObjectList)
			{
				obj.Value.Play(GameHandler.direction.effectValue._arrowAniScaleByTurn, GameHandler.direction.effectValue._arrowAniSpeedByTurn);
			}
		}

		/// <summary>
		/// Directions without visible arrows are ignored.
		/// </summary>
		public void StartArrowAnimation(AttackDir attackDir)
		{
			if (!this._arrowObjectList.ContainsKey(attackDir))
			{
				return;
			}

			CreatureArrowAnimation arrowAnimation = null;
			this._arrowObjectList.TryGetValue(attackDir, out arrowAnimation);
			if (null == arrowAnimation)
			{
				return;
			}

			arrowAnimation.Play(GameHandler.direction.effectValue._arrowAniScale, GameHandler.direction.effectValue._arrowAniSpeed);
		}

		private void StopArrowAnimation()
		{
			foreach (var obj in this._arrowObjectList)
			{
				obj.Value.Stop();
			}
		}

		public static void StopArrowAnimationCurrentTeam()
		{
			CreatureAttackArrow arrow = null;
			foreach (var single in GameHandler.data.GetCurrentTeamList())
			{
				arrow = single.GetAttackArrow();
				if (null != arrow)
				{
					arrow.StopArrowAnimation();
				}
			}
		}

		/// <summary>
		/// Caches the component from the first jump child whose name contains Global_CTRL. With no
		/// match it stays null and the search repeats on the next call.
		/// </summary>
		public Puppet2D_GlobalControl GetPuppet2DControl()
		{
			if (null == this._pupet2DControl)
			{
				for (int i = 0; i < this.GetJumpTransform().childCount; i++)
				{
					var child = this.GetJumpTransform().GetChild(i);
					if (child.name.Contains("Global_CTRL"))
					{
						this._pupet2DControl = child.GetComponent<Puppet2D_GlobalControl>();
						break;
					}

				}
			}

			return this._pupet2DControl;
		}

		public Transform GetGlobalCtrl()
		{
			if (null == this._globalCtrl)
			{
				for (int i = 0; i < this.GetJumpTransform().childCount; i++)
				{
					// Puppet2D_GlobalControl component를 가지고 있는 object를 찾기위함
					var child = this.GetJumpTransform().GetChild(i);
					if (child.name.Contains("Global_CTRL"))
					{
						this._globalCtrl = child;
						break;
					}
				}
			}
			return this._globalCtrl;
		}

		/// <summary>
		/// Not cached, and returns null when no child matches.
		/// </summary>
		public ChildSortingLayer GetChildSortingLayer()
		{
			var puppet2Droot = this.gameObject.transform.FindChild("creature_jump_position");
			if (null == puppet2Droot)
			{
				return null;
			}

			for (int i = 0; i < puppet2Droot.childCount; i++)
			{
				var child = puppet2Droot.GetChild(i);
				if (child.name.Contains("Global_CTRL"))
				{
					return child.gameObject.GetComponent<ChildSortingLayer>();
				}
			}

			return null;
		}

		public bool IsFlip()
		{
			return this.GetPuppet2DControl().flip;
		}

		/// <summary>
		/// The tween is named so that StopArrowAlpha can stop it. iTween calls
		/// OnUpdateArrowSpriteAlpha by name with the eased value each frame.
		/// </summary>
		public void RunArrowAlpha(float startAlpha, float endAlpha, float time)
		{
			iTween.ValueTo(gameObject, iTween.Hash("name", "RunArrowAlpha", "from", startAlpha, "to", endAlpha, "time", time, "easeType", "easeOutQuad",
							"onupdatetarget", gameObject, "onupdate", "OnUpdateArrowSpriteAlpha",
							"oncompletetarget", gameObject, "oncomplete", "OnCompleteArrowSpriteAlpha"));
		}

		private void OnUpdateArrowSpriteAlpha(float alpha)
		{
			for (int i = 0; i < this._arrowSpriteRenderer.Count; i++)
			{
				var color = this._arrowSpriteRenderer[i].color;
				color.a = alpha;
				this._arrowSpriteRenderer[i].color = color;
			}
		}

		private void OnCompleteArrowSpriteAlpha()
		{
		}

		/// <summary>
		/// The tween is stopped first so that a later update cannot overwrite the alpha set here.
		/// </summary>
		public void StopArrowAlpha(float alpha)
		{
			iTween.StopByName(gameObject, "RunArrowAlpha");
			for (int i = 0; i < this._arrowSpriteRenderer.Count; i++)
			{
				var color = this._arrowSpriteRenderer[i].color;
				color.a = alpha;
				this._arrowSpriteRenderer[i].color = color;
			}
		}

		public void SetArrowAlpha(float alpha)
		{
			for (int i = 0; i < this._arrowSpriteRenderer.Count; i++)
			{
				var color = this._arrowSpriteRenderer[i].color;
				color.a = alpha;
				this._arrowSpriteRenderer[i].color = color;
			}
		}

	}  //end class CreatureAttackArrow
} // namespaceCreatures
