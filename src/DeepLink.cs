/*
 * Saves the URL the game was launched from in progress and grants the golden shotgun when that URL
 * contains "goldenShotgun", both at launch and on Start from the saved link.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class DeepLink : MonoBehaviour {

	public void LaunchFromUrl(string url)
    {
        // A null URL changes nothing, so an earlier saved link is kept.
        if (url != null)
        {
           PersistentSingleton<DataManager>.Instance.DataProgress.launchedFromUrl = url;
		   if (url.Contains("goldenShotgun")) {
			   PersistentSingleton<DataManager>.Instance.AwardGoldenShotgun();
		   }
        }
    }
	private void Start() {
		// A stored launch link that names the golden shotgun grants it on start.
		if (PersistentSingleton<DataManager>.Instance.DataProgress.launchedFromUrl != null && PersistentSingleton<DataManager>.Instance.DataProgress.launchedFromUrl.Contains("goldenShotgun")) {
			PersistentSingleton<DataManager>.Instance.AwardGoldenShotgun();
		}
	}
}
