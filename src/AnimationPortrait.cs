/*
 * Shows a creature's animated prefab inside a portrait slot, together with an arrow object whose
 * child sprites mark how many attacks go in each direction. InitSlot must run first, because it
 * caches the parent transform that the prefab is loaded under. OnSetPortrait hides or shows the
 * existing objects for null or repeated data, and otherwise destroys the old prefab and loads the
 * one named by the creature table. It then sets the prefab's sorting layer and re-parents the
 * shared arrow onto the new prefab. _prevCreatureTableNo is the cache key, and RemoveCreature and
 * DestroyRenderCreature reset it to -1 so the next call reloads.
 */
using static Util;
using UnityEngine;

namespace Creatures
{
	public sealed class AnimationPortrait : PortraitBase
	{
		public enum ChildParts
		{
			/// <summary>
			/// Integer key into the base class's _parts table; InitSlot takes the creature's parent
			/// transform from entry 2.
			/// </summary>
			Parent = 2
		}

		public AnimationPortrait(CreatureData data) { SetPortrait(data); }
		public AnimationPortrait() { }
		public static IconPortrait current
		{
			get { return (IconPortrait)_current; }
		}

		private GameObject    _creatureAniObject = null;
		private Transform     _creatureAniTransform = null;
		private GameObject    _arrowObject = null;
		private Transform     _arrowTransform = null;
		private ChildSortingLayer _sortingModule = null;
		private SpriteRenderer _creatureShadowRenderer = null;

		private Transform _parentObject = null;

		private CreatureParticleController _creatureParticleController = null;

		private Vector3       _arrowTransformScale = Vector3.zero;
		/// <summary>
		/// -1 means no creature is loaded; any real table index differs from it, so the first
		/// SetPortrait always loads.
		/// </summary>
		private int           _prevCreatureTableNo = -1;

		private bool _isDrawingArrow = true;

		public override void InitSlot()
		{
			// Repeated calls return here, so base initialisation and ResetSlot run only once per
			// instance.
			if(_isInitialize == true)
				return;

			base.InitSlot();

			_parentObject = _parts[(int)ChildParts.Parent].transform;

			ResetSlot();
		}

		protected override void OnResetSlot()
		{
			_slotSprite.gameObject.SetActive(false);
			_selectedEffect.gameObject.SetActive(false);
		}

		protected override PortraitBase OnSetPortrait(CreatureData data)
		{
			// Null data only hides the objects and keeps them. A later call with the same table
			// index therefore just reactivates them; for example, 5, then null, then 5 again loads
			// nothing.
			if(data == null)
			{
				if(null != _creatureAniObject)
					_creatureAniObject.gameObject.SetActive(false);

				if(null != _arrowObject)
					_arrowObject.gameObject.SetActive(false);

				return this;
			}
			else
			{
				if(null != _creatureAniObject)
					_creatureAniObject.gameObject.SetActive(true);

				if(null != _arrowObject)
					_arrowObject.gameObject.SetActive(true);

				if(_prevCreatureTableNo == data.tableIndex)
					return this;
			}

			// The previous prefab is destroyed before the new one is created, so only one creature
			// hangs under _parentObject at a time.
			if(null != _creatureAniObject)
				RemoveCreature();

			_prevCreatureTableNo = data.tableIndex;

			string name = TableCreature.GetResource(data.tableIndex);
			_creatureAniObject = ResourceLoader.CreatePrefab(Util.Path.GetCreatureFolder(name), name + ".prefab", _parentObject);
			// The table index is already recorded by now, so if loading fails, another call with
			// the same index returns at the table check instead of retrying.
			if (_creatureAniObject == null)
				return this;

			_creatureAniTransform = _creatureAniObject.transform;
			_creatureParticleController = _creatureAniObject.AddComponent<CreatureParticleController>();

			// The prefab must contain a child named "creature_jump_position" whose first child
			// carries a ChildSortingLayer; the arrow is also attached to that child.
			Transform jumpTransform = _creatureAniObject.transform.FindChild("creature_jump_position");
			_sortingModule = jumpTransform.GetChild(0).GetComponent<ChildSortingLayer>();
			_sortingModule.UpdateSortingLayer("Creature");

			// The arrow is created once and reused for later creatures, and _arrowTransformScale
			// keeps the scale it had when created.
			if(null == _arrowObject)
			{
				_arrowObject = ResourceLoader.CreatePrefab("EffectUI/", "object_arrow.prefab");
				_arrowTransform = _arrowObject.transform;
				_arrowTransformScale = _arrowTransform.localScale;
			}

			// The arrow is moved under each new prefab and reset to local origin and unit scale,
			// so its placement follows the creature's jump point.
			_arrowObject.transform.parent = jumpTransform;
			_arrowObject.transform.localPosition = Vector3.zero;
			_arrowObject.transform.localScale = Vector3.one;

			int attackDirectionId = TableCreature.GetAttackDirection(creatureTableIndex);

			UpdateAttackDirection(attackDirectionId,false,_creatureAniObject);
			// Gives the whole slot hierarchy, including the new prefab, the layer of the slot's
			// parent object.
			UpdateCreatureCameraLayer(gameObject.transform.parent.gameObject.layer);

			return this;
		}

