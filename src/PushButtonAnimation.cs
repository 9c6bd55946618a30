/*
 * Animates a button press with iTween. Presses alternate between two moves, each taking 0.5 s with
 * linear easing: sinking the object 3 units below its Start position while shrinking it to 0.9 in
 * x and y, and returning it to that position at full scale. _onPressCount holds which of the two
 * moves comes next.
 */
using UnityEngine;

namespace Creatures
{
	public class PushButtonAnimation : MonoBehaviour
	{
		// アニメーション時間
		private float _animationTime	= 0.5f;
		// ボタンを押す距離
		private float _pushDepth		= 3.0f;
		// ボタンを押すときの倍率
		private Vector3 _pushScale		= new Vector3(0.9f, 0.9f, 1.0f);
		
		// ボタンオブジェクトの相対移動位置
		private Vector3 _thisPos		= Vector3.zero;
		
		// ボタンをクリックした回数カウント
		// 押したときと戻すときの2回に分ける
		private int _onPressCount		= 0;
		
		void Start ()
		{
			// ボタンオブジェの相対移動位置を保存
			_thisPos = this.gameObject.transform.localPosition;
		}
		
		void OnPress ()
		{
			// ボタンを押したとき
			if(0 == _onPressCount)
			{
				Vector3 newPos = _thisPos;
				// Example: a button saved at y = 20 moves down to y = 17.
				newPos.y = _thisPos.y - _pushDepth;
				
				// ボタンオブジェを押す方向に下げる
				iTween.MoveTo(this.gameObject, 
								iTween.Hash("position", newPos,	
								"time", _animationTime, 
								"islocal", true, 
								"easetype", iTween.EaseType.linear));
				// 倍率もセット
				iTween.ScaleTo(this.gameObject, 
								iTween.Hash("scale", _pushScale, 
								"time", _animationTime, 
								"easetype", iTween.EaseType.linear));
			}
			// ボタンを戻すとき
			else if(1 == _onPressCount)
			{
				// ボタンオブジェを元の位置に
				iTween.MoveTo(this.gameObject, 
								iTween.Hash("position", _thisPos, 
								"time", _animationTime, 
								"islocal", true, 
								"easetype", iTween.EaseType.linear));
				// 元の大きさに
				iTween.ScaleTo(this.gameObject, 
								iTween.Hash("scale", new Vector3(1.0f, 1.0f ,1.0f),
								"time", _animationTime, 
								"easetype", iTween.EaseType.linear));
			}
			
			// カウントをプラス
			_onPressCount ++;
			// 規定の回数を超えたらリセット
			if(1 < _onPressCount)
			{
				// The count cycles 0, 1, 0, so every second call restores the button.
				_onPressCount = 0;
			}
		}
	}
}
