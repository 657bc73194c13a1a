using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The level's referee: builds the level, respawns the player, and ends the level passed or lost.
/// </summary>
public class GamePlayLevelManager : Singleton<GamePlayLevelManager>
{
	public float levelOffsets = 0.5f;

	public Bounds LevelBounds { get; set; }

	public event Action evtLevelPassed;
	public event Action evtGameOver;
	public event Action evtRespawn;

	private CheckPoint _checkPoint;
	private Transform _levelStart;

	void Start()
	{
		// Without a checkpoint touched, the player respawns where it started.
		_levelStart = new GameObject("LevelStart").transform;
		if (GameManager.Instance.Player != null)
			_levelStart.position = GameManager.Instance.Player.transform.position;

		PersistentSingleton<DataManager>.Instance.ResetLostItems();
		Singleton<LevelGenerator>.Instance.GenerateLevel();
		PlayNormalMusic();
	}

	// Leaving the level clears its collected items, as its start does: afterwards only banked bones count.
	void OnDestroy()
	{
		PersistentSingleton<DataManager>.Instance.ResetLostItems();
	}

	public void PlayNormalMusic()
	{
		AudioClip clip = PersistentSingleton<DataManager>.Instance.GetBackgroundMusicLevel();
		if (clip != null)
			PersistentSingleton<SoundManager>.Instance.PlayBackgroundMusic(PersistentSingleton<SoundManager>.Instance.PlaySound(clip, Vector3.zero));
	}

	public void SetCurrentCheckpoint(CheckPoint checkPoint)
	{
		_checkPoint = checkPoint;
	}

	/// <summary>
	/// Called by the player character once it has lost a life.
	/// </summary>
	public void KillPlayer()
	{
		if (GameManager.Instance.Player.Lives > 0)
		{
			Respawn();
			return;
		}

		PersistentSingleton<DataManager>.Instance.PuppyDied();
		if (evtGameOver != null)
			evtGameOver();
		PersistentSingleton<DataManager>.Instance.RemoveLostItems();
	}

	/// <summary>
	/// Continue after a game over (video watched or continue button): lives back, respawned, and the
	/// game-over panel closed, which resumes play.
	/// </summary>
	public void GiveReward()
	{
		GameManager.Instance.Player.Lives = GameManager.Instance.Player.BehaviorParameters.MaxLives;
		Respawn();
		PanelGameOver panel = FindObjectOfType<PanelGameOver>();
		if (panel != null)
			Singleton<GUIManager>.Instance.HidePanel(panel);
	}

	public void LevelPassed()
	{
		PersistentSingleton<DataManager>.Instance.CurrentLevelPassed();
		if (evtLevelPassed != null)
			evtLevelPassed();
	}

	void Respawn()
	{
		GameManager.Instance.Player.RespawnAt(_checkPoint != null ? _checkPoint.transform : _levelStart);
		if (evtRespawn != null)
			evtRespawn();
	}
}
