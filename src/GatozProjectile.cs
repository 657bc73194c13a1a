/*
 * Projectile that ignores contact with other GatozProjectile instances, so they neither stop nor
 * damage one another; all other contacts use the base handling.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class GatozProjectile : SimpleProjectile {
    protected override void OnCollideOther(Collider2D collider)
    {
		if( collider.GetComponent<GatozProjectile>()!=null )
			return;

        base.OnCollideOther(collider);
    }

    protected override void OnCollideTakeDamage(Collider2D collider, CanTakeDamage takeDamage)
    {
        if (collider.GetComponent<GatozProjectile>() != null)
            return;

        base.OnCollideTakeDamage(collider, takeDamage);
    }
}
