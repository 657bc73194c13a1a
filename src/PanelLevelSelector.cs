/*
 * Panel that turns the NGUI UICamera on the go object on when activated and off when deactivated.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class PanelLevelSelector : Panel
{
    public GameObject go;

    public override void Activate()
    {
        base.Activate();
        go.GetComponent<UICamera>().enabled = true;
    }

    public override void DeActivate()
    {
        go.GetComponent<UICamera>().enabled = false;
    }
}
