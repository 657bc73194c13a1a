// Stand-in for the 2D platformer kit: enemy movement, shooting and contact damage.
using System;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class CorgiController : MonoBehaviour
	{
	}

	/// <summary>Walks the way it faces (the sign of its x scale).</summary>
	public class AISimpleWalk : MonoBehaviour
	{
		public float Speed = 2f;

		void Update() {
			transform.position += new Vector3(Mathf.Sign(transform.localScale.x) * Speed * Time.deltaTime, 0f, 0f);
		}
	}

	/// <summary>Fires its projectile every fireRate seconds at the nearest collider on enemyLayer within range in front of it.</summary>
	public class AIShootOnSight : MonoBehaviour
	{
		public string enemyLayer = "Player";
		public Projectile projectile;
		public float fireRate = 1f;
		public float range = 10f;

		public event Action<Projectile> evtProjectileSpawned;

		private float _cooldown;

		void Update() {
			if ((_cooldown -= Time.deltaTime) > 0f)
				return;
			Collider2D target = FindTarget();
			if (target == null)
				return;
			_cooldown = fireRate;
			Projectile shot = Instantiate(projectile, transform.position, Quaternion.identity);
			shot.Initialize(gameObject, ((Vector2)(target.transform.position - transform.position)).normalized, Vector2.zero);
			shot.CollisionMask = LayerMask.GetMask(enemyLayer);
			if (evtProjectileSpawned != null)
				evtProjectileSpawned(shot);
		}

		Collider2D FindTarget() {
			int layer = LayerMask.NameToLayer(enemyLayer);
			float facing = Mathf.Sign(transform.localScale.x);
			Collider2D best = null;
			float bestDistance = range;
			foreach (Collider2D candidate in FindObjectsOfType<Collider2D>()) {
				Vector3 offset = candidate.transform.position - transform.position;
				if (candidate.gameObject.layer != layer || candidate.gameObject == gameObject || offset.x * facing <= 0f || offset.magnitude > bestDistance)
					continue;
				best = candidate;
				bestDistance = offset.magnitude;
			}
			return best;
		}
	}

	/// <summary>Settings for being stomped by the player.</summary>
	public class Stompable : MonoBehaviour
	{
		public int DamagePerStomp;
		public Vector2 KnockbackForce;
		public int NumberOfRays;
		public LayerMask PlayerMask;
	}

	/// <summary>Hurts the player on contact unless disable is set.</summary>
	public class GiveDamageToPlayer : MonoBehaviour
	{
		public int DamageToGive = 10;
		public bool disable;

		void OnTriggerEnter2D(Collider2D collider) {
			if (disable)
				return;
			CharacterBehavior player = collider.GetComponent<CharacterBehavior>();
			if (player != null)
				player.TakeDamage(DamageToGive, gameObject);
		}
	}
}
