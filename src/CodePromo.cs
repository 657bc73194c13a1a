/*
 * Handles promo-code entry. UI callbacks store the typed text, and submitting checks it. A code
 * equal to GIFT, compared after ToUpper so case does not matter, grants 50 hunting-rifle ammo
 * once, records the gift in progress, exports it and shows the accepted panel. Any other code
 * shows the rejected panel.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class CodePromo : MonoBehaviour {

    public string code;
    public InfoPanelGUI rejected;
    public InfoPanelGUI accepted;
    public InfoPanelGUI alreadyGot;

    public void UpdateCode(string s)
    {
        code = s;
    }

    public void SubmitCode(string s)
    {
        code = s;
        ApplyPromoCode();
    }

    public void ApplyPromoCode ()
    {

        // This check runs first, so a player who has already redeemed sees alreadyGot even if the
        // code typed is wrong.
        if (PersistentSingleton<DataManager>.Instance.DataProgress.hasReceivedGift)
        {            
            alreadyGot.ShowPanel();
            return;
        }

        // A null or empty code falls through to the rejected panel.
        if (code != null && code != string.Empty && code.ToUpper() == "GIFT")
        {
            PersistentSingleton<DataManager>.Instance.DataProgress.hasReceivedGift = true;
            PersistentSingleton<DataManager>.Instance.CollectAmmo(50, Weapon.Type.HuntingRifle);
            PersistentSingleton<DataManager>.Instance.ExportProgress();
            accepted.ShowPanel();
        }
        else
        {
            rejected.ShowPanel();
        }
    }

    
}
