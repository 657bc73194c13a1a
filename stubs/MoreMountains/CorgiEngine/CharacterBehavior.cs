// Stand-in for the 2D platformer kit: the player character's health and lives.
using System;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class CharacterBehavior : MonoBehaviour, CanTakeDamage
	{
		[Serializable]
		public class CharacterBehaviorParameters
		{
			public int MaxHealth = 100;
			public int MaxLives = 3;
		}

		public CharacterBehaviorParameters BehaviorParameters = new CharacterBehaviorParameters();
		public int Health;
		public int Lives;

		/// <summary>Raised with the damage amount after Health (and Lives, on a death) changed; 0 after a respawn.</summary>
		public event Action<float> evtDamageTaken;

		protected virtual void Start() {
			Health = BehaviorParameters.MaxHealth;
			Lives = BehaviorParameters.MaxLives;
		}

		/// <summary>At 0 health a life is lost (lives capped to MaxLives first), the character is switched off and the level manager told.</summary>
		public virtual void TakeDamage(int damage, GameObject instigator) {
			if (Health <= 0)
				return;
			Health -= damage;
			bool died = Health <= 0;
			if (died) {
				Lives = Math.Min(Lives, BehaviorParameters.MaxLives) - 1;
				gameObject.SetActive(false);
			}
			if (evtDamageTaken != null)
				evtDamageTaken(damage);
			if (died)
				GamePlayLevelManager.Instance.KillPlayer();
		}

		public virtual void RespawnAt(Transform spawnPoint) {
			Health = BehaviorParameters.MaxHealth;
			transform.position = spawnPoint.position;
			gameObject.SetActive(true);
			if (evtDamageTaken != null)
				evtDamageTaken(0);
		}
	}
}
