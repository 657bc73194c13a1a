using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The caged dog of a boss arena; the player touching the cage saves it once.
/// </summary>
public class DogCage : MonoBehaviour
{
	public DogType dogType;
	public event Action evtDogSaved;

	private bool _saved;

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (_saved || collider.GetComponent<CharacterBehavior>() == null)
			return;
		_saved = true;
		PersistentSingleton<DataManager>.Instance.AddDog(dogType);
		if (evtDogSaved != null)
			evtDogSaved();
	}
}
