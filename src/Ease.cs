using System;

public static class Ease
{
	public enum EaseType
	{
		SineEaseIn,
		QuadEaseIn
	}

	/// <summary>
	/// Value at time t of a curve from b to b + c over duration d; t outside 0..d is held at the ends.
	/// </summary>
	public static float GetValue(EaseType type, float t, float b, float c, float d)
	{
		t = Math.Clamp(t / d, 0f, 1f);
		if (type == EaseType.SineEaseIn)
			return -c * (float)Math.Cos(t * Math.PI / 2) + c + b;
		return c * t * t + b;
	}
}
