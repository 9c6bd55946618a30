/*
 * Shows UITooltip text for a limited time; Update closes it early while the left mouse button is
 * held.
 */
using UnityEngine;

namespace Creatures
{
	public class DFTooltip : MonoSingleton<DFTooltip>
	{
		bool _isInitialize = false;

		/// <summary>
		/// 초기화
		/// </summary>
		public void Initialize()
		{			
			if(this._isInitialize == true)
				return;
			
			this._isInitialize = true;

			UITooltip.ShowText(null);
		}

		void Awake()
		{
			this.Initialize();
		}

		void Update()
		{
			if(UITooltip.isVisible == false)
				return;

			if(Input.GetMouseButton(0))
			{
				this.CloseTooltip();
			}
		}

		/// <summary>
		/// 툴팁 열기
		/// </summary>
		public void OpenTooltip(string str)
		{
			// A call while the tooltip is visible toggles it off instead of showing the new text.
			if(UITooltip.isVisible)
			{
				UITooltip.ShowText(null);
				CancelInvoke("CloseTooltip");
			}
			else
			{
				UITooltip.ShowText(str);
			
				// The delay is 1 s plus 0.05 s per character, capped at 2.5 s, so 20 characters
				// give 2 s.
				float closeDelay = 1f + str.Length * 0.05f;
				if(closeDelay > 2.5f)
					closeDelay = 2.5f;

				Invoke("CloseTooltip", closeDelay);
			}
		}

		/// <summary>
		/// 툴팁을 강제로 닫기
		/// </summary>
		public void CloseTooltip()
		{
			CancelInvoke("CloseTooltip");
			UITooltip.ShowText(null);
		}
	}
}
