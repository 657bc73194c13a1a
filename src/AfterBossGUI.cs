/*
 * Records a chosen weapon as the level generator's boss-defeat weapon and as the current weapon in
 * saved progress, then exports progress so the choice is saved.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class AfterBossGUI : MonoBehaviour
{
	private void WeaponPickedUp(Weapon.Type WeaponToGive)
    {
        Debug.Log("WeaponUpdate");
        Singleton<LevelGenerator>.Instance.bossDefeatWeapon = WeaponToGive;
        PersistentSingleton<DataManager>.Instance.DataProgress.currentWeapon = WeaponToGive;
        PersistentSingleton<DataManager>.Instance.ExportProgress();
    }
}
