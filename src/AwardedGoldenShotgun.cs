/*
 * Shows this panel through the GUI manager whenever the data manager raises its
 * golden-shotgun-awarded event. It subscribes in OnEnable and unsubscribes in OnDisable; HidePanel
 * closes it again.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AwardedGoldenShotgun : Panel
{
    public override void OnEnable()
    {
        base.OnEnable();
        PersistentSingleton<DataManager>.Instance.evtGoldenShotgunAwarded += ShowPanel;
    }

    public void OnDisable()
    {
        // Checked first so that unsubscribing does not go through Instance once the singleton
        // reports null.
        if (!PersistentSingleton<DataManager>.IsNull)
        {
            PersistentSingleton<DataManager>.Instance.evtGoldenShotgunAwarded -= ShowPanel;
        }
    }

    public void ShowPanel()
    {
        Singleton<GUIManager>.Instance.ShowPanel(this);
    }

    public void HidePanel()
    {
        Singleton<GUIManager>.Instance.HidePanel(this);
    }
}
