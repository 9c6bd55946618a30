/*
 * Fades all of a creature's renderers between two alpha values over time, and swaps their shaders
 * or materials. Awake gathers sprite, skinned mesh, mesh and UI sprite renderers under this object
 * and gives them the default sprite shader. GetArrowSpriteRenderer and GetShadowSpriteRenderer add
 * the arrow and shadow sprites later. StartAlphaControl runs a one-way or a there-and-back fade,
 * chosen by tweenType and driven by startAlpha, endAlpha and processTime, which callers set first.
 * When a fade ends it starts or stops the creature's puppet animation and fires one-shot
 * callbacks.
 */
using UnityEngine;
using System.Collections;

namespace Creatures
{
	public class CreatureAlphaControl : MonoBehaviour
	{
		/// <summary>
		/// The direct callback runs as soon as a fade finishes and the delay callback one second
		/// later. Each is cleared after it runs, so it fires for one fade only.
		/// </summary>
		public delegate void OnCompleteDirect();
		public delegate void OnCompleteDelay();

		private OnCompleteDirect _onCompleteFunc;
		private OnCompleteDelay _onCompleteDelayFunc;

		public SpriteRenderer[] _arrowSpriteRenderers;
		public SpriteRenderer[] _shadowSpriteRenderers;
		public SpriteRenderer[] _spriteRenderers;

		public SkinnedMeshRenderer[] _skindedRenderers;

		public MeshRenderer[] _meshRenderers;

		public UISprite[] _uiSprites;

		private float _processTime = 0.5f;
		private float _startAlpha = 1.0f;
		private float _endAlpha;
		private TweenType _tweenType;
		/// <summary>
		/// The shadow's own alpha, read from the first shadow sprite. Fades and SetAllRenderAlpha
		/// use it for shadows in place of full opacity.
		/// </summary>
		private float _shadowAlpha;

		public TweenType tweenType
		{
			get
			{
				return this._tweenType;
			}

			set
			{
				this._tweenType = value;
			}
		}

		public float shadowAlpha
		{
			get
			{
				return this._shadowAlpha;
			}

			set
			{
				this._shadowAlpha = value;
			}
		}

		public float processTime
		{
			get
			{
				return this._processTime;
			}

			set
			{
				this._processTime = value;
			}
		}

		public float startAlpha
		{
			get
			{
				return this._startAlpha;
			}

			set
			{
				this._startAlpha = value;
			}
		}

		public float endAlpha
		{
			get
			{
				return this._endAlpha;
			}

			set
			{
				this._endAlpha = value;
			}
		}

		public SpriteRenderer[] spriteRenderers
		{
			get
			{
				return this._spriteRenderers;
			}
		}

		// Shad er.
		private Shader _spritesDefault; // 아군
		private Shader _spritesDiffuse; // 적군

		/// <summary>
		/// The shaders are looked up first because SetDefaultShanderToAllRenderer assigns
		/// _spritesDefault to every renderer it collects.
		/// </summary>
		void Awake()
		{
			this._spritesDefault = Shader.Find("Sprites/Default");
			this._spritesDiffuse = Shader.Find("Sprites/Diffuse");

			this.SetDefaultShanderToAllRenderer();
		}

		void OnDestroy()
		{
			var i = 0;
			if (null != this._arrowSpriteRenderers)
			{
				for (i = 0; i < this._arrowSpriteRenderers.Length; i++)
				{
					this._arrowSpriteRenderers[i] = null;
				}
			}
			if (null != this._shadowSpriteRenderers)
			{
				for (i = 0; i < this._shadowSpriteRenderers.Length; i++)
				{
					this._shadowSpriteRenderers[i] = null;
				}
			}
			if (null != this._spriteRenderers)
			{
				for (i = 0; i < this._spriteRenderers.Length; i++)
				{
					this._spriteRenderers[i] = null;
				}
			}
			if (null != this._skindedRenderers)
			{
				for (i = 0; i < this._skindedRenderers.Length; i++)
				{
					this._skindedRenderers[i] = null;
				}
			}
			if (null != this._meshRenderers)
			{
				for (i = 0; i < this._meshRenderers.Length; i++)
				{
					this._meshRenderers[i] = null;
				}
			}
			if (null != this._uiSprites)
			{
				for (i = 0; i < this._uiSprites.Length; i++)
				{
					this._uiSprites[i] = null;
				}
			}
			this._spritesDefault = null;
			this._spritesDiffuse = null;
		}

