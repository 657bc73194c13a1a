/*
 * Shows a weapon icon and a number, both read once in Start and never refreshed. Amount and
 * WeaponType must therefore be set before Start runs.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AmmoLostGUI : MonoBehaviour
{
    private int amount;

    private Weapon.Type weaponType;

    public int Amount
    {
        get { return amount; }
        set { amount = value; }
    }


    public Weapon.Type WeaponType
    {
        get { return weaponType; }
        set { weaponType = value; }
    }


    public Text text;

    public Image image;


    private void Start()
    {
        var weaponSprites =
            PersistentSingleton<SpriteManager>.Instance.weaponsSprites.Find(y => y.type == WeaponType);
        // Without a matching sprite entry, the image keeps whatever sprite it already had.
        if (weaponSprites != null)
        {
            image.sprite = weaponSprites.sprite; 
        }

        text.text = Amount.ToString();
    }
}
