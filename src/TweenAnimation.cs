/*
 * Wraps iTween move and scale tweens on this object and keeps a static count, shared by every
 * instance, of tweens still running. Each call first stops running tweens of the same kind on this
 * object and subtracts them from the count. It then starts the new tween and adds one. iTween
 * subtracts one again by calling CompleteAnimation when that tween ends.
 */
using UnityEngine;

public class TweenAnimation : MonoBehaviour
{
	private UIPanel _panel;
	
	private static int _animationCount = 0;
	
	void Awake ()
	{
		_panel = this.gameObject.GetComponent<UIPanel>();
	}
	
	public void MoveTo(Vector3 vector, float time)
	{
		StopRunning("move");
		iTween.MoveTo(
		this.gameObject,
		iTween.Hash(
		"position", 
		vector, 
		"time", 
		time, 
		"islocal", 
		true, 
		"onComplete",
		"CompleteAnimation",
		"onCompleteTarget", this.gameObject));
		
		StartAnimation();
	}
	
	public void MoveFrom(Vector3 vector, float time)
	{
		StopRunning("move");
		iTween.MoveFrom(
		this.gameObject,
		iTween.Hash(
		"position", 
		vector, 
		"time", 
		time, 
		"islocal", 
		true,
		"onComplete",
		"CompleteAnimation",
		"onCompleteTarget", this.gameObject));
		
		StartAnimation();
	}
	
	public void ScaleAnimation(Vector3 scale, float time)
	{
		StopRunning("scale");
		iTween.ScaleTo(
		this.gameObject,
		iTween.Hash(
		"scale",
		scale,
		"time",
		time,
		"onComplete",
		"CompleteAnimation",
		"onCompleteTarget", this.gameObject));
		
		StartAnimation();
	}
	
	public void ContentsViewOpen(Vector3 vecter, float time, int depth, float alpha)
	{
		_panel.depth = depth;
		// The fade and the move-in from vecter run over the same time.
		TweenAlpha.Begin(this.gameObject, time, alpha);
		MoveFrom(vecter, time);
	}
	
	public static int GetAnimationCount()
	{
		return _animationCount;
	}
	
	private void StartAnimation()
	{
		_animationCount ++;
	}
	
	private void CompleteAnimation()
	{
		_animationCount --;
	}
	
	private void StopRunning(string type)
	{
		// The count drops before stopping, since a stopped tween never reaches CompleteAnimation.
		_animationCount -= iTween.Count(this.gameObject, type);
		iTween.Stop(this.gameObject, type);
	}
}
