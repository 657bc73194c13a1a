/*
 * Spins the object about its own z axis each frame, unless the singleton GameManager reports the
 * game as paused.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class Rotate360 : MonoBehaviour
{
    public float speed = 1;
    float _rotation;

    private void Start()
    {
        _rotation = transform.eulerAngles.z;
    }

    private void Update()
    {
        if (!Singleton<GameManager>.Instance.Paused)
        {
            _rotation += speed;
            // Speed is in degrees per frame, not per second: speed 1 at 60 fps turns 60 degrees a
            // second.
            transform.Rotate(new Vector3(0, 0, speed));
        }
    }
}
