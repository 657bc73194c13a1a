/*
 * At start, assigns a random sprite from the list to the required SpriteRenderer.
 */
using MoreMountains.CorgiEngine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomChangeSprite : MonoBehaviour
{
    public List<Sprite> sprites;

    void Start()
    {
        // Integer Random.Range excludes the maximum, so the index runs from 0 to Count-1.
        this.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Count)];
    }
    void Update()
    {

    }
}
