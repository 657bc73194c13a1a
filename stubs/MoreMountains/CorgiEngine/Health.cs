// Stand-in for the 2D platformer kit: health of enemies and bosses.
using System;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class Health : MonoBehaviour, CanTakeDamage
	{
		public int InitialHealth = 10;
		public int CurrentHealth;

		/// <summary>Raised once when health reaches 0; the object is then destroyed.</summary>
		public event Action evtDead;

		protected virtual void Start() {
			ResetHealth();
		}

		public void ResetHealth() {
			CurrentHealth = InitialHealth;
		}

		public virtual void TakeDamage(int damage, GameObject instigator) {
			if (CurrentHealth <= 0)
				return;
			CurrentHealth = Math.Max(CurrentHealth - damage, 0);
			var number = GetComponent<DamageTakenNumber>();
			if (number != null)
				number.DamageTaken(damage);
			if (CurrentHealth > 0)
				return;
			if (evtDead != null)
				evtDead();
			Destroy(gameObject);
		}
	}
}
