/*
 * Finds a creature's health gauge and buff-icon row among this object's direct children on Awake,
 * then lets battle code fill, clear and show the buff slots by index. Initialize attaches a
 * UIHealthGauge to the gauge child, keeps buff sprites up to the table limit along with their
 * labels, and hides the row. SetBuffIcon, ReleaseBuffIcon and ShowBuffIcon then work on those kept
 * slots, with icon names from GetBuffIconFileName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ConstValue;

namespace Creatures
{
	/// <summary>
	/// 던전 전투 화면 크리쳐 UI
	/// </summary>
	public class InGameCreatureStateViewer : MonoBehaviour 
	{
		private UIHealthGauge _healthGague;
		public UIHealthGauge healthGague
		{
			get {return _healthGague;}
			set {_healthGague = value;}

		}

		private Transform _buffStatck;
		/// <summary>
		/// Filled in step with _buffDurationLabel, so one slot number picks the same buff's sprite
		/// and label in both lists.
		/// </summary>
		private List<UISprite> _buffList = new List<UISprite>();
		private List<UILabel> _buffDurationLabel = new List<UILabel>();
		public int buffCount
		{
			get {return _buffList.Count;}
		}

		private void Awake()
		{
			Initialize();
		}

		private void Initialize()
		{
			for(int i=0;i<transform.childCount;++i)
			{
				Transform child = transform.GetChild(i);

				if(child.name.Contains("ngui_healthGauge"))
				{
					_healthGague = child.gameObject.AddComponent<UIHealthGauge>();
				}
				else if(child.name.Contains("BuffStack"))
				{
					_buffStatck = child ;
				}
			}

			int maxBuffCount = TableInitData.GetMaxBuffCount(1) ;

			UISprite[] sprites = _buffStatck.GetComponentsInChildren<UISprite>(true);

			for(int i=0 ; i<sprites.Length ; ++i)
			{
				// Sprites past the limit are hidden and left out of both lists. With a limit of 3,
				// indexes 3 and up are hidden. Below the limit, i equals the list count, so
				// _buffList[i] is the sprite just added.
				if( i > maxBuffCount-1 )
				{
					sprites[i].gameObject.SetActive(false) ;
					continue ;
				}
				_buffList.Add(sprites[i]);
				_buffDurationLabel.Add(_buffList[i].GetComponentInChildren<UILabel>());
			}

			_buffStatck.gameObject.SetActive(false);
		}

		public void SetBuffIcon(int slotNum, int buffCount, int skillIndex)
		{
			_buffList[slotNum].spriteName = GetBuffIconFileName(skillIndex);
			
			// A count of 99 shows the icon with no number under it.
			if (buffCount == 99)
			{
				_buffDurationLabel[slotNum].text = string.Empty;
			}
			else
			{
				_buffDurationLabel[slotNum].text = buffCount.ToString();
			}
		}
		
		public void ReleaseBuffIcon(int slotNum)
		{
			_buffList[slotNum].spriteName = GetBuffIconFileName(-1);
			_buffDurationLabel[slotNum].text = string.Empty;
		}

		public void ShowBuffIcon(bool isShow)
		{
			_buffStatck.gameObject.SetActive(isShow);
		}

		//! turn icon file name 얻기
		private string GetBuffIconFileName(int skillIndex)
		{	
			// Indexes below 1, such as the -1 from ReleaseBuffIcon, and a table name of "none"
			// both give an empty sprite name, which clears the slot.
			if (skillIndex < 1) 
			{
				return string.Empty;
			}
			
			string skillIconName = TableCreatureSkill.GetDurationIconName(skillIndex);
			
			if ( skillIconName.Equals("none") ) 
			{
				return string.Empty;
			}
			
			return skillIconName;
		}
	}
}
