/*
 * Shows value as text and nudges the text by up to delta on x and y. It then moves this object up
 * at speed units per second, fades the text's alpha from 1 to 0 over timeToLive, and destroys
 * itself.
 */
using MoreMountains.CorgiEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyUp : MonoBehaviour {

    public TextMesh textMesh;
    public float value = 0f;
    public float timeToLive;
    public float speed;
    public float delta;

	// Use this for initialization
	void Start () {
        textMesh.text = value.ToString();
        StartCoroutine(AnimIt());
        var meshRenderer = textMesh.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "VisibleParticles";
    }
	
    private IEnumerator AnimIt()
    {
        var timePassed = 0f;
        // The nudge moves only the text, and only once, before the climb starts.
        textMesh.transform.position += new Vector3(UnityEngine.Random.Range(-delta, delta), UnityEngine.Random.Range(-delta, delta), 0f);
        while (timePassed < timeToLive)
        {
            timePassed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            transform.position += new Vector3(0, speed * Time.deltaTime, 0);
            // Alpha is recomputed each frame, not multiplied: with timeToLive 1, it is 0.5 after
            // half a second.
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b,1-timePassed/timeToLive);
        }
        Destroy(this.gameObject);
    }
}
