/*
 * Exit confirmation panel that shows itself when the GUI manager raises its show-exit event, and
 * can send the player to the level selector. It subscribes in OnEnable and unsubscribes in
 * OnDisable. It checks whether each singleton still exists before unsubscribing.
 */
using MoreMountains.Tools;
using UnityEngine;

public class PanelExit : Panel
{
    public override void OnEnable()
    {
        base.OnEnable();
        Singleton<AllSceneManager>.Instance.evtBackScene += BackScene;
        Singleton<GUIManager>.Instance.evtShowExitPanel += Exit;

	}

    void Exit()
    {
        ShowPanel();
    }

    public void OnDisable()
    {
        if (!Singleton<AllSceneManager>.IsNull)
        {
            Singleton<AllSceneManager>.Instance.evtBackScene -= BackScene;
        }
        if (!Singleton<GUIManager>.IsNull)
        {
            Singleton<GUIManager>.Instance.evtShowExitPanel -= Exit;
        }
    }

	void BackScene(string obj)
	{
	}

	public void ShowPanel()
	{
		Singleton<GUIManager>.Instance.ShowPanel(this);
	}

	public void HidePanel()
	{
		Singleton<GUIManager>.Instance.HidePanel(this);
	}

    public void GoHome()
	{
		Singleton<AllSceneManager>.Instance.GoToLevelSelector();
	}
}
