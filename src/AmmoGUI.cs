/*
 * Shows the ammo count and weapon icon for the weapon the player currently holds. Updates arrive
 * through DataManager events, and the current weapon is also polled every frame. UpdateWeapon sets
 * the icon, records _weaponType and redraws the count. UpdateText ignores ammo events for any
 * other weapon type.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AmmoGUI : MonoBehaviour {
    public Text text;
    public Image image;
    public Color lowAmmoColor;
    public Color normalColor;
    /// <summary>
    /// Type last shown; UpdateText drops any event whose type differs from it.
    /// </summary>
    private Weapon.Type _weaponType;
    
    public void OnEnable()
    {
        PersistentSingleton<DataManager>.Instance.evtAmmoChanged += UpdateText;
        PersistentSingleton<DataManager>.Instance.evtWeaponChanged += UpdateWeapon;
    }

    public void OnDisable()
    {
        // Only unsubscribes while the DataManager singleton still exists.
        if (!PersistentSingleton<DataManager>.IsNull)
        {
            PersistentSingleton<DataManager>.Instance.evtAmmoChanged -= UpdateText;
            PersistentSingleton<DataManager>.Instance.evtWeaponChanged -= UpdateWeapon;    
        }   
    }

    // Use this for initialization
    public void Start()
    {
        UpdateWeapon(PersistentSingleton<DataManager>.Instance.DataProgress.currentWeapon);
    }

    public void Update()
    {
        // Polling catches weapon changes that did not arrive through evtWeaponChanged.
        if (_weaponType != PersistentSingleton<DataManager>.Instance.DataProgress.currentWeapon)
        {
            UpdateWeapon(PersistentSingleton<DataManager>.Instance.DataProgress.currentWeapon);
        }
    }

    private void UpdateWeapon(Weapon.Type weaponType)
    {
        var weaponSprites = PersistentSingleton<SpriteManager>.Instance.weaponsSprites.Find(y => y.type == weaponType);
        // With no matching sprite entry, the previous icon stays.
        if (weaponSprites != null)
        {
            image.sprite = weaponSprites.sprite; 
        }

        _weaponType = weaponType;

        UpdateText(PersistentSingleton<DataManager>.Instance.CurrentWeaponAmmoQuantity, weaponType);
    }

    private void UpdateText(int obj, Weapon.Type weaponType)
    {
        if (weaponType != _weaponType) return;

        
        // Negative counts show as infinity; counts above 999 show in thousands with at most one
        // decimal, e.g. 1500 becomes "1.5K" and 2000 becomes "2K".
        if(obj >= 0) text.text = obj > 999 ? string.Format("{0:0.#}K", obj / 1000f) : obj.ToString();
        else
        {
            text.text = "∞";
        }
        // Counts from 0 to 10 use lowAmmoColor; infinite (negative) and larger counts use
        // normalColor.
        if (obj <= 10 && obj >= 0)
        {
            text.color = lowAmmoColor;
        }
        else
        {
            text.color = normalColor;
        }
    }
}
