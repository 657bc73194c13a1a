/*
 * Attaches itself to a target and, once Init runs, turns the target's AI shooter: the shooter's
 * enemy layer is swapped for newEnemyLayer, and each projectile it spawns gets bulletNewMask as
 * its collision mask. RemoveDrink restores the saved layer and stops handling projectiles.
 * isActivated is never reset, so Init takes effect at most once per instance.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class BernardDrink : MonoBehaviour
{
       
    public Transform target;
    public LayerMask bulletNewMask;
    public GameObject particles;
    public string newEnemyLayer = "Enemies";
    /// <summary>
    /// Holds the shooter's layer from before Init, so that RemoveDrink can put it back.
    /// </summary>
    private string prevEnemeyLayer;
    private bool isActivated;
    private float cameraWidth;

    void Start()
    {
        // Parenting to the target at zero local offset makes the drink effect follow the target.
        transform.parent = target;
        transform.localPosition = Vector3.zero;
        // World-space width of the main camera view, measured between the bottom-right and
        // bottom-left viewport corners.
        cameraWidth = Vector2.Distance(
            Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f)),
            Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f)));
        particles.SetActive(true);
    }

    void OnEnable()
    {
        particles.SetActive(true);
    }

    public void Init()
    {
        if (target != null && !isActivated)
        {
            AIShootOnSight aiShooter = target.GetComponent<AIShootOnSight>();
            if (aiShooter != null)
            {
                prevEnemeyLayer = aiShooter.enemyLayer;
                aiShooter.enemyLayer = newEnemyLayer;
                // Every projectile spawned after this point passes through HandleProjectile.
                aiShooter.evtProjectileSpawned += HandleProjectile;
            }
			            
            particles.SetActive(true);
            isActivated = true;
        }
    }

    private void HandleProjectile(Projectile projectile)
    {
        projectile.CollisionMask = bulletNewMask;                
    }

    public void RemoveDrink()
    {
        if (target != null)
        {
            AIShootOnSight aiShooter = target.GetComponent<AIShootOnSight>();
            if (aiShooter != null)
            {               
                aiShooter.enemyLayer = prevEnemeyLayer;
                aiShooter.evtProjectileSpawned -= HandleProjectile;
            }
        }
    }
}
