/*
 * Short-lived melee hitbox that counts TimeToLive down each frame and removes itself when the
 * count runs out. It removes itself sooner when it hits something that can take damage, dealing
 * Damage once. It also implements CanTakeDamage with an empty TakeDamage, so hits on it have no
 * effect.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class MeleeProiectile: Projectile, CanTakeDamage
    {
        public int Damage;
        public GameObject DestroyedEffect;
        public float TimeToLive = 0.2f;
        public Vector2 size;

        public void Start(){

            Debug.Log("MeleeProjectile parent: " + transform.parent);
        }

        void Update()
        {   
            Debug.Log("Time: " + TimeToLive);
            // Subtracts before comparing; 0.2 s at 60 fps lasts about 12 frames.
            if ((TimeToLive -= Time.deltaTime) <= 0)
            {
                DestroyProjectile();
                return;
            }
        }

        virtual public void TakeDamage(int damage, GameObject instigator){
            
        }

        /// <summary>
        /// Contacts with colliders that can't take damage are ignored.
        /// </summary>
        protected override void OnCollideOther(Collider2D collider)
        {
            
        }

        protected override void OnCollideTakeDamage(Collider2D collider, CanTakeDamage takeDamage)
        {
            takeDamage.TakeDamage(Damage, this.gameObject);
            DestroyProjectile();
        }
        public virtual void DestroyProjectile()
        {
            if (DestroyedEffect != null)
            {
                Instantiate(DestroyedEffect, transform.position, transform.rotation);
            }
            Destroy(gameObject);
        }

    }
}
