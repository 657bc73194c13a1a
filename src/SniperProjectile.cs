/*
 * Homing bullet that picks the nearest unclaimed enemy when initialized, marks it with
 * MarkAsSniped, and steers straight at it every frame. If there is no target, or the target goes
 * inactive, it flies along its launch direction. Update replaces the base movement and handles the
 * bullet's lifetime itself.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class SniperProjectile : SimpleProjectile {
    CorgiController _target;
    Vector2 _initialVelocity;
    
    public override void Initialize(GameObject owner, Vector2 direction, Vector2 initialVelocity)
    {   
        // Keeps the launch direction as the fallback heading.
        _initialVelocity = direction;  
        base.Initialize(owner, direction, initialVelocity);

        FindTarget();
    }

    protected override void Update()
    {   
        if (_target != null && _target.gameObject.activeInHierarchy) {
            Vector2 direction = ((_target.transform.position - this.transform.position).normalized);
            // Scales a unit vector by 1/1.1, so Direction is about 0.91 long while tracking; a
            // zero vector stays zero.
            float magn = (1f / (direction.magnitude + 0.1f));
            Direction = direction * magn;
        } else {
            Direction = _initialVelocity;
        }
        

        if ((TimeToLive -= Time.deltaTime) <= 0)
        {
            DestroyProjectile();
            return;
        }
        // Speed per second is the magnitude of the launch x-velocity plus Speed.
        this.transform.Translate(Direction * ((Mathf.Abs(InitialVelocity.x) + Speed) * Time.deltaTime));
    }

    private void FindTarget(){
        float minDistance = float.MaxValue;
        for(int i = 0; i < EnemiesRegister.enemies.Count ; i++){                
            if (EnemiesRegister.enemies[i].gameObject.activeInHierarchy && EnemiesRegister.enemies[i].gameObject.GetComponent<MarkAsSniped>() == null){
                float distance = Vector2.Distance(this.transform.position, 
                                                  EnemiesRegister.enemies[i].transform.position);

                if (minDistance > distance) {
                    minDistance = distance;
                    _target = EnemiesRegister.enemies[i];
                }
            }
        }
        

        // Gatoz competes on distance only when an enemy was already found; otherwise it is taken
        // whenever it is active and unmarked.
        if (EnemiesRegister.gatoz != null && EnemiesRegister.gatoz.gameObject.activeInHierarchy && EnemiesRegister.gatoz.gameObject.GetComponent<MarkAsSniped>() == null) {
            if (_target != null) {
                float distance = Vector2.Distance(this.transform.position,
                                                  EnemiesRegister.gatoz.transform.position);

                if (minDistance > distance) {
                    minDistance = distance;
                    _target = EnemiesRegister.gatoz;
                }
            } else {
                _target = EnemiesRegister.gatoz;
            }
        }

        
        if (_target != null)
            _target.gameObject.AddComponent<MarkAsSniped>().timeToLive = TimeToLive;
        else
            Direction = _initialVelocity;
    }
}
