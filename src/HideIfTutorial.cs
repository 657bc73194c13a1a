/*
 * Deactivates its object on enable during special levels and on level ids 0, 1 and 2.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class HideIfTutorial : MonoBehaviour
{
    private void OnEnable()
    {
        // Reduces to a special level or level id 0, 1 or 2; unlike the counters, this also covers
        // id 2.
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel ||
            (!PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel &&
             (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 0 ||
              PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 1 ||
              PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 2)))
            gameObject.SetActive(false);
    }
}
