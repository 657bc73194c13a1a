/*
 * Pause menu whose buttons show or hide it through the GUI manager, go to the level selector or
 * restart gameplay. It subscribes to the scene manager's back event while enabled. On disable it
 * unsubscribes only if that singleton still exists.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class PanelPause : Panel
{
    public override void OnEnable()
    {
        base.OnEnable();
        Singleton<AllSceneManager>.Instance.evtBackScene += BackScene;
    }

    public void OnDisable()
    {
        if (!Singleton<AllSceneManager>.IsNull)
        {
            Singleton<AllSceneManager>.Instance.evtBackScene -= BackScene;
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

    public void Restart()
    {
        Singleton<AllSceneManager>.Instance.GoToGamePlay();
    }
}
