using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class EnemiesRegister : MonoBehaviour {

    /// <summary>
    /// Static list shared by every scene; entries leave it only when their object is destroyed.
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
        // Counted for every destroyed object with this component, including scene unloads, and the
        // boss too.
        PersistentSingleton<DataManager>.Instance.EnemyKilled();
        if (!isGatoz)
        {
            enemies.Remove(GetComponent<CorgiController>());
        }
    }
}
