/*
 * Gatoz projectile that turns toward its assigned target every frame, before the base movement
 * runs.
 */
using UnityEngine;

public class GatozSeekingMissile : GatozProjectile{
    public Transform target;

    override protected void Update(){
        if (target != null) {
            // Keeps the current speed (the length of Direction) and changes only its heading.
            Direction = Direction.magnitude * (((Vector2)target.position - (Vector2)this.transform.position).normalized);
            this.transform.right = (((Vector2)target.position - (Vector2)this.transform.position).normalized);
        }

        base.Update();
    }
}
