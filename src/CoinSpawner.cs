/*
 * Spawns coins as children of this spawner. It can also copy itself onto every coin position under
 * the same parent that has no spawner yet.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class CoinSpawner : MonoBehaviour {

	public Coin coinPrefab;
	public Coin coinBigPrefab;
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// A value of -1 keeps the prefab's own PointsToAdd; any other value replaces it.
	/// </summary>
	public void InstantiateCoin(bool isBig = false, int value = -1)
	{
		var coin = Instantiate<GameObject>(isBig ? coinBigPrefab.gameObject : coinPrefab.gameObject, this.transform);
		if (value != -1)
		{
			coin.GetComponent<Coin>().PointsToAdd = value;
		} 
		// Puts the coin exactly at the spawner.
		coin.transform.localPosition = Vector3.zero;
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position, 0.5f);
		
	}

	/// <summary>
	/// A coin counts as covered only when a spawner's position equals it within Unity's tiny
	/// Vector3 equality tolerance.
	/// </summary>
	public void FindAllCoinsAndInstantiateSpawner()
	{
		var coins = transform.parent.GetComponentsInChildren<Coin>();
		var spawners = transform.parent.GetComponentsInChildren<CoinSpawner>();

		for (int i = 0; i < coins.Length; i++)
		{
			bool contains = true;
			for (int j = 0; j < spawners.Length; j++)
			{

				if (coins[i].transform.position == spawners[j].transform.position)
				{
					contains = false;
					break;
				}
			}

			if (contains)
			{
				// The copy duplicates this whole object, children included, and is moved under the
				// same parent at the coin's position.
				var spawner = Instantiate<GameObject>(gameObject);
				spawner.transform.position = coins[i].transform.position;
				spawner.transform.parent = transform.parent;
				spawner.name = "CoinSpawner";
			}
		}
	}
}
