/*
 * While enabled, spawns the bone prefab at this object's position and rotation, under its parent,
 * whenever the linked health raises its death event.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class GiveBoneOnDeath : MonoBehaviour {

	public GameObject bone;
	public Health health;

	private void OnEnable() {
		health.evtDead += CreateBone;
	}

	private void OnDisable() {
		health.evtDead -= CreateBone;
	}

	private void CreateBone() {
		Instantiate<GameObject>(bone, transform.position, transform.rotation, transform.parent);
	}
}
