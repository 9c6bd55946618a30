/*
 * Makes a creature flicker between white and red by switching every material on its child
 * renderers to a gray shader and then cycling the green and blue channels each frame.
 * StartFlickering gathers the renderers once and starts the loop; StopFlickering clears the flag
 * the loop checks, after which the loop puts back the shaders and colors it saved. Saving and
 * restoring walk the same renderer arrays in the same order, so their material counts must not
 * change while flickering runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Creatures
{
	public class CreatureColorControl : MonoBehaviour
	{
        /// <summary>
        /// Saved colors and shaders hold one entry per material, in the order renderers and their
        /// materials are walked; the restore pass reads them back by that same position.
        /// </summary>
        List<Color> _spriteRendererColorList = new List<Color>();
        List<Color> _skindedRendererColorList = new List<Color>();
        List<Color> _meshRenderersColorList = new List<Color>();
        List<Shader> _spriteRendererShaderList = new List<Shader>();
        List<Shader> _skindedRendererShaderList = new List<Shader>();
        List<Shader> _meshRenderersShaderList = new List<Shader>();
		
		public SpriteRenderer[] _spriteRenderers;
		public SkinnedMeshRenderer[] _skindedRenderers;
		public MeshRenderer[] _meshRenderers;
		
		private bool _isEnableFlickering = false;
		private CreatureAlphaControl _creatureAlphaControl;
		/// <summary>
		/// Set once the renderer arrays are filled, so renderers added to the hierarchy later are
		/// never tinted.
		/// </summary>
		private bool _isAleadyGet = false;
		
		public CreatureAlphaControl creatureAlphaControl
		{
			get
			{
				return GetCreatureAlphaControl();
			}
		}
		
		private void GetOriginalSpriteColor()
		{
			if (_isAleadyGet)
			{
				return;
			}
			
			// Passing true includes renderers on inactive children, so they are tinted and
			// restored as well.
			_spriteRenderers				= transform.GetComponentsInChildren<SpriteRenderer>(true);
			_skindedRenderers				= transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			_meshRenderers					= transform.GetComponentsInChildren<MeshRenderer>(true);
			
			_isAleadyGet = true;
		}
		
		public void StartFlickering()
		{
			GetOriginalSpriteColor();
			StartCoroutine(ColorFlickeringCoroutine());
		}
		
		public void StopFlickering()
		{
			// Only clears the flag; the running loop sees it on its next frame, leaves, and
			// restores the original look.
			_isEnableFlickering = false;
		}
		
		private IEnumerator ColorFlickeringCoroutine()
		{
			ChangeSpriteRendererMaterialToGrayMaterial();
			
			// Both channels start at 1, so the first color is white and the first phase moves down
			// toward red.
			float greenColor	= 1.0f;
			float blueColor		= 1.0f;
			bool isPlusValue	= false;
			_isEnableFlickering = true;
			
			while (_isEnableFlickering)
			{
				// Each frame moves both channels by fixedDeltaTime times the speed weight, clamped
				// to 0 through 0.6. With a step of 0.1 the channels fall from 1 to 0 in 10 frames,
				// then rise to 0.6 in 6 and fall back in 6, repeating.
				if (isPlusValue)
				{
					greenColor	+= Time.fixedDeltaTime * GameHandler.direction.creatureValue._bigBossFlickeringSpeedWeight;
					blueColor	+= Time.fixedDeltaTime * GameHandler.direction.creatureValue._bigBossFlickeringSpeedWeight;
					
					if (greenColor > 0.6f)
					{
						greenColor = 0.6f;
					}
					
					if (blueColor > 0.6f)
					{
						blueColor = 0.6f;
					}
					
					// The exact comparison works because the clamp above assigns exactly 0.6.
					if (greenColor == 0.6f && blueColor == 0.6f)
					{
						isPlusValue = false;
					}
				}
				else
				{
					greenColor	-= Time.fixedDeltaTime * GameHandler.direction.creatureValue._bigBossFlickeringSpeedWeight;
					blueColor	-= Time.fixedDeltaTime * GameHandler.direction.creatureValue._bigBossFlickeringSpeedWeight;
					
					if (greenColor < 0.0f)
					{
						greenColor = 0.0f;
					}
					
					if (blueColor < 0.0f)
					{
						blueColor = 0.0f;
					}
					
					if (greenColor == 0.0f && blueColor == 0.0f)
					{
						isPlusValue = true;
					}
				}
				
				for(int i =0 ; i < _spriteRenderers.Length; i++)
		        {
					SpriteRenderer spriteRenderer = _spriteRenderers[i];
					
					// Renderer.materials gives this renderer its own material instances, so the
					// tint does not reach other objects sharing the same material.
					Material[] materials = spriteRenderer.materials;
					
					for (int j = 0; j < materials.Length; j++)
					{
						materials[j].color = new Color(1.0f, greenColor, blueColor);
					}
		        }
				
				for(int i =0 ; i < _skindedRenderers.Length; i++)
		        {
					SkinnedMeshRenderer skindedMeshRenderer = _skindedRenderers[i];
					
					Material[] materials = skindedMeshRenderer.materials;
					
					for (int j = 0; j < materials.Length; j++)
					{
						materials[j].color = new Color(1.0f, greenColor, blueColor);
					}
		        }
				
				for(int i =0 ; i < _meshRenderers.Length; i++)
		        {
					MeshRenderer meshRenderer = _meshRenderers[i];
					
					Material[] materials = meshRenderer.materials;
					
					for (int j = 0; j < materials.Length; j++)
					{
						materials[j].color = new Color(1.0f, greenColor, blueColor);
					}
		        }
				
				// Waits one frame between color steps.
				yield return null;
			}
			
			// Runs only after StopFlickering, and puts back each material's original shader and
			// color.
			ChangeSpriteRendererMaterialToCreatureMaterial();
		}
		
		private CreatureAlphaControl GetCreatureAlphaControl()
		{
			if (_creatureAlphaControl == null)
			{
				_creatureAlphaControl = GetComponent<CreatureAlphaControl>();
			}
			
			return _creatureAlphaControl;
		}
		
		/// <summary>
		/// Swaps every material on all three renderer kinds to the shared gray shader with a white
		/// color, saving the previous shader and color first when allowed.
		/// </summary>
		private void ChangeSpriteRendererMaterialToGrayMaterial()
		{
			// Original shaders and colors are kept only when no flickering is already running.
			bool isKeepOriginal = !_isEnableFlickering;
			
			if (isKeepOriginal)
			{
				_spriteRendererShaderList.Clear();
				_spriteRendererColorList.Clear();
				_skindedRendererShaderList.Clear();
				_skindedRendererColorList.Clear();
				_meshRenderersShaderList.Clear();
				_meshRenderersColorList.Clear();
			}
			
			for(int i =0 ; i < _spriteRenderers.Length; i++)
	        {
				SpriteRenderer spriteRenderer = _spriteRenderers[i];
				
				Material[] materials = spriteRenderer.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					if (isKeepOriginal)
					{
						_spriteRendererShaderList.Add(materials[j].shader);
						_spriteRendererColorList.Add(materials[j].color);
					}
					materials[j].shader = GameHandler.direction.creatureValue._grayColorShader;
					materials[j].color = new Color(1.0f, 1.0f, 1.0f);
				}
	        }
			
			for(int i =0 ; i < _skindedRenderers.Length; i++)
	        {
				SkinnedMeshRenderer skindedMeshRenderer = _skindedRenderers[i];
				
				Material[] materials = skindedMeshRenderer.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					if (isKeepOriginal)
					{
						_skindedRendererShaderList.Add(materials[j].shader);
						_skindedRendererColorList.Add(materials[j].color);
					}
					materials[j].shader = GameHandler.direction.creatureValue._grayColorShader;
					materials[j].color = new Color(1.0f, 1.0f, 1.0f);
				}
	        }
			
			for(int i =0 ; i < _meshRenderers.Length; i++)
	        {
				MeshRenderer meshRenderer = _meshRenderers[i];
				
				Material[] materials = meshRenderer.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					if (isKeepOriginal)
					{
						_meshRenderersShaderList.Add(materials[j].shader);
						_meshRenderersColorList.Add(materials[j].color);
					}
					materials[j].shader = GameHandler.direction.creatureValue._grayColorShader;
					materials[j].color = new Color(1.0f, 1.0f, 1.0f);
				}
	        }
		}
		
		private void ChangeSpriteRendererMaterialToCreatureMaterial()
		{
			// The index runs across all materials of all renderers of one kind, so two sprite
			// renderers with 2 and 1 materials read saved entries 0, 1 and 2; it restarts at 0 for
			// each renderer kind because each kind has its own lists.
			int index = 0;
			
			for(int i =0 ; i < _spriteRenderers.Length; i++)
	        {
				SpriteRenderer spriteRenderer = _spriteRenderers[i];
				
				Material[] materials = spriteRenderer.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					materials[j].shader = _spriteRendererShaderList[index];
					materials[j].color = _spriteRendererColorList[index];
					index++;
				}
	        }
			
			index = 0;
			
			for(int i =0 ; i < _skindedRenderers.Length; i++)
	        {
				SkinnedMeshRenderer skindedMeshRenderer = _skindedRenderers[i];
				
				Material[] materials = skindedMeshRenderer.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					materials[j].shader = _skindedRendererShaderList[index];
					materials[j].color = _skindedRendererColorList[index];
					index++;
				}
	        }
			
			index = 0;
			
			for(int i =0 ; i < _meshRenderers.Length; i++)
	        {
				MeshRenderer meshRenderer = _meshRenderers[i];
				
				Material[] materials = meshRenderer.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					materials[j].shader = _meshRenderersShaderList[index];
					materials[j].color = _meshRenderersColorList[index];
					index++;
				}
	        }
		}
	}
}
