/*
 * Shows the live count of Coin.allCoins every frame. It hides itself on special levels and on
 * level ids 0 and 1.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BonesCounterGUI : MonoBehaviour
{
    public Text text;

    public void Start()
    {
        // The condition reduces to: a special level, or level id 0 or 1.
        if(PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel || (!PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel && (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 0 || PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 1)))
            gameObject.SetActive(false);
    }

    void Update()
    {
        text.text = Coin.allCoins.Count.ToString();
    }
}
