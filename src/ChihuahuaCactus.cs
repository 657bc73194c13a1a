using System;
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// Drops from above onto its enemy, then switches that enemy off; SpecialPowersManager switches it
/// back on and destroys the cactus when the power ends.
/// </summary>
public class ChihuahuaCactus : MonoBehaviour
{
	public float dropHeight = 5f;
	public float dropTime = 0.5f;

	public Transform target;
	public CorgiController characterController;
	public Action<CorgiController, bool> toggleEnemy;

	public void StartDrop()
	{
		StartCoroutine(Drop());
	}

	IEnumerator Drop()
	{
		float timePassed = 0f;
		while (timePassed < dropTime)
		{
			if (target == null)
				yield break;
			// Follows the enemy while falling, speeding up like a falling object.
			transform.position = target.position + Vector3.up * dropHeight * (1f - Ease.GetValue(Ease.EaseType.QuadEaseIn, timePassed, 0, 1, dropTime));
			yield return null;
			timePassed += Time.deltaTime;
		}

		if (target == null)
			yield break;
		transform.position = target.position;
		transform.parent = target;
		toggleEnemy(characterController, false);
	}
}
