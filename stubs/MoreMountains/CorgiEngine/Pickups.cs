// Stand-in for the 2D platformer kit: things the player picks up or touches (coins, ammo, checkpoints).
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class Coin : MonoBehaviour
	{
		/// <summary>Every coin not yet destroyed.</summary>
		public static List<Coin> allCoins = new List<Coin>();
		public int PointsToAdd = 1;

		void Awake() {
			allCoins.Add(this);
		}

		void OnDestroy() {
			allCoins.Remove(this);
		}

		/// <summary>
		/// Only a collider carrying CharacterBehavior collects the coin, and the coin then only
		/// credits PointsToAdd and destroys itself, while the kit's coin also spawns a pick-up
		/// effect and plays a sound.
		/// </summary>
		void OnTriggerEnter2D(Collider2D collider) {
			if (collider.GetComponent<CharacterBehavior>() == null)
				return;
			PersistentSingleton<DataManager>.Instance.CollectCoins(PointsToAdd);
			Destroy(gameObject);
		}
	}

	public class WeaponUpgrade : MonoBehaviour
	{
		public int ammo;
		public Weapon.Type WeaponToGive;
		public SpriteRenderer image;

		/// <summary>Shows the sprite of WeaponToGive.</summary>
		public void Start() {
			if (image == null)
				return;
			WeaponSprites sprites = SpriteManager.Instance.weaponsSprites.Find(y => y.type == WeaponToGive);
			if (sprites != null)
				image.sprite = sprites.sprite;
		}

		void OnTriggerEnter2D(Collider2D collider) {
			if (collider.GetComponent<CharacterBehavior>() == null)
				return;
			PersistentSingleton<DataManager>.Instance.CollectAmmo(ammo, WeaponToGive);
			Destroy(gameObject);
		}
	}

	public class CheckPoint : MonoBehaviour
	{
		void OnTriggerEnter2D(Collider2D collider) {
			if (collider.GetComponent<CharacterBehavior>() != null)
				GamePlayLevelManager.Instance.SetCurrentCheckpoint(this);
		}
	}
}
