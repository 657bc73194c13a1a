/*
 * Runs a boss arena. On start it spawns the boss inactive, sets the boss's health from the level
 * generator, can spawn a dog cage, and subscribes to boss death, boss projectiles and player
 * respawn. When a character enters the trigger, the closer slides from pointA to pointB, the boss
 * wakes and boss music starts. When the boss dies, its projectiles are cleared. If there is a
 * cage, the exit gate is removed and saving the dog passes the level; otherwise the level passes
 * at once. Respawn resets the boss, the closer and the music so the arena can close again.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class BattleArenaCloser : MonoBehaviour {

	[Header("Options")]
	public float time = 1f;
	[Header("Effects")]
	public GameObject puffEffect;
	[Header("Postions")]
	public Transform closerObject;
	public Transform pointA;
	public Transform pointB;
	public Transform dogCagePosition;
	public Transform bossPosition;
	public Transform exitGate;
	[Header("Prefabs")]
	public GameObject bossPrefab;
	public DogCage dogCagePrefab;
	[Header("Sounds")]
	public AudioClip doorFalling;
	public AudioClip battleMusic;

	private Health _health;
	private AIShootOnSight _aiShootOnSight;

	/// <summary>
	/// Projectiles fired by the boss, kept so they can be removed when it dies.
	/// </summary>
	private List<Projectile> _projectiles = new List<Projectile>();
	private bool _hasPassed;
	private bool _isClosed;
	private GameObject _boss;
	private DogCage _dogCage;

	/// <summary>
	/// Static arena bounds, running from pointB to the exit gate; the Start of any later arena
	/// overwrites them.
	/// </summary>
	public static float minX;
	public static float maxX;

	// Use this for initialization
	void Start () {
		minX = pointB.position.x;
		maxX = exitGate.position.x;
		closerObject.gameObject.SetActive(false);
		_boss = GameObject.Instantiate<GameObject>(bossPrefab, bossPosition.position, Quaternion.identity);
		_boss.transform.parent = bossPosition;
		_boss.gameObject.SetActive(false);
		var health = _boss.GetComponent<Health>();
		if (health != null)
			health.InitialHealth = (int)Singleton<LevelGenerator>.Instance.GetGatozHealth();
		if (dogCagePrefab != null)
		{
			_dogCage = GameObject.Instantiate<GameObject>(dogCagePrefab.gameObject, dogCagePosition.position, Quaternion.identity).GetComponent<DogCage>();
			// When a cage exists, saving the dog is what passes the level.
			_dogCage.evtDogSaved += LevelPassed;
			_dogCage.dogType = Singleton<LevelGenerator>.Instance.CurrentLevel.dogType;
			_dogCage.transform.parent = transform;
		}
		
		_health = _boss.GetComponent<Health>();
		if (_health != null)
		{
			_health.evtDead += BossDead;
		}
		_aiShootOnSight = _boss.GetComponent<AIShootOnSight>();
		if (_aiShootOnSight != null)
		{
			_aiShootOnSight.evtProjectileSpawned += ProjectileSpawned;
		}

		GamePlayLevelManager.Instance.evtRespawn += Respawn;
	}
 
 	/// <summary>
 	/// Puts the boss back in place with full health and deactivated, and returns the closer to
 	/// pointA, so the next trigger entry closes the arena again.
 	/// </summary>
 	private void Respawn()
	{
		if (_boss == null)
			return;

		var health = _boss.GetComponent<Health>();
		if (health != null)
		{
			health.ResetHealth();
		}

		_boss.transform.position = bossPosition.position;
		_boss.SetActive(false);
		closerObject.transform.position = pointA.position;
		GamePlayLevelManager.Instance.PlayNormalMusic();
		_isClosed = false;
	}

	private void LevelPassed()
	{
		StartCoroutine(LevelPassedCo());
	}

	private void ProjectileSpawned(Projectile obj)
	{
		if (obj != null)
		{
			_projectiles.Add(obj);
		}
	}

	private void BossDead()
	{
		// Lets only the first death event clear projectiles and start the exit sequence.
		if (!_hasPassed)
		{
			_projectiles.ForEach(y =>
			{
				if (y != null)
				{
					var simpleProjectile = y.GetComponent<SimpleProjectile>();
					// A SimpleProjectile goes through its own destroy method; any other
					// projectile's object is destroyed directly.
					if (simpleProjectile != null)
						simpleProjectile.DestroyProjectile();
					else
						Destroy(y.gameObject);
				}
			});

			if (_dogCage != null)
			{
				StartCoroutine(Death());
			}
			else
			{
				StartCoroutine(LevelPassedCo());
			}
			_hasPassed = true;
		}
	}

	IEnumerator Death()
	{
		yield return new WaitForSeconds(0.2f);
		// After 0.2 seconds, spawns a puff and removes the exit gate.
		if (exitGate != null)
		{
			GameObject.Instantiate<GameObject>(puffEffect, exitGate.position, Quaternion.identity);
			Destroy(exitGate.gameObject);
		}
	}

	IEnumerator LevelPassedCo()
	{
		yield return new WaitForSeconds(0.3f);
		GamePlayLevelManager.Instance.LevelPassed();
	}
	
	public virtual void OnTriggerEnter2D(Collider2D collider)
	{
		var character = collider.GetComponent<CharacterBehavior>();
		
		if (character == null)
			return;
		
		// Keeps repeated trigger entries from restarting the close.
		if (!_isClosed)
		{
			StartCoroutine(CloseArena());
		}
	}

	IEnumerator CloseArena()
	{
		// Set before the first yield, so entries in the same frame already see the arena as
		// closed.
		_isClosed = true;
		PersistentSingleton<SoundManager>.Instance.PlaySound(doorFalling, pointB.position);
		_boss.SetActive(true);
		closerObject.gameObject.SetActive(true);
		float timePassed = 0f;
		while (timePassed < time)
		{
			timePassed += Time.deltaTime;

			// Vector3.Lerp clamps t to 1. With time 1 at 60 fps, the closer reaches pointB after
			// about 60 frames.
			closerObject.transform.position = Vector3.Lerp(pointA.position, pointB.position, timePassed / time);
			yield return new WaitForEndOfFrame();
		}

		// Boss music starts only once the closer has landed; the sound played here is passed on as
		// the background music.
		PersistentSingleton<SoundManager>.Instance.PlayBackgroundMusic(PersistentSingleton<SoundManager>.Instance.PlaySound(PersistentSingleton<DataManager>.Instance.GetBackgroundMusicBoss(),Vector2.zero));
	}
}
