/*
 * Plays the intro. It fades the canvas in over fadeIn seconds, plays the roar, holds for fadeStay
 * seconds and fades out over fadeOut seconds, then moves to the main menu.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class Intro : MonoBehaviour {

    public AudioClip roar;
    public CanvasGroup canvas;
    public float fadeIn = .7f;
    public float fadeOut = 1f;
    public float fadeStay = .7f;

    private void Start()
    {
        StartCoroutine(IntroCo());
    }

    private IEnumerator IntroCo()
    {
        var timePassed = 0f;
        while (timePassed < fadeIn)
        {
            timePassed += Time.deltaTime;
            // Alpha follows elapsed time over duration. For example, 0.35 s of 0.7 gives 0.5. Lerp
            // clamps, so overshooting the last frame still gives exactly 1.
            canvas.alpha = Mathf.Lerp(0, 1, timePassed / fadeIn);
            yield return new WaitForEndOfFrame();
        }

        // Reset before the hold so that the fade-out timer starts from zero.
        timePassed = 0f;
        SoundManager.Instance.PlaySound(roar, this.transform.position);
        yield return new WaitForSeconds(fadeStay);

        while (timePassed < fadeOut)
        {
            timePassed += Time.deltaTime;
            canvas.alpha = Mathf.Lerp(1, 0, timePassed / fadeOut);
            yield return new WaitForEndOfFrame();
        }


        Singleton<AllSceneManager>.Instance.GoToMainMenu();        
    }
}
