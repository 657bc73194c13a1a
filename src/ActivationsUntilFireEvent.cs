/*
 * Counts calls to OneMore and raises the inherited event on every fireAfterTimes-th call; the
 * count resets whenever the asset is enabled.
 */
using UnityEngine;
 
[CreateAssetMenu(fileName = "ActivationsUntilFireEvent", menuName = "Architecture/Data/Activations Until Fire Event")]
public class ActivationsUntilFireEvent : EventScriptable
{
	public int numberOfActivations;

	public int fireAfterTimes = 3;

	private void OnEnable()
	{
		numberOfActivations = 0;
	}


	public void OneMore()
	{
		numberOfActivations++;
		// With fireAfterTimes 3, calls 3, 6 and 9 fire; a value of zero or less never fires and
		// avoids a modulo by zero.
		if (fireAfterTimes > 0 && numberOfActivations % fireAfterTimes == 0)
		{
			Fire();
		}
	}
}
