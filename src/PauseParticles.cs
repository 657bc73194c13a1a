/*
 * Pauses this object's ParticleSystem when GameManager reports a pause and plays it again on
 * resume. It listens only while enabled.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class PauseParticles : MonoBehaviour
{
	void OnEnable()
	{
		GameManager.Instance.evtGamePaused += GamePaused;
	}

	void OnDisable()
	{
		if(!GameManager.IsNull)
			GameManager.Instance.evtGamePaused -= GamePaused;
	}

	void GamePaused(bool isPaused)
	{
		if (gameObject != null)
		{
			ParticleSystem go = gameObject.GetComponent<ParticleSystem>();
			if (go != null)
			{
				if (isPaused)
				{
					go.Pause();
				}
				else
				{
					go.Play();
				}
			}
		}
	}
}