		/// <summary>
		/// Each group, inactive children included, is collected and given the default shader only
		/// while its array is still null, so an array already set keeps its contents and shaders.
		/// Reading material or materials gives each renderer its own instance, so the shader change
		/// does not reach the shared asset. UI sprites are collected but get no shader.
		/// </summary>
		public void SetDefaultShanderToAllRenderer()
		{
			if (null == this._spriteRenderers)
			{
				this._spriteRenderers = this.transform.GetComponentsInChildren<SpriteRenderer>(true);
				if (null != this._spriteRenderers)
				{
					for (int i = 0; i < this._spriteRenderers.Length; i++)
					{
						this._spriteRenderers[i].material.shader = this._spritesDefault;
					}
				}
			}

			if (null == this._skindedRenderers)
			{
				this._skindedRenderers = this.transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
				if (null != this._skindedRenderers)
				{
					for (int i = 0; i < this._skindedRenderers.Length; i++)
					{
						for (int j = 0; j < this._skindedRenderers[i].materials.Length; j++)
						{
							this._skindedRenderers[i].materials[j].shader = _spritesDefault;
						}
					}
				}
			}

			if (null == this._meshRenderers)
			{
				this._meshRenderers = this.transform.GetComponentsInChildren<MeshRenderer>(true);
				for (int i = 0; i < this._meshRenderers.Length; i++)
				{
					for (int j = 0; j < this._meshRenderers[i].materials.Length; j++)
					{
						this._meshRenderers[i].materials[j].shader = _spritesDefault;
					}
				}
			}

			if (null == this._uiSprites)
			{
				this._uiSprites = this.transform.GetComponentsInChildren<UISprite>(true);
			}
		}

		/// <summary>
		/// Takes the sprites, inactive ones included, of the first child of creature_jump_position
		/// whose name contains object_arrow. If either object is missing, the previous array stays.
		/// </summary>
		public void GetArrowSpriteRenderer()
		{
			var jumpRoot = this.transform.FindChild("creature_jump_position");
			if (null != jumpRoot)
			{
				Transform arrowTransform = null;
				for (int i = 0; i < jumpRoot.childCount; i++)
				{
					var child = jumpRoot.transform.GetChild(i);
					if (child.name.Contains("object_arrow"))
					{
						arrowTransform = child;
						break;
					}
				}
				if (null != arrowTransform)
				{
					this._arrowSpriteRenderers = arrowTransform.GetComponentsInChildren<SpriteRenderer>(true);
				}
			}
		}

		public void GetShadowSpriteRenderer()
		{

			// The shadow is looked up under the parent, as a sibling. The first shadow sprite's
			// alpha becomes _shadowAlpha; with no sprites the old value stays.
			var shadowRoot = this.transform.parent.FindChild("creature_shadow");
			if (null != shadowRoot)
			{
				this._shadowSpriteRenderers = shadowRoot.GetComponentsInChildren<SpriteRenderer>(true);
				if (this._shadowSpriteRenderers.Length > 0)
				{
					this._shadowAlpha = this._shadowSpriteRenderers[0].color.a;
				}
			}
		}

		public void SetOnCompleteFunc(OnCompleteDirect completeFunc)
		{
			this._onCompleteFunc = completeFunc;
		}

		public void SetOnCompleteDelayFunc(OnCompleteDelay completeFunc)
		{
			this._onCompleteDelayFunc = completeFunc;
		}

		/// <summary>
		/// Sets alpha at once, without fading. The arrow and shadow groups may be null and are then
		/// skipped; the other arrays must already have been filled by Awake.
		/// </summary>
		public void SetAllRenderAlpha(float alpha)
		{
			if (null != this._arrowSpriteRenderers)
			{
				foreach (var renderer in this._arrowSpriteRenderers)
				{
					Color color = renderer.color;
					color.a = alpha;
					renderer.color = color;
				}
			}
			if (null != this._shadowSpriteRenderers)
			{
				foreach (var renderer in this._shadowSpriteRenderers)
				{
					Color color = renderer.color;
					// Any positive alpha puts the shadow back to _shadowAlpha rather than the
					// given value; e.g. alpha 0.3 with _shadowAlpha 0.6 gives a shadow of 0.6,
					// while alpha 0 hides it.
					if (0.0f < alpha)
					{
						color.a = this._shadowAlpha;
					} else {
						color.a = alpha;
					}
					renderer.color = color;
				}
			}

			foreach (var renderer in this._spriteRenderers)
			{
				Color color = renderer.color;
				color.a = alpha;
				renderer.color = color;
			}

			Material[] materials = null;
			foreach (var skinedmeshrenderer in this._skindedRenderers)
			{
				materials = skinedmeshrenderer.materials;
				foreach (var material in materials)
				{
					Color color = material.color;
					color.a = alpha;
					material.color = color;
				}
			}
			foreach (var meshrenderer in this._meshRenderers)
			{
				materials = meshrenderer.materials;
				foreach (var material in materials)
				{
					Color color = material.color;
					color.a = alpha;
					material.color = color;
				}
			}

			foreach (var uiSprite in this._uiSprites)
			{
				uiSprite.alpha = alpha;
			}
		}

