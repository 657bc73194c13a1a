/*
 * Countdown that starts when a CharacterBehavior enters the trigger. It shows the remaining time
 * as minutes and seconds, then spawns an explosion and destroys its own object. The trigger only
 * sets a flag; Update starts the coroutine, and does so once because _playTimer stays non-null
 * afterwards.
 */
using MoreMountains.CorgiEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpensIn : MonoBehaviour {
    public ParticleSystem explosion;
    public float timer;
    public TextMesh text;

    bool _triggered = false;
    IEnumerator _playTimer;

    void Update(){
        if (_playTimer == null && _triggered){
            _playTimer = PlayTimer();
            StartCoroutine(_playTimer);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D collider)
    {    
		// if what we're colliding with isn't a characterBehavior, we do nothing and exit
        if (collider.GetComponent<CharacterBehavior>()==null)
        {
            return; 
        }
            
        if (!_triggered) {
            _triggered = true;
        }

      
    }

    IEnumerator PlayTimer(){
        float timePassed = 0;
        while(timePassed < timer) {
            // Each pass adds one frame's deltaTime, then waits for GameManager to be unpaused and
            // for the end of the frame.
            timePassed += Time.deltaTime;
            float timeRemaining = Mathf.Max(timer - timePassed, 0f);

            // For example, 75 s remaining shows 01:15, since floor(75/60) = 1 and floor(75%60) =
            // 15.
            text.text = string.Format("{0:00}:{1:00}",
                                      Mathf.FloorToInt(timeRemaining / 60f),
                                      Mathf.FloorToInt(timeRemaining % 60f));

            yield return MoreMountains.CorgiEngine.GameManager.Instance.WaitUntilIsUnPaused();
            yield return new WaitForEndOfFrame();
        }

        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
