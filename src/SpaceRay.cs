/*
 * Each physics step casts a ray along the object's local down axis against the obstacle layers and
 * stretches the y scale to the hit distance. Without a hit, the scale is left as it is.
 */
using UnityEngine;

public class SpaceRay : MonoBehaviour {
	public LayerMask obstacle;

	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {
		var hit = Physics2D.Raycast (transform.position, -transform.up, Mathf.Infinity, obstacle);
		if (hit)
		{
			transform.localScale = new Vector3(transform.localScale.x, Vector2.Distance(transform.position, hit.point), transform.localScale.z);
		}
		
	}
}