		/// <summary>
		/// Other tween types start nothing. The fade reads its fields when it begins, so set them
		/// before calling.
		/// </summary>
		public void StartAlphaControl()
		{
			if (this._tweenType == TweenType.Default)
			{
				this.StartCoroutine(this.AlphaCorutine());
			} else if (this._tweenType == TweenType.PingPong)
			{
				this.StartCoroutine(this.AlphaCorutinePingPoing());
			}
		}

		/// <summary>
		/// This also stops a ping-pong between its two swaps, which leaves startAlpha and endAlpha
		/// exchanged.
		/// </summary>
		public void StopAlphaControl()
		{
			this.StopAllCoroutines();
		}

		/// <summary>
		/// Runs one fade, waits processTime, swaps start and end and fades back, then swaps again
		/// so both fields end as they began. Each fade runs as its own coroutine.
		/// </summary>
		private IEnumerator AlphaCorutinePingPoing()
		{
			this.StartCoroutine(this.AlphaCorutine());
			yield return new WaitForSeconds(this._processTime);

			var fTemp = this._startAlpha;
			this._startAlpha = this._endAlpha;
			this._endAlpha = fTemp;

			this.StartCoroutine(this.AlphaCorutine());
			yield return new WaitForSeconds(this._processTime);

			fTemp = this._startAlpha;
			this._startAlpha = this._endAlpha;
			this._endAlpha = fTemp;
		}

		private IEnumerator AlphaCorutine()
		{
			bool isContinue = true;
			float applyAlpha = _startAlpha;
			float addAlpha = 0.0f;
			float targetAlpha = _endAlpha;
			bool isFalling = _startAlpha > _endAlpha;


			// The per-frame step is fixed from the first frame's smoothDeltaTime and scaled by the
			// higher end of the range. E.g. start 1, end 0, processTime 0.5 and delta 0.02 give
			// -0.04, about 25 frames; rising from 0.5 to 1 also steps +0.04, so it takes about 13
			// frames.
			if (_startAlpha > _endAlpha)
			{
				addAlpha = -_startAlpha * Time.smoothDeltaTime / _processTime;
			} else
			{
				addAlpha = _endAlpha * Time.smoothDeltaTime / _processTime;
			}

			while (isContinue)
			{
				applyAlpha += addAlpha;

				if (null != this._arrowSpriteRenderers)
				{
					foreach (var spriteRenderer in this._arrowSpriteRenderers)
					{
						var color = spriteRenderer.color;
						color.a = applyAlpha;
						spriteRenderer.color = color;
					}
				}
				if (null != this._shadowSpriteRenderers)
				{
					foreach (var spriteRenderer in this._shadowSpriteRenderers)
					{
						var color = spriteRenderer.color;
						// With endAlpha 1 the shadow scales in proportion, e.g. applyAlpha 0.5 and
						// _shadowAlpha 0.6 give 0.3. Otherwise it follows applyAlpha, capped at
						// _shadowAlpha.
						if (this._endAlpha == 1.0f)
						{
							color.a = (applyAlpha * this._shadowAlpha) / this._endAlpha;
						} else
						{
							color.a = applyAlpha;
							if (color.a > this._shadowAlpha)
							{
								color.a = this._shadowAlpha;
							}
						}
						spriteRenderer.color = color;
					}
				}

				foreach (var spriteRenderer in this._spriteRenderers)
				{
					var color = spriteRenderer.color;
					color.a = applyAlpha;
					spriteRenderer.color = color;
				}

				// Writes the shadows again after the sprites, capped at _shadowAlpha; e.g.
				// applyAlpha 0.8 with _shadowAlpha 0.5 gives 0.5.
				if (null != this._shadowSpriteRenderers)
				{
					foreach (var spriteRenderer in this._shadowSpriteRenderers)
					{
						var color = spriteRenderer.color;
						if (applyAlpha > this._shadowAlpha)
						{
							color.a = this._shadowAlpha;
						}
						else
						{
							color.a = applyAlpha;
						}
						spriteRenderer.color = color;
					}
				}

				Material[] materials = null;
				foreach (var skinedmeshrenderer in this._skindedRenderers)
				{
					materials = skinedmeshrenderer.materials;
					foreach (var material in materials)
					{
						var color = material.color;
						color.a = applyAlpha;
						material.color = color;
					}
				}

				foreach (var meshrenderer in this._meshRenderers)
				{
					materials = meshrenderer.materials;
					foreach (var material in materials)
					{
						var color = material.color;
						color.a = applyAlpha;
						material.color = color;
					}
				}

				foreach (var uiSprite in this._uiSprites)
				{
					uiSprite.alpha = applyAlpha;
				}

				yield return null;

				// The end test runs after the frame, so the last stepped alpha is drawn before the
				// loop stops.
				if (isFalling)
				{
					if (applyAlpha <= targetAlpha)
					{
						isContinue = false;
						// Snapping to targetAlpha lets the exact comparisons with 0 and 1 below
						// match full fades.
						applyAlpha = targetAlpha;
					}
				} else
				{
					if (applyAlpha >= targetAlpha)
					{
						isContinue = false;
						applyAlpha = targetAlpha;
					}
				}
			}
			CreatureActivatior creature = this.gameObject.GetComponent<CreatureActivatior>();
			// A fade to 0 brings a slowed time scale back to the base game speed. It then stops
			// the puppet animation, or deactivates this object when it has no CreatureActivatior.
			if (0.0f == applyAlpha)
			{
				if (Time.timeScale < 1.0f)
				{
					Time.timeScale = GameHandler.data.baseGameSpeed;
				}
				if (null != creature)
				{
					creature.StopPuppetAnimation();
				}
				else
				{
					this.gameObject.SetActive(false);
				}
			} else
			{
				if (1.0f == applyAlpha && null != creature)
				{
					creature.StartPuppetAnimation();
				}
			}

			if (null != this._onCompleteFunc)
			{
				this._onCompleteFunc();
				this._onCompleteFunc = null;
			}
			// Waits one second of scaled time after the direct callback.
			if (null != this._onCompleteDelayFunc)
			{
				yield return new WaitForSeconds(1.0f);
				this._onCompleteDelayFunc();
				this._onCompleteDelayFunc = null;
			}
		}

