/*
 * Shows the panel while a shop purchase runs, toggled by the shop manager's purchase-started and
 * purchase-ended events while this component is enabled.
 */
using UnityEngine;

public class PanelLoading : MonoBehaviour
{
    public GameObject panel;

    void OnEnable()
    {
        ShopManager.Instance.evtPurchaseEnded += Hide;
        ShopManager.Instance.evtPurchaseStarted += Show;
    }

    void OnDisable()
    {
        // Unsubscribing is skipped when the shop manager reports null, so Instance is not touched
        // then.
        if (!ShopManager.IsNull)
        {
            ShopManager.Instance.evtPurchaseEnded -= Hide;
            ShopManager.Instance.evtPurchaseStarted -= Show;
        }
    }

    void Show()
    {
        panel.SetActive(true);
    }

    void Hide()
    {
        panel.SetActive(false);
    }
}
