using UnityEngine;

/// <summary>
/// Easing curves for directions: an easing function maps start, end and the share of time gone
/// (0 to 1) to the value at that time.
/// </summary>
public static class NgMath
{
	public enum EaseType
	{
		linear = 0,
		easeInQuart,
		easeOutQuart,
		easeOutBack,
	}

	public delegate float EasingFunction(float start, float end, float value);

	public static EasingFunction GetEasingFunction(EaseType easeType)
	{
		switch (easeType)
		{
			case EaseType.easeInQuart:	return EaseInQuart;
			case EaseType.easeOutQuart:	return EaseOutQuart;
			case EaseType.easeOutBack:	return EaseOutBack;
		}
		return Linear;
	}

	static float Linear(float start, float end, float value)
	{
		return start + (end - start) * value;
	}

	static float EaseInQuart(float start, float end, float value)
	{
		return start + (end - start) * value * value * value * value;
	}

	static float EaseOutQuart(float start, float end, float value)
	{
		value -= 1f;
		return start - (end - start) * (value * value * value * value - 1f);
	}

	/// <summary>Overshoots the end a little, then settles on it.</summary>
	static float EaseOutBack(float start, float end, float value)
	{
		const float overshoot = 1.70158f;
		value -= 1f;
		return start + (end - start) * (value * value * ((overshoot + 1f) * value + overshoot) + 1f);
	}
}
