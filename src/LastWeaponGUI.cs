/*
 * When enabled, shows the icon and name of the LevelGenerator's bossDefeatWeapon, or hides itself
 * when that nullable value is empty.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class LastWeaponGUI : MonoBehaviour
{
    public Image weapon;
    public Text text;

    void OnEnable ()
    {
	    if (Singleton<LevelGenerator>.Instance.bossDefeatWeapon == null)
	    {
	        gameObject.SetActive(false);
	        return;
	    }
	    
	      // Looks up the same sprite entry twice, once for the sprite and once for its name. A
	      // matching entry must exist for both lines.
	      weapon.sprite = PersistentSingleton<SpriteManager>.Instance.weaponsSprites.Find(y => y.type == Singleton<LevelGenerator>.Instance.bossDefeatWeapon.Value).sprite;
	      text.text = PersistentSingleton<SpriteManager>.Instance.weaponsSprites.Find(y => y.type == Singleton<LevelGenerator>.Instance.bossDefeatWeapon.Value).name;
    }
    
    void Update () {
	
    }
}
