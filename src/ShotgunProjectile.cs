/*
 * Shell that, once started, releases noOfOtherProjectiles pellets from its current position, 0.02
 * s apart. Each pellet gets the shell's owner, initial velocity and TimeToLive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class ShotgunProjectile : SimpleProjectile{
    public Projectile otherProjectile;
    public int noOfOtherProjectiles = 3;
    public float spreadDegreesRange = 45;

    void Start(){
        StartCoroutine(DoSpread());
    }

    IEnumerator DoSpread(){
        for(int i = 0; i < noOfOtherProjectiles; i++){
            // Rotates Direction about z by a random angle; a spread of 45 gives a 90-degree cone.
            Vector2 direction = Quaternion.AngleAxis(UnityEngine.Random.Range( -spreadDegreesRange, spreadDegreesRange), Vector3.forward) * Direction; 
            Projectile proiectile = Instantiate(
                otherProjectile, 
                this.transform.position, 
                this.transform.localRotation);

            proiectile.Initialize(Owner, direction, InitialVelocity);
            ((SimpleProjectile)proiectile).TimeToLive = TimeToLive;

            yield return new WaitForSeconds(0.02f);
        }
    }
}
