/*
 * Shows and hides a tutorial arrow through its UIWidget alpha, either at once or by an iTween
 * fade-in lasting _duration seconds, and keeps an optional BG object's active state in step with
 * it. _isShow records the last show or hide request.
 */
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// 튜토리얼 화살표 효과용
	/// </summary>
	public class TutorialArrowAlpha : MonoBehaviour
	{
		public float _duration = 0.15f;

		public GameObject BG
		{
			get { return _BG; }
			set { _BG = value; }
		}
		
		void Awake()
		{
			_widget = GetComponent<UIWidget>();
			// Starting at zero keeps the arrow invisible until ShowArrow is called.
			_widget.alpha = 0f;

			_arrowSprite = GetComponent<UISprite>();
		}

		public void ShowArrow(bool isShowDirect)
		{
			gameObject.SetActive(true);
			_isShow = true;

			if (isShowDirect)
			{
				_widget.alpha = 1f;
			}
			else
			{
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _duration, "onupdatetarget", gameObject, "onupdate", "OnUpdateAlpha"));
			} 
			

			// For a faded show, BG is switched off here, and OnUpdateAlpha turns it on once the
			// alpha rises above 0.
			if (BG != null)
			{
				BG.SetActive(isShowDirect);
			}
		}

		public bool isShow
		{
			get
			{
				return _isShow;
			}
		}

		public void HideArrow()
		{
			gameObject.SetActive(false);			     
			_isShow = false;
			
			_widget.alpha = 0f;

			if (BG != null)
			{
				BG.SetActive(false);
			}
		}

		/// <summary>
		/// Changes only the alpha and BG, leaving the object active and _isShow as they were, for a
		/// temporary hide.
		/// </summary>
		public void ShowArrowTemp(bool isShow)
		{
			if (isShow)
			{
				_widget.alpha = 1f;
			}
			else
			{
				_widget.alpha = 0f;
			}

			if (BG != null)
			{
				BG.SetActive(isShow);
			}
		}

		public void HideDirect()
		{
			Debug.Log("HideDirect()");
			_isShow = false;
			
			if (_widget != null)
			{
				_widget.alpha = 0f;
			}
			
			gameObject.SetActive(false);

			if (BG != null)
			{
				BG.SetActive(false);
			}
		}

		void OnUpdateAlpha(float alpha)
		{
			if (_widget != null)
			{
				_widget.alpha = alpha;

				if (alpha > 0f)
				{
					if (BG != null)
					{
						BG.SetActive(true);
					}
				}
				else
				{
					if (BG != null)
					{
						BG.SetActive(false);
					}
				}
			}
		}

		void OnCompleteAlpha()
		{
			if (_isShow == false)
			{
				gameObject.SetActive(false);

				if (BG != null)
				{
					BG.SetActive(false);
				}
			}
		}

		private UIWidget _widget;
		private UISprite _arrowSprite;
		private bool _isShow = false;
		private GameObject _BG = null;
	}
}
