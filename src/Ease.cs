using System;

public static class Ease
{
	public enum EaseType
	{
		SineEaseIn,
		QuadEaseIn
	}

	/// <summary>
	/// Value at time t of a curve from b to b + c over duration d.
	/// </summary>
	public static float GetValue(EaseType type, float t, float b, float c, float d)
	{
		t /= d;
		if (type == EaseType.SineEaseIn)
			return -c * (float)Math.Cos(t * Math.PI / 2) + c + b;
		return c * t * t + b;
	}
}
