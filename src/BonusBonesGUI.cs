/*
 * When the level-passed event fires, shows the level's bonus bones if there are any. It also
 * animates the coin text counting up from 0 to the level's coin total.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BonusBonesGUI : MonoBehaviour
{
    public Text bonus;

    public GameObject container;
    
    public Text coins;
    private int _coinsCollected;
    
    public float countSpeed = 0.1f;

    public float maxTime = 3f;

    private void Start()
    {
        GamePlayLevelManager.Instance.evtLevelPassed += UpdateThis;
    }

    /// <summary>
    /// Called by evtLevelPassed; the container is hidden when bonusBones is zero or negative.
    /// </summary>
    private void UpdateThis()
    {
        if (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.bonusBones > 0)
        {
            bonus.text = PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.bonusBones.ToString();
            container.SetActive(true);
        }
        else
        {
            container.SetActive(false);
        }
        _coinsCollected = PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.coins;
        StartCoroutine(Count());
    }

    IEnumerator Count()
    {
        float waitTime = countSpeed;
        // Caps the whole count near maxTime: 100 coins at 0.1 s would take 10 s, so each step
        // waits 3 / 100 = 0.03 s instead. With zero coins the test is false and only "0" is shown.
        if (waitTime * _coinsCollected > maxTime)
        {
            waitTime = maxTime / _coinsCollected;
        }
        // The inclusive bound shows every value from 0 through the total, so the loop takes total
        // + 1 steps.
        for (int i = 0; i <= _coinsCollected; i++)
        {
            coins.text = i.ToString();
            yield return new WaitForSeconds(waitTime);
        }
    }
}