		public void SetCurrentTeamShader()
		{
			this.SetShader(this._spritesDefault);
		}

		public void SetOppositeTeamShader()
		{
			this.SetShader(this._spritesDiffuse);
		}

		/// <summary>
		/// Only sprite, skinned and mesh renderer materials change; UI sprites are untouched. Only
		/// the skinned array is null-checked.
		/// </summary>
		public void SetShader(Shader shader)
		{
			var i = 0;
			var j = 0;
			for (i = 0; i < this._spriteRenderers.Length; i++)
			{
				this._spriteRenderers[i].material.shader = shader;
			}
			if (null != this._skindedRenderers)
			{
				for (i = 0; i < this._skindedRenderers.Length; i++)
				{
					for (j = 0; j < this._skindedRenderers[i].materials.Length; j++)
					{
						this._skindedRenderers[i].materials[j].shader = shader;
					}
				}
			}
			for (i = 0; i < this._meshRenderers.Length; i++)
			{
				for (j = 0; j < this._meshRenderers[i].materials.Length; j++)
				{
					this._meshRenderers[i].materials[j].shader = shader;
				}
			}
		}

		/// <summary>
		/// Puts one material into every slot of every renderer, so all of them share it. The
		/// materials array is a copy, so it is edited and then assigned back; editing the copy
		/// alone would change nothing.
		/// </summary>
		public void SetMaterial(Material inputMaterial)
		{
			foreach (var spriteRenderer in _spriteRenderers)
			{
				spriteRenderer.material = inputMaterial;
			}

			int i, j;
			if (null != this._skindedRenderers)
			{
				for (i = 0; i < this._skindedRenderers.Length; i++)
				{
					var skinnedMaterials = this._skindedRenderers[i].materials;
					for (j = 0; j < skinnedMaterials.Length; j++)
					{
						skinnedMaterials[j] = inputMaterial;
					}
					this._skindedRenderers[i].materials = skinnedMaterials;
				}
			}
			for (i = 0; i < this._meshRenderers.Length; i++)
			{
				var meshMaterials = this._meshRenderers[i].materials;
				for (j = 0; j < meshMaterials.Length; j++)
				{
					meshMaterials[j] = inputMaterial;
				}
				this._meshRenderers[i].materials = meshMaterials;
			}
		}
	}
}
