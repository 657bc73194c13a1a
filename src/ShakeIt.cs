/*
 * Jitters this object every frame around the position it had when it was enabled, for as long as
 * it stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

public class ShakeIt : MonoBehaviour
{
	private Vector3 initialPosition;
	public float delta;

	void OnEnable()
	{
		// The base position is recorded again each time the object is enabled.
		initialPosition = this.transform.position;
		StartCoroutine(Move());
	}

	void Start()
	{
		
	}


	IEnumerator Move()
	{
		while (true)
		{
			// Each frame picks a fresh offset on x and y only. For example, delta 0.1 keeps each
			// offset within ±0.1.
			transform.position = initialPosition + new Vector3(Random.Range(-delta,delta),Random.Range(-delta,delta),0);
			yield return new WaitForEndOfFrame();
		}
	}
}
