/*
 * A projectile that damages anything it touches that can take damage, and only logs when it hits
 * anything else or is damaged itself.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AreaOfEffect : SimpleProjectile {	
	protected override void OnCollideTakeDamage(Collider2D collider,CanTakeDamage takeDamage)
	{

		takeDamage.TakeDamage(Damage, this.gameObject);


	}

	override protected void OnCollideOther(Collider2D collider)
	{
		Debug.Log("I'm imune2");
	}

	override public void TakeDamage(int damage, GameObject instigator)
    {
		Debug.Log("I'm imune3");
	}

	/// <summary>
	/// Logs the removal, then destroys the projectile in the usual way.
	/// </summary>
	public override void DestroyProjectile()
	{
		Debug.Log("I am destroid");
		base.DestroyProjectile();
	}
}
