/*
 * Plays the reveal of one dropped reward. A stone icon numbered by grade shows first, then gives
 * way to a creature or item portrait. RenewStoneIcon records the item type and table index, sets
 * the stone sprite and creates a hidden portrait under the same parent.
 * RunAcquireCreatureDirection spawns an effect and, from halfway through a 0.25-second run, swaps
 * in the portrait through OpenPortrait. Clear destroys what was created so the slot can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using ConstValue;

namespace Creatures
{
public class RewardCreatureStone : MonoBehaviour 
{
	private ItemType	_itemType;
	private IconPortrait		_portraitCreature;
	private ItemPortrait		_portraitItem;
	private bool 		_isCompleteDirection = false;
	private GameObject	_effectObject;
	
	
	public bool isCompleteDirection
	{
		get{return _isCompleteDirection;}
		set{_isCompleteDirection = value;}
	}

	private bool _isOpenPortrait = false;
	private float _changePortraitEffectTime = 1.0f;
	private int _tableIndex = -1;
	
	/// <summary>
	/// 냉동 석이미지 갱신.
	/// </summary>
	public void RenewStoneIcon(ItemType itemtype, int tableIndex)
	{
		_itemType = itemtype;
		_tableIndex = tableIndex;

		// 컴포넌트 활성화
		gameObject.SetActive(true);
		
		UISprite iconSprite = gameObject.GetComponent<UISprite>();
		if(null == iconSprite)
		{
			return;
		}
		
		StringBuilder spriteName = new StringBuilder();
		
		if(_itemType == ItemType.Creature)
		{
			int gradeType = (int)TableCreature.GetGradeType(_tableIndex);
			
			spriteName.Append("icon_drop_itembox_");
			// The grade is zero-padded to two digits, so grade 3 gives icon_drop_itembox_03. For
			// other item types the sprite name stays empty.
			spriteName.AppendFormat("{0:D2}",gradeType);
			
		}
		else if(_itemType == ItemType.CreatureItem)
		{
			int gradeType = (int)TableCreatureItem.GetItemGradeType(_tableIndex);
			
			spriteName.Append("icon_drop_itembox_");
			spriteName.AppendFormat("{0:D2}",gradeType);
		}
		
		iconSprite.spriteName= spriteName.ToString();

		// One portrait is created per type and kept hidden until OpenPortrait, so repeated renews
		// reuse it.
		if(_itemType == ItemType.Creature)
		{
			if(null == _portraitCreature)
			{
				_portraitCreature = ResourceLoader.CreatePrefab("UI","Portrait.prefab",transform.parent).GetComponent<IconPortrait>();
				_portraitCreature.gameObject.SetActive(false);
			}
		}else if(_itemType == ItemType.CreatureItem)
		{
			if(null == _portraitItem)
			{
				_portraitItem = ResourceLoader.CreatePrefab("UI","ItemPortrait.prefab",transform.parent).GetComponent<ItemPortrait>();
				_portraitItem.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 뒤에 포트레잇을 불러와서 러닝타임으로 꺼놓고 앞에 냉동석 연출이 어느정도 진행됐을 때 포트레잇을 열어 교체 연출
	/// </summary>
	public IEnumerator RunAcquireCreatureDirection()
	{
		float endTime = 0.25f;
		float processTime = 0f;
		
		if(_effectObject == null)
		{
			_effectObject = ResourceLoader.CreatePrefab("EffectCombat/", "eff_ui_getcreature_01.prefab",transform.parent);
			Util.Layer.SetSortingLayer(_effectObject,"EffectUpper");
		}
		
		
		while(processTime < endTime)
		{
			// Setting isCompleteDirection from outside ends the loop early; the completion step
			// below still opens the portrait.
			if(_isCompleteDirection){break;}
			if(processTime >= endTime * 0.5f)
			{
				OpenPortrait();
			}
			
			if(processTime >= endTime){break;}
			// Each pass waits about one smoothed frame and adds the smoothed frame time, so the
			// swap fires once about 0.125 s has built up.
			yield return new WaitForSeconds(Time.smoothDeltaTime);
			
			processTime += Time.smoothDeltaTime;	
		}

		
		CompleteAcquireCreatureDirection();
		_isCompleteDirection = true;
	}
	
	
	private void CompleteAcquireCreatureDirection()
	{
		if(_effectObject != null)
		{
			Destroy(_effectObject);
		}
		OpenPortrait();
	}

	private void OpenPortrait()
	{
		// The flag makes the swap run once, even though the halfway check and the completion step
		// both call it.
		if(_isOpenPortrait)
		{
			return;
		}
		
		gameObject.SetActive(false);
		
		if(_itemType == ItemType.Creature)
		{
			_portraitCreature.SetPortraitFromTableIndex(_tableIndex,-1);
			_portraitCreature.gameObject.SetActive(true);
		}
		else if(_itemType == ItemType.CreatureItem)
		{
			_portraitItem.SetPortraitFromTableIndex(_tableIndex,-1,0,0);
			_portraitItem.gameObject.SetActive(true);
		}

		_isOpenPortrait = true;
	}
	
	
	/// <summary>
	/// Resets the open flag along with destroying both portraits and the effect, so a later
	/// RenewStoneIcon and run can play the reveal again.
	/// </summary>
	public void Clear()
	{
		gameObject.SetActive(false);

		if(_portraitCreature != null)
		{
			Destroy(_portraitCreature.gameObject);
		}
		
		if(_portraitItem != null)
		{
			Destroy(_portraitItem.gameObject);
		}
		
		if(_effectObject != null)
		{
			Destroy(_effectObject);
			_effectObject = null;
		}
		
		_portraitCreature = null;
		_portraitItem = null;
		_isOpenPortrait = false;
	}
	
}
}
