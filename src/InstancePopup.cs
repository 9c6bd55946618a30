/*
 * Shows short toast messages that slide in, stay for a retention time, then fade out, queuing
 * later messages while one is showing. All state is static and shared, and the timing runs through
 * iTween callbacks and Invoke on the singleton: OpenDirection, WaitInstancePopup, CloseDirection,
 * CloseInstancePopup, then either OpenNextPopup or ClosePopup. _isOpen stays true across that
 * whole chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class InstancePopup : MonoSingleton<InstancePopup>
	{
		public static GameObject _popup = null;
		public static UILabel _message = null;
		public static UISprite _contentBase = null;
		public static bool _isOpen = false;
		public static Queue<string> _instanceMessageList = new Queue<string>();
		public static float _retainTime = 3.0f;

		public void Awake()
		{
			// Builds the toast prefab under this object and parents it to the UIRoot when one
			// exists, starting at local height 500.
			_popup = ResourceLoader.CreatePrefab("UI/", "InstancePopup.prefab", this.transform);
			_message = _popup.GetComponentInChildren<UILabel>();
			_contentBase = _popup.GetComponentInChildren<UISprite>();
			_instanceMessageList.Clear();

			if (null != FindObjectOfType<UIRoot>())
				this.transform.parent = FindObjectOfType<UIRoot>().transform;

			this.transform.localPosition = new Vector3(0.0f, 500f, 0.0f);
			this.transform.localScale = Vector3.one;

			_isOpen = false;
		}

		public static void OpenAndSetPopup(string keyOrMsg
			, bool isUseLocalize = true
			, float retainTime = 3.0f)
		{
			if (null == _popup)
			{
				MonoSingleton<InstancePopup>.instance.gameObject.SetActive(true);
			}
		
			// While a toast is showing, the message is only queued; its isUseLocalize and
			// retainTime are not kept, since queued entries go through Localization.Get and reuse
			// the current _retainTime.
			if (_isOpen)
			{
				_instanceMessageList.Enqueue(keyOrMsg);
			}
			else
			{
				if (isUseLocalize)
					_message.text = Localization.Get(keyOrMsg);
				else
					_message.text = keyOrMsg;

				// The background grows with the text plus 50 units, so a 40-unit label gives a
				// 90-unit base.
				_contentBase.height = _message.height + 50;

				MonoSingleton<InstancePopup>.instance.gameObject.SetActive(true);
				_popup.SetActive(true);
				_retainTime	= retainTime;
				MonoSingleton<InstancePopup>.instance.OpenDirection();
			}
		}

		private void OpenNextPopup()
		{
			_message.text = Localization.Get(_instanceMessageList.Dequeue());
			_contentBase.height = _message.height + 50;

			MonoSingleton<InstancePopup>.instance.gameObject.SetActive(true);
			_popup.SetActive(true);
			MonoSingleton<InstancePopup>.instance.OpenDirection();
		}


		public static void ClosePopup()
		{
			_isOpen = false;

			MonoSingleton<InstancePopup>.instance.transform.localPosition = new Vector3(0.0f, UnityEngine.Screen.height, 0.0f);
			MonoSingleton<InstancePopup>.instance.gameObject.SetActive(false);
			_popup.SetActive(false);
		}

		private void OpenDirection()
		{
			_isOpen = true;

			TweenAlpha.Begin(MonoSingleton<InstancePopup>.instance.gameObject, 0.2f, 1.0f);

			iTween.MoveTo(MonoSingleton<InstancePopup>.instance.gameObject, iTween.Hash("position",
				new Vector3(0.0f, 300f, 0.0f),
				"time", 0.5f,
				"easeType", iTween.EaseType.easeOutQuad,
				"OnComplete", "WaitInstancePopup",
				"OnCompleteTarget", MonoSingleton<InstancePopup>.instance.gameObject));
		}

		private void WaitInstancePopup()
		{
			Invoke("CloseDirection", _retainTime);
		}

		private void CloseDirection()
		{
			TweenAlpha.Begin(MonoSingleton<InstancePopup>.instance.gameObject, 0.2f, 0.0f);
		
			// Moves to its current position, so the toast stays put while fading; the move serves
			// to fire the close callback after a 0.2 second delay plus 0.2 seconds.
			iTween.MoveTo(MonoSingleton<InstancePopup>.instance.gameObject, iTween.Hash("position", MonoSingleton<InstancePopup>.instance.transform.localPosition,
				"time", 0.2f,
				"delay",0.2f,
				"easeType", iTween.EaseType.easeOutQuad,
				"OnComplete", "CloseInstancePopup",
				"OnCompleteTarget", MonoSingleton<InstancePopup>.instance.gameObject));
		}

		private void CloseInstancePopup()
		{
			// Queued messages follow after a 0.2 second gap; ClosePopup runs only when the queue
			// is empty.
			if (_instanceMessageList.Count > 0)
			{
				Invoke("OpenNextPopup", 0.2f);
			}
			else
			{
				ClosePopup();
			}
		}

		public void ForceCloseInstacnePopup()
		{
			CloseDirection();	
		}
	}
}
