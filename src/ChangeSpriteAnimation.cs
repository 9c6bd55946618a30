/*
 * Switches between two child sprites under a "Background" child: Awake collects the on sprite,
 * then the off sprite, and hides both, and OnSprite then shows exactly one of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeSpriteAnimation : MonoBehaviour
{
	private List<UISprite> _aniSprite = new List<UISprite>();
	
	void Awake () 
	{
		Transform backGround = this.gameObject.transform.FindChild("Background");
		AddSprite(backGround.FindChild("onSprite").GetComponent<UISprite>());
		AddSprite(backGround.FindChild("offSprite").GetComponent<UISprite>());
		
		for (int i = 0; i < _aniSprite.Count; i++)
		{
			_aniSprite[i].gameObject.SetActive(false);
		}
	}
	
	// スプライトの表示切替
	public void OnSprite(bool state)
	{
		// Index 0 is the on sprite and index 1 the off sprite, by the order Awake adds them.
		_aniSprite[0].gameObject.SetActive(state);
		_aniSprite[1].gameObject.SetActive(!state);
	}
	
	// UISpriteの追加
	private void AddSprite(UISprite sprite)
	{
		_aniSprite.Add(sprite);
	}
}
