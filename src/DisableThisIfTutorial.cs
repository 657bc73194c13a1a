/*
 * On start, deactivates this object once the level idOfLevel appears in the unlocked list.
 */
using MoreMountains.Tools;
using UnityEngine;

public class DisableThisIfTutorial : MonoBehaviour {

	public int idOfLevel = 1;

	// Use this for initialization
	void Start () {
		if (PersistentSingleton<DataManager>.Instance.DataProgress.idsLevelsUnlocked.Contains(idOfLevel)){
			gameObject.SetActive(false);
		}
	}
}
