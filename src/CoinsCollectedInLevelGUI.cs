/*
 * Each time the object is enabled, animates the text counting from 0 up to the coins collected in
 * the current level.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CoinsCollectedInLevelGUI : MonoBehaviour
{
    public Text text;

    private int _coinsCollected;

    public float countSpeed = 0.1f;

    public float maxTime = 3f;
    
    /// <summary>
    /// Starting here rather than in Start replays the count every time the object is shown again.
    /// </summary>
    private void OnEnable()
    {
        _coinsCollected = PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.coins;
        StartCoroutine(Count());
    }

    IEnumerator Count()
    {
        float waitTime = countSpeed;
        // E.g. 50 coins at 0.1 s would take 5 s, which is more than maxTime 3. Each step then
        // waits 3 / 50 = 0.06 s. Zero coins shows only "0".
        if (waitTime * _coinsCollected > maxTime)
        {
            waitTime = maxTime / _coinsCollected;
        }
        for (int i = 0; i <= _coinsCollected; i++)
        {
            text.text = i.ToString();
            yield return new WaitForSeconds(waitTime);
        }
    }
    
    void Update()
    {
        
    }
}
