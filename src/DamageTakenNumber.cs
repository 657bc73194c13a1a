/*
 * Spawns a floating damage number as a child, shifted -1 on z, and gives it the damage value to
 * show.
 */
using UnityEngine;

public class DamageTakenNumber : MonoBehaviour {
    public FlyUp flyUp;
	// Use this for initialization
	void Start () {
		
	}
	
    public void DamageTaken(int damage)
    {
        var tempDamage = Instantiate<GameObject>(flyUp.gameObject, transform.position+new Vector3(0,0,-1), transform.rotation, transform);
        var dmgTaken = tempDamage.GetComponent<FlyUp>();
        dmgTaken.value = damage;
    }
}
