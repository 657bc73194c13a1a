// Stand-in for the 2D platformer kit: projectiles and the damage interface.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public interface CanTakeDamage
	{
		void TakeDamage(int damage, GameObject instigator);
	}

	/// <summary>Hits colliders on CollisionMask's layers other than its owner: a CanTakeDamage one through OnCollideTakeDamage, any other through OnCollideOther.</summary>
	public class Projectile : MonoBehaviour
	{
		public float Speed;
		public LayerMask CollisionMask;

		public GameObject Owner { get; protected set; }
		public Vector2 Direction { get; protected set; }
		public Vector2 InitialVelocity { get; protected set; }

		public virtual void Initialize(GameObject owner, Vector2 direction, Vector2 initialVelocity) {
			Owner = owner;
			Direction = direction;
			InitialVelocity = initialVelocity;
		}

		protected virtual void OnTriggerEnter2D(Collider2D collider) {
			if (collider.gameObject == Owner || (CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
				return;
			CanTakeDamage target = collider.GetComponent<CanTakeDamage>();
			if (target != null)
				OnCollideTakeDamage(collider, target);
			else
				OnCollideOther(collider);
		}

		protected virtual void OnCollideOther(Collider2D collider) {
		}

		protected virtual void OnCollideTakeDamage(Collider2D collider, CanTakeDamage takeDamage) {
		}
	}

	/// <summary>Flies along Direction until TimeToLive runs out or it hits something; a hit on it destroys it.</summary>
	public class SimpleProjectile : Projectile, CanTakeDamage
	{
		public int Damage = 10;
		public float TimeToLive = 2f;

		protected virtual void Update() {
			if ((TimeToLive -= Time.deltaTime) <= 0) {
				DestroyProjectile();
				return;
			}
			transform.position += (Vector3)(Direction * ((Speed + Mathf.Abs(InitialVelocity.x)) * Time.deltaTime));
		}

		public virtual void DestroyProjectile() {
			Destroy(gameObject);
		}

		public virtual void TakeDamage(int damage, GameObject instigator) {
			DestroyProjectile();
		}

		protected override void OnCollideTakeDamage(Collider2D collider, CanTakeDamage takeDamage) {
			takeDamage.TakeDamage(Damage, gameObject);
			DestroyProjectile();
		}

		protected override void OnCollideOther(Collider2D collider) {
			DestroyProjectile();
		}
	}
}
