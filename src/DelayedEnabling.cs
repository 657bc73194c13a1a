/*
 * Once enabled, waits time seconds and then activates every object in list. On Start, it places
 * one prefab, picked at random from prefab plus otherPrefabs, at the local origin of each object
 * in the list.
 */
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class DelayedEnabling  : MonoBehaviour{

	public List<GameObject> list;
	public GameObject prefab;
	public List<GameObject> otherPrefabs;
	public float time = 0.1f;

	private List<GameObject> _prefabs = new List<GameObject>();

	private void OnEnable() {
		// OnEnable runs before Start, but the wait lets Start's spawning finish before the objects
		// are activated.
		StartCoroutine(Delay());
	}

	public void Start()
	{
		// prefab always comes first, so with two other prefabs each of the three has a
		// one-in-three chance.
		_prefabs.Add(prefab);
		if (otherPrefabs.Count > 0)
		{
			_prefabs.AddRange(otherPrefabs);
		}
		// A null prefab skips spawning entirely, even when otherPrefabs has entries.
		if (prefab != null)
		{
			list.ForEach(y =>
			{
				var obj = Instantiate<GameObject>(_prefabs[UnityEngine.Random.Range(0, _prefabs.Count)]);
				obj.transform.parent = y.transform;
				obj.transform.localPosition = Vector3.zero;
			});
		}
	}

	IEnumerator Delay()
	{
		yield return new WaitForSeconds(time);
		list.ForEach(y => { y.gameObject.SetActive(true); });
	}
}
