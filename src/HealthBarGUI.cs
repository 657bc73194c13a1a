/*
 * Draws health as a grid of mini bars, each worth miniBarHealth points, in rows of at most
 * maxOnRow. Start creates the bars from InitialHealth. Update shrinks the partly filled bar, hides
 * bars above current health, shows the number and undoes a mirrored parent.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarGUI : MonoBehaviour
{
    public Health health;

    public Transform sprite;
    
    public GameObject miniBarPrefab;

    public int miniBarHealth;

    public Vector2 miniBarSize;

    public TextMesh text;
    
    private Vector3 minibarInitialScale;

    private int numberMiniBars;
    
    public int maxOnRow = 6;
    
    private List<Transform> _miniBars = new List<Transform>();

    private void Start()
    {
        minibarInitialScale = miniBarPrefab.transform.localScale;
        // E.g. InitialHealth 25 with miniBarHealth 10 gives ceil(2.5) = 3 bars.
        numberMiniBars = Mathf.CeilToInt((float) health.InitialHealth / miniBarHealth);
        // Narrows the row when there are fewer bars than maxOnRow, so the centring offset matches
        // the real width.
        maxOnRow = Mathf.Min(numberMiniBars, maxOnRow);
        for (int i = 0; i < numberMiniBars; i++)
        {
                var minibar1 = Instantiate(miniBarPrefab, transform.position, Quaternion.identity);
                minibar1.transform.parent = transform;
                // Column i % maxOnRow is shifted left by half a row to centre it; row i / maxOnRow
                // steps downward. With maxOnRow 3, bar 4 sits in column 1, row 1, at x = (1 - 1.5)
                // * width.
                minibar1.transform.localPosition = new Vector3((i % maxOnRow - maxOnRow * 0.5f) * miniBarSize.x ,
                    -(i / maxOnRow) * miniBarSize.y, 0);
            _miniBars.Add(minibar1.transform);
        }
    }

    void Update()
    {
        if (text != null)
        {
            text.text = health.CurrentHealth.ToString();
        }

        if (transform.parent.localScale.x < 0)
        {
            // Counters a negative parent X scale so the bars keep their on-screen order.
            transform.localScale = new Vector3(-1 , 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1 , 1, 1);
        }

        for (int i = 0; i < numberMiniBars; i++)
        {
            // Each bar's position is reset every frame, then overridden below for the partly
            // filled bar.
            _miniBars[i].localPosition = new Vector3((i % maxOnRow - maxOnRow * 0.5f) * miniBarSize.x ,
                -(i / maxOnRow) * miniBarSize.y, 0);
            // The bounds are strict, so a bar that is exactly full keeps its last scale. E.g. with
            // health 25 and miniBarHealth 10, bar 2 gets xScale 0.5.
            if (health.CurrentHealth > i * miniBarHealth &&  health.CurrentHealth < (i + 1) * miniBarHealth)
            {
                var xScale = (float)  (health.CurrentHealth - i * miniBarHealth) / miniBarHealth;
                _miniBars[i].localScale = new Vector3(xScale * minibarInitialScale.x, minibarInitialScale.y, minibarInitialScale.z);
                // Shifts the shortened bar left by xScale bar widths.
                _miniBars[i].localPosition = new Vector3(((i % maxOnRow - xScale - maxOnRow * 0.5f) * miniBarSize.x) ,
                    -(i / maxOnRow) * miniBarSize.y, 0);
            }
            // Bars at or above current health are deactivated, and nothing in this class turns
            // them back on.
            if(health.CurrentHealth <= i * miniBarHealth)
            {
                _miniBars[i].gameObject.SetActive(false);
            }
        }
    }
}
