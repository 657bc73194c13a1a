using UnityEngine;
using UnityEngine.EventSystems;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class DeepLink : MonoBehaviour {

	/// <summary>
	/// Stores the launch link in progress data and grants the golden shotgun when the link names
	/// it.
	/// </summary>
	public void LaunchFromUrl(string url)
    {
        if (url != null)
        {
           PersistentSingleton<DataManager>.Instance.DataProgress.launchedFromUrl = url;
		   if (url.Contains("goldenShotgun")) {
			   PersistentSingleton<DataManager>.Instance.AwardGoldenShotgun();
		   }
        }
    }
	private void Start() {
		// Any stored launch link, whatever its content, grants the shotgun again on every start.
		if (PersistentSingleton<DataManager>.Instance.DataProgress.launchedFromUrl != string.Empty) {
			PersistentSingleton<DataManager>.Instance.AwardGoldenShotgun();
		}
	}
}
