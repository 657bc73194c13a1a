/*
 * Each frame, scales a bar's X by the player's Health over BehaviorParameters.MaxHealth, using
 * zero width at or below zero health.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class HealthLiniarGUI : MonoBehaviour
{
    public Transform healthBar;
    private Vector3 initialScale;

    protected CharacterBehavior Character
    {
        get { return GameManager.Instance.Player; }
    }

    private void Start()
    {
        initialScale = healthBar.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (Character != null)
        {
            // E.g. 50 of 200 health gives a quarter of the starting X width; Y and Z keep their
            // starting values.
            healthBar.transform.localScale = new Vector3(Character.Health<=0? 0: initialScale.x *  Character.Health/ Character.BehaviorParameters.MaxHealth, initialScale.y, initialScale.z);
        }
    }
}
