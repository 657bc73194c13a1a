/*
 * Reports the level passed the first time a character enters this trigger; _triggered stops repeat
 * reports.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;


public class TriggerLevelComplete : MonoBehaviour
{
    bool _triggered = false;

    public virtual void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.GetComponent<CharacterBehavior>() == null)
        {
            return;
        }
        if (!_triggered)
        {
            GamePlayLevelManager.Instance.LevelPassed();
            _triggered = true;
        }
        
    }
}
