/*
 * Plays a level-up effect with iTween on a glow sprite and a text sprite, tracked by a
 * Ready/Playing state. Start hides the object and saves the text's local position. A Play in Ready
 * resets the scales, shows the object and scales both sprites to 1, then switches to Playing. A
 * Play while Playing lifts the text by _textUpDepth and then moves it back. In the shown code only
 * Reset, which runs at the start of each Ready play, sets the state back to Ready.
 */
using UnityEngine;

namespace Creatures
{
	public class LevelUpAnimation : MonoBehaviour
	{
		public enum State
		{
			Ready,
			Playing,
		}
		
		// 演出状態
		private State _state;
		
		// エフェクトオブジェクト
		[SerializeField]
		private UISprite _growEffect;
		
		// テキストオブジェクト
		[SerializeField]
		private UISprite _levelupText;
		
		// 初回アニメーション時間
		private float _initAnimationTime	= 0.1f;
		// 終了時アニメーション時間
		private float _outAnimationTime		= 0.3f;
		
		/// <summary>
		/// Saved in Start; both the lift and the return tween are measured from it.
		/// </summary>
		private Vector3 _thisPos			= Vector3.zero;
		
		// 演出の倍率
		private Vector3 _textPlayScale		= new Vector3(2.0f, 2.0f, 2.0f);
		
		// テキストオブジェクトの上がる距離
		private float _textUpDepth			= 10.0f;
		
		void Start ()
		{
			// 初期状態で非アクティブに
			this.gameObject.SetActive(false);
			// ポジションの保存
			_thisPos = _levelupText.gameObject.transform.localPosition;
		}
		
		// LVUP演出の再生
		public void Play()
		{
			// 演出状態に応じて分岐
			switch (_state)
			{
				// 待機状態だった場合
				case State.Ready:
					// 非演出時の処理
					PlayProcessing();
					break;
				// 演出中だった場合
				case State.Playing:
					// 演出中の処理
					ReplayProcessing();
					break;
				default:
					break;
			}
		}
		
		// 演出状態をリセット
		private void Reset()
		{
			_growEffect.transform.localScale  = Vector3.zero;
			// The text starts at twice its size so the tween to 1 shrinks it in, while the glow
			// starts at zero and grows.
			_levelupText.transform.localScale = _textPlayScale;
			
			_state = State.Ready;
			// PlayProcessing activates the object again right after this call.
			this.gameObject.SetActive(false);
		}
		
		// 非演出時の処理
		private void PlayProcessing()
		{
			// リセットで再生の準備
			Reset();
			
			// 再生するまではスクリプトを起動しない
			this.gameObject.SetActive(true);
			
			// 処理を速くしたいので、基本指定時間は2秒に
			iTween.ScaleTo(_growEffect.gameObject,  iTween.Hash("scale", new Vector3(1.0f, 1.0f ,1.0f), "time", 2f));
			iTween.ScaleTo(_levelupText.gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f ,1.0f), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
			
			_state = State.Playing;
		}
		
		// 演出中の処理
		private void ReplayProcessing()
		{
			// 上がる位置の算出
			Vector3 newPos = _thisPos;
			// Example: a text saved at y = 0 rises to y = 10 over 0.1 s.
			newPos.y = _thisPos.y + _textUpDepth;
			
			// iTween calls EndProcessing by name on this object when the lift ends, so renaming
			// that method stops the return move.
			iTween.MoveTo(_levelupText.gameObject, iTween.Hash("position", newPos, "time", _initAnimationTime, "islocal", true, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "EndProcessing", "oncompletetarget", this.gameObject));
		}
		
		private void EndProcessing()
		{
			// Brings the text back to its saved position over 0.3 s.
			iTween.MoveTo(_levelupText.gameObject, iTween.Hash("position", _thisPos, "time", _outAnimationTime, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
		}
	}
}
