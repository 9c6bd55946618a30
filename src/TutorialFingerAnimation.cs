/*
 * Loops a tutorial finger gesture with iTween. Each cycle places the finger at fingerPos, moves it
 * to downPos over 0.5 s and then to destPos over the next 0.5 s, and from 1 s fades its sprite
 * alpha to 0.004 over 0.5 s. When the fade completes, it resets the alpha and starts the next
 * cycle with the stored positions, so the gesture repeats until StopHandAnimation stops the tweens
 * and hides the finger.
 */
using UnityEngine;

namespace Creatures
{
	public class TutorialFingerAnimation : MonoBehaviour
	{
        public bool isPlaying
        {
			get
			{
                return _isPlaying;
			}
        }

		public void StopHandAnimation()
		{
			// Stopping all tweens on the object also stops the fade whose completion would start
			// the next cycle.
			iTween.Stop(gameObject);
			gameObject.SetActive(false);


			_isPlaying = false;
		}

        public void StartFingerAnimation(Vector3 fingerPos, Vector3 downPos, Vector3 destPos)
        {
            if(_isPlaying ==false)
            {
                _isPlaying = true;
                gameObject.SetActive(true);
            }


			transform.localPosition = _fingerPos = fingerPos;
            _downPos = downPos;
			_destPos = destPos;

			if (_sprite == null)
			{
				_sprite = GetComponent<UISprite>();
			}

			if (_widget == null)
			{
				_widget = GetComponent<UIWidget>();
			}

			iTween.MoveTo(gameObject, iTween.Hash("position", _downPos, "easytype", "linear", "time", 0.5f, "islocal", true));
			iTween.MoveTo(gameObject, iTween.Hash("position", destPos, "delay", 0.5f, "time", 0.5f, "easytype", "linear", "islocal", true));
            iTween.ValueTo(gameObject, iTween.Hash("delay", 1f, "time", 0.5f, "easytype", "linear", "from", _alpha, "to", 0.004f, "onupdatetarget", gameObject, "onupdate", "UpdateFromValue", "OnComplete", "OnCompleteHandMove", "OnCompleteTarget", gameObject));
		}
		
		void UpdateFromValue(float newValue)
		{
			// While ShowFingerTemp has hidden the finger, tween updates leave the alpha at 0.
			if (_isEnableShowFingerTemp == false)
			{
				_sprite.alpha = newValue;
			}
		}

		void OnCompleteHandMove()
		{
			_alpha = 1f;

			if (_isEnableShowFingerTemp == false)
			{
				_sprite.alpha = _alpha;
			}

			StartFingerAnimation(_fingerPos, _downPos, _destPos);
		}

		/// <summary>
		/// Hides or restores the sprite without stopping the loop.
		/// </summary>
		public void ShowFingerTemp(bool isShow)
		{
			if (isShow)
			{
				_sprite.alpha = _alpha;
				_isEnableShowFingerTemp = false;
			}
			else
			{
				_sprite.alpha = 0f;
				_isEnableShowFingerTemp = true;
			}
		}

		void OnCompleteReverseMove()
		{
			iTween.MoveTo(gameObject, iTween.Hash("position", _downPos, "time", 0.25f, "islocal", true, "OnComplete", "OnCompleteMove", "OnCompleteTarget", gameObject));
		}

		Vector3 _fingerPos = Vector3.zero;
        Vector3 _downPos = Vector3.zero;
        Vector3 _destPos = Vector3.zero;
		float _alpha = 1f;


		private bool _isPlaying = false;

		UISprite _sprite;
		UIWidget _widget;

		private bool _isEnableShowFingerTemp = false;
    }
}
