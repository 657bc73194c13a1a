/*
 * Marker removed after timeToLive seconds; snipers skip marked enemies.
 */
using UnityEngine;

public class MarkAsSniped : MonoBehaviour {
    public float timeToLive = 1;

    private void Start() {
        Destroy(this, timeToLive);
    }
}
