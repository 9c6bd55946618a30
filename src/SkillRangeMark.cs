using UnityEngine;

/// <summary>
/// The mark on a tile that a skill reaches. Fading out hides it, or removes it for good.
/// </summary>
public class SkillRangeMark : MonoBehaviour
{
	public void FadeOut(bool isDoDestroy)
	{
		if (isDoDestroy)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
