/*
 * Empty marker that SpecialPowersManager adds beside a temporary Stompable, so both can be removed
 * together.
 */
using UnityEngine;

public class RemoveStompable : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
		
	}
}
