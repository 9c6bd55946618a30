/*
 * Pulses a transform's x and y scale back and forth between a base value and a target each frame,
 * until Stop resets the scale to 1.
 */
using UnityEngine;

namespace Creatures
{
	public class CreatureArrowAnimation : MonoBehaviour
	{
		private bool _isPlay;
		private bool _isReverse;
		private float _originalScale = 1f;
		private float _targetScale;
		private float _addValue;
		private float _scale = 1f;
		private float _speed;

		public void Play(float targetScale, float speed)
		{
			this._isPlay = true;
			this._isReverse = false;

			// This overload always pulses up from a base of 1.
			this._scale = this._originalScale = 1f;
			this._targetScale = targetScale;
			this._addValue = 0.0f;
			this._speed = speed;
		}

		public void Play(float originScale, float targetScale, float speed)
		{
			this._isPlay = true;
			this._isReverse = false;

			this._scale = originScale;
			this._originalScale = originScale;
			this._targetScale = targetScale;
			this._addValue = 0.0f;
			this._speed = speed;
		}

		public void Stop()
		{
			this._isPlay = false;
			this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

		public void Update()
		{
			if (true == this._isPlay)
			{
				// Step is smoothDeltaTime times speed; e.g. speed 2 at 0.02 s adds 0.04, so going
				// from 1 to 1.2 takes five frames up and five down. Each end is clamped before the
				// direction flips.
				this._addValue = Time.smoothDeltaTime * this._speed;

				if (true == this._isReverse)
				{
					this._scale -= _addValue;
					if (this._scale <= this._originalScale)
					{
						this._scale = this._originalScale;
						this._isReverse = false;
					}
				}
				else
				{
					this._scale += _addValue;
					if (this._scale > this._targetScale)
					{
						this._scale = this._targetScale;
						this._isReverse = true;
					}
				}

				this.gameObject.transform.localScale = new Vector3(this._scale, this._scale, 1.0f);
			}
		}
	}
}
