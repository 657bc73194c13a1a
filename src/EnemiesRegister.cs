/*
 * Keeps a static list of live enemy controllers and a separate static reference for the one
 * flagged isGatoz. When destroyed, it reports a kill if health is at or below zero and removes a
 * regular enemy from the list.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class EnemiesRegister : MonoBehaviour {

    /// <summary>
    /// Static, so every instance shares one list.
    /// </summary>
    public static List<CorgiController> enemies = new List<CorgiController>();
    public static CorgiController gatoz;
    public bool isGatoz = false;
	
	void Start () {
        if (GetComponent<CorgiController>() != null && !isGatoz)
        {
            enemies.Add(GetComponent<CorgiController>());
        }

        if (isGatoz)
        {
            gatoz = GetComponent<CorgiController>();
        }
	}

    void OnDestroy()
    {
        // Only an enemy whose health ran out counts as killed, not one removed with its scene.
        var health = GetComponent<Health>();
        if (health != null && health.CurrentHealth <= 0)
            PersistentSingleton<DataManager>.Instance.EnemyKilled();
        if (!isGatoz)
        {
            enemies.Remove(GetComponent<CorgiController>());
        }
    }
}
