/*
 * On the fifth click, marks the tutorial as passed, records the CombatBigboss tutorial as
 * completed and opens a warning popup; outside the editor this works only when the connect target
 * is Local.
 */
using UnityEngine;

namespace Creatures
{
	public class TutorialPassOnClick : MonoBehaviour 
	{
		private int _clickCount = 0;

		void OnClick() 
		{
			if (Application.isEditor == false && CreaturesConfig._connectTarget != ConnectTarget.Local)
			{
				return;
			}

			if (_clickCount >= 5) return;

			_clickCount++;
			if (_clickCount >= 5)
			{
				GSingleton<StorageUser>.instance.isPassTutorial = true;
				GSingleton<StorageScenario>.instance.KeepCompletedTutorial(TutorialNo.CombatBigboss);

				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Cheat Warning", "Tutorial passing is enable...", false);
			}
		}
	}
}
