using System.Collections.Generic;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// Index picked with probability proportional to its weight; a zero weight is never picked, and
	/// -1 means every weight is zero.
	/// </summary>
	public static int GetRandomIndex(List<float> weights)
	{
		float total = 0f;
		weights.ForEach(y => total += y);
		float pick = Random.Range(0f, total);
		for (int i = 0; i < weights.Count; i++)
		{
			if (pick < weights[i])
				return i;
			pick -= weights[i];
		}
		// pick can equal the total (or rounding leave a remainder): the last weighted index.
		return weights.FindLastIndex(y => y > 0);
	}
}
