/*
 * Hides its own game object at start until progress marks story mode as seen.
 */
using UnityEngine;
using MoreMountains.Tools;

public class HideStoryButton : MonoBehaviour {

	void Start () {
		if(!PersistentSingleton<DataManager>.Instance.DataProgress.storyModeSeen)
        {            
            this.gameObject.SetActive(false);
        }
    }
	
	
	void Update () {
	
	}
}
