/*
 * On start, picks one random entry from the current level's boss rewards, copies its ammo amount
 * and weapon type into the linked upgrade, and then calls the upgrade's Start directly. A missing
 * upgrade or an empty list only logs an error.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class BossRewardAmmo : MonoBehaviour {

	public WeaponUpgrade bossRewardItem;

	// Use this for initialization
	void Start () {
		if (bossRewardItem != null)
		{
			var currentLevel = Singleton<LevelGenerator>.Instance.CurrentLevel;
			if (currentLevel.bossRewards.Count > 0)
			{
				// With int arguments, Random.Range leaves out the maximum, so any index from 0 to
				// Count-1 can be chosen.
				var rewards = currentLevel.bossRewards[Random.Range(0, currentLevel.bossRewards.Count)];
				bossRewardItem.ammo = rewards.ammoAmount;
				bossRewardItem.WeaponToGive = rewards.rewardGunType;
				bossRewardItem.Start();
			}
			else
			{
				Debug.LogError("BossRewardAmmo:" + name + ":bossRewards list is empty!");
			}
		}
		else
		{
			Debug.LogError("BossRewardAmmo:" + name + ":bossRewardItem is null!");
		}
	}
}
