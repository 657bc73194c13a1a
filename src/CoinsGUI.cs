/*
 * Shows the player's total coins from DataProgress.GetAllCoins, set in Start and refreshed every
 * frame.
 */
using MoreMountains.Tools;

using UnityEngine;
using UnityEngine.UI;

public class CoinsGUI : MonoBehaviour
{
    public Text text;

    private void Start()
    {
        text.text = PersistentSingleton<DataManager>.Instance.DataProgress.GetAllCoins.ToString();
    }

    private void Update()
    {
        // Update skips the refresh when the text reference is missing.
        if (text != null)
        {
            text.text = PersistentSingleton<DataManager>.Instance.DataProgress.GetAllCoins.ToString();
        }
    }
}
