/*
 * Panel that opens and closes itself through the GUI manager; CodePromo uses it for result
 * messages.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class InfoPanelGUI : Panel {

    public void ShowPanel()
    {
        Singleton<GUIManager>.Instance.ShowPanel(this);
    }

    public void HidePanel()
    {
        Singleton<GUIManager>.Instance.HidePanel(this);
    }
}
