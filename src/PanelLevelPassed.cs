/*
 * Level-complete panel shown on the gameplay manager's level-passed event, after adding one to an
 * activation counter. Continue starts the next gameplay only while currentLevelId is below the
 * level count minus three. For example, with 20 levels, ids 0–16 continue and 17 or higher return
 * to the level selector.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PanelLevelPassed : Panel
{
	public CanvasGroup canvasSpecial;
    public ActivationsUntilFireEvent numberOfLevelPasses;

    // Use this for initialization
    public void Start()
    {
		//pass special level
		if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel)
		{
			canvas = canvasSpecial;
		}

        GamePlayLevelManager.Instance.evtLevelPassed += ShowPanel;
    }

    void ShowPanel()
    {
        numberOfLevelPasses.OneMore();

        Singleton<GUIManager>.Instance.ShowPanel(this);

    }

    public void Back()
    {
		Singleton<AllSceneManager>.Instance.GoToLevelSelector();
    }

    public void Continue()
    {
		if (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId < PersistentSingleton<DataManager>.Instance.DataPersistent.levels.Count - 3)
		{
			Singleton<AllSceneManager>.Instance.GoToGamePlay();
		}
		else
		{
			Singleton<AllSceneManager>.Instance.GoToLevelSelector();
		}
    }
}
