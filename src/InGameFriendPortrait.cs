/*
 * Shows the friend creature's in-game portrait as a button during a dungeon. Awake hides the
 * object when StorageDungeon has no friend creature; otherwise it loads the portrait sprite named
 * by the creature table. SetEventDelegate swaps in the click handler.
 */
using System.Collections.Generic;
using static Util;
using UnityEngine;

namespace Creatures
{
	public class InGameFriendPortrait : MonoBehaviour
	{
		public enum Parts
		{
			Flag = 1,
			PortraitImage,
		}

		private UISprite _portraitImage;

		protected void Awake()
		{
			if (GSingleton<StorageDungeon>.instance.friendCreature != null)
			{
				gameObject.SetActive(true);
				InitPortrait();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		public void InitPortrait()
		{
			// Children are keyed by integer, and the portrait sprite is read from key 2
			// (Parts.PortraitImage).
			Dictionary<int, GameObject> childList = UI.GetUIChildList<GameObject>(gameObject);
			
			_portraitImage = childList[(int)Parts.PortraitImage].GetComponent<UISprite>();
			int creatureIndex = GSingleton<StorageDungeon>.instance.friendCreature.tableIndex;
			string atlasName = TableCreature.GetIngamePotraitAtlasName(creatureIndex);
			string portrait = TableCreature.GetInGamePortraitName(creatureIndex);
			Util.ATLAS.ChangeAtlasWithSprite( _portraitImage, atlasName, portrait );
		}

		public void SetEventDelegate(EventDelegate.Callback func)
		{
			// Clearing first leaves func as the button's only click handler, even when this is
			// called more than once.
			GetComponent<UIButton>().onClick.Clear();
			EventDelegate.Add(GetComponent<UIButton>().onClick, func);
		}
	}
}
