/*
 * Shows how many enemies remain in EnemiesRegister.enemies and swaps the number for the bonus
 * object once none are left. It is hidden on special levels and on level ids 0 and 1.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class EnemiesCounter : MonoBehaviour
{
    public Text text;

    public GameObject bonus;

    public void Start()
    {
        // Reduces to: a special level, or level id 0 or 1.
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel ||
            (!PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel &&
             (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 0 ||
              PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 1)))
            gameObject.SetActive(false);
    }

    void Update()
    {
        var count = EnemiesRegister.enemies.Count;
        text.text = count.ToString();
        // At zero the count text hides and bonus shows. Any other count reverses this, so the swap
        // undoes itself if enemies are registered again.
        if (count == 0)
        {
            text.gameObject.SetActive(false);
            bonus.SetActive(true);
        }
        else
        {
            text.gameObject.SetActive(true);
            bonus.SetActive(false);
        }
    }
}