		/// <summary>
		/// Scales the prefab and its particle controller together, so the effects keep matching the
		/// creature's size.
		/// </summary>
		public void SetCreaturePrefabScale(Vector3 scale)
		{
			if (_creatureAniTransform != null)
			{
				_creatureAniTransform.localScale = scale;
			}
			if (_creatureParticleController != null)
			{
				_creatureParticleController.SetParticleScaleByCreatureScaleTo(scale);
			}
		}

		public void ActivateArrow(bool isActive)
		{
			if(null != _arrowObject)
				_arrowObject.SetActive(isActive);
		}

		protected override void OnChangeState(PortraitState newState)
		{
		}

		public void UpdateCreatureCameraLayer(int layerNo)
		{
			Util.Layer.ChangeLayersRecursively(transform, layerNo);
		}

		/// <summary>
		/// Keeps the arrow for reuse; resetting the index to -1 forces the next SetPortrait to load
		/// a prefab even for the same creature.
		/// </summary>
		public void RemoveCreature()
		{
			GameObject.Destroy(_creatureAniObject);
			_creatureAniObject = null;
			_prevCreatureTableNo = -1;
		}

		/// <summary>
		/// Unlike RemoveCreature, this also destroys the arrow, so the next load creates a fresh
		/// one from the EffectUI prefab.
		/// </summary>
		public void DestroyRenderCreature()
		{
			if(_creatureAniObject)
			{
				GameObject.Destroy(_creatureAniObject);
				GameObject.Destroy(_arrowObject.gameObject);
			}

			_creatureAniObject = null;
			_arrowObject = null;
			_prevCreatureTableNo = -1;
		}

		public void UpdateCreatureSortingLayer(string layerName)
		{
			if( _sortingModule != null )
			{
				_sortingModule.UpdateSortingLayer(layerName);
			}

			if(_creatureShadowRenderer != null)
				_creatureShadowRenderer.sortingLayerName = layerName;
		}

		private void ActiveRenderCraeture()
		{
			_creatureAniObject.SetActive(true);
		}

		// 디렉션 카운트 표시
		private void UpdateAttackDirection(int attackDirTableIndex, bool isFlip, GameObject myObject)
		{
			// Visits each AttackDir from TopLeft up to, but not including, Max.
			for (AttackDir attackDir = Creatures.AttackDir.TopLeft; attackDir < Creatures.AttackDir.Max; ++attackDir)
			{
				if (isFlip)
					attackDir = TableDirection.GetFlipDirection(attackDir);

				int count = TableDirection.GetAttackDirectionCount(attackDir, attackDirTableIndex);

				SetAttackDirectionCount(attackDir, count, myObject);
			}
		}

		/// <summary>
		/// The arrow needs a child named after each AttackDir value. The first count sprites under
		/// it are shown and the rest hidden; for example, count 2 with four sprites shows indices 0
		/// and 1. Every sprite gets the same fixed colour.
		/// </summary>
		private void SetAttackDirectionCount(AttackDir attackDir, int count, GameObject myObj)
		{
			Transform directionTransform = _arrowObject.transform;

			Transform t = directionTransform.FindChild(attackDir.ToString()).GetComponent<Transform>();

			for (int i = 0; i < t.childCount; ++i)
			{
				if (i < count)
					t.GetChild(i).gameObject.SetActive(true);
				else
					t.GetChild(i).gameObject.SetActive(false);

				Color32 attackColor = new Color32(255, 211, 15, 255);
				t.GetChild(i).GetComponent<SpriteRenderer>().color = attackColor;
			}
		}
	}
}
