/*
 * Scales a sprite health bar by a Health component's current-to-initial ratio and can show the
 * number as well. It keeps the bar from mirroring when its parent is flipped.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class HealthBarExplicitGUI : MonoBehaviour
{
    public Health health;
    public TextMesh text;
    public SpriteRenderer healthBar;
    private float initialXScale;
    private Vector3 initialScale;

    private void Start()
    {
        // Adds a small random vertical offset, between -0.1 and 0.1, once.
        transform.localPosition += new Vector3(0, Random.Range(-0.1f, 0.1f), 0);
        initialXScale = healthBar.transform.localScale.x;
        initialScale = transform.localScale;
        // Puts the text mesh on the bar's sorting layer so both draw in the same layer.
        text.GetComponent<MeshRenderer>().sortingLayerName = healthBar.sortingLayerName;
        // The number is shown only when the parent's name contains "Gatoz".
        if (transform.parent.name.Contains("Gatoz"))
        {
            text.gameObject.SetActive(true);
        }
        else
        {
            text.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (health != null)
        {
            text.text = health.CurrentHealth.ToString();
            // E.g. 30 of 120 health gives a quarter of the starting X scale; Y and Z are forced to
            // 1.
            healthBar.transform.localScale = new Vector3(initialXScale * health.CurrentHealth / health.InitialHealth, 1,
                1);

            // When the parent is flipped by a negative X scale, this object's X is negated so the
            // bar does not appear mirrored.
            if (transform.parent.localScale.x < 0)
            {
                transform.localScale = new Vector3(-initialScale.x, initialScale.y, initialScale.z);
            }
            else
            {
                transform.localScale = initialScale;
            }
        }
    }
}
