/*
 * Rocket that leaves an area effect where it is destroyed, and flies on through any other
 * projectiles it damages.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class RPGProjectile : SimpleProjectile{
    public GameObject areaOfEffect;
    public float areaOfEffectTimeToLive;
    public override void DestroyProjectile(){
        if (areaOfEffect != null) {
            GameObject areaEffect = Instantiate(areaOfEffect, this.transform.position, Quaternion.identity);
            AreaOfEffect eff = areaEffect.GetComponent<AreaOfEffect>();
            if (eff != null) {
                // The area effect gets the rocket's owner, with zero direction and zero velocity.
                eff.Initialize(Owner, Vector2.zero, Vector2.zero);
                Debug.Log("BOOOM!");
            }
        }

        base.DestroyProjectile();
    }

    protected override void OnCollideTakeDamage(Collider2D collider, CanTakeDamage takeDamage){
        takeDamage.TakeDamage(Damage, this.gameObject);

        // A hit on another projectile deals damage but doesn't stop the rocket; any other hit ends
        // it and spawns the area effect.
        if (collider.GetComponent<Projectile>() == null){
            DestroyProjectile();
        }
    }
}
