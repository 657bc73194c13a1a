/*
 * Registers itself as a gameplay panel with the GUI manager when enabled.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class PanelBackground : Panel
{
    public override void OnEnable()
    {
        Singleton<GUIManager>.Instance.RegisterGamePlayPanel(this);
    }
}
