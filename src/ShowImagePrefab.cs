/*
 * Fades the panel's alpha from 0 to 1 over 0.5 s when it is created. On click it fades it back to
 * 0 over 0.5 s, then destroys the object and clears the tutorial's isShowImage flag.
 */
using UnityEngine;


namespace Creatures
{
	/// <summary>
	/// 던전 획득 장비 확인하는 튜토리얼 UI
	/// </summary>
	public class ShowImagePrefab : MonoBehaviour
	{
		void Awake()
		{
			if (_uiPanel == null)
			{
				_uiPanel = GetComponent<UIPanel>();
			}

			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdatetarget", gameObject, "onupdate", "OnUpdateAlphaValue"));
		}

		/// <summary>
		/// ui_tutorial_bg 클릭시
		/// </summary>
		void OnClick()
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "easeType","easeInQuad", "onupdatetarget", gameObject, "onupdate", "OnUpdateAlphaValue", "OnCompleteTarget", gameObject, "OnComplete", "OnCompleteAlphaValue"));
		}

		/// <summary>
		/// iTween calls this with the tweened value on each update; it is skipped if no UIPanel was
		/// found.
		/// </summary>
		void OnUpdateAlphaValue(float alpha)
		{
			if (_uiPanel == null)
			{
				return;
			}

			_uiPanel.alpha = alpha;
		}

		void OnCompleteAlphaValue()
		{
			Destroy(gameObject);

		    MonoSingleton<TutorialHandler>.instance.isShowImage = false;
		}


		/// <summary>
		/// alpha 조절용 panel
		/// </summary>
		private UIPanel _uiPanel = null;
	}
}
