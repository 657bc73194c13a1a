/*
 * Lazily resolved singleton over the kit's InputManager. Instance takes an existing component from
 * the scene, or adds one on a new object, and caches it. ChangeWeaponButton passes the player's
 * CharacterShoot to evtChangeWeapon subscribers.
 */
using System;
using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// The kit's input manager plus the HUD weapon button.
/// </summary>
public class GamePlayInputManager : InputManager
{
	private static GamePlayInputManager _instance;

	/// <summary>
	/// Hides the base IsNull. It is true before Instance has first run, and also once the cached
	/// object is destroyed, because Unity's == reports that object as null.
	/// </summary>
	public new static bool IsNull { get { return _instance == null; } }

	public static GamePlayInputManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GamePlayInputManager>();
				if (_instance == null)
					_instance = new GameObject("GamePlayInputManager").AddComponent<GamePlayInputManager>();
			}
			return _instance;
		}
	}

	public event Action<CharacterShoot> evtChangeWeapon;

	public void ChangeWeaponButton()
	{
		if (evtChangeWeapon != null)
			evtChangeWeapon(GameManager.Instance.Player.GetComponent<CharacterShoot>());
	}
}
