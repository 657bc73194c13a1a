/*
 * Drives the special-power buttons. Each button shows the owned amount and calls
 * SpecialPowersManager when clicked. Whenever DataManager reports a change, the buttons are
 * refreshed. When SpecialPowersManager disables powers for a number of seconds, every button is
 * frozen and shows a countdown. The countdown stops while the game is paused and restarts with the
 * remaining time on resume. The shared _isOnFreeze flag keeps refreshes from re-enabling buttons
 * during a freeze.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpecialPowersGUI : MonoBehaviour
{

	
	public List<SpecialPowerButton> buttons;
	public float disableAlpha = 0.5f;
	/// <summary>
	/// Seconds still left in the current freeze. It stays above zero after a pause, so resuming can
	/// restart the countdown.
	/// </summary>
	private float _timeRemaining;
	
	private bool _isOnFreeze = false;
	
	[System.Serializable]
	public class SpecialPowerButton
	{
		public Button btn;
		public Text amount;
		public SpecialPowersType type;
		public GameObject disableGFX;
		public Text countDown;
	}

	public void OnEnable()
	{
		DataManager.Instance.evtSpecialPowersUpdated += UpdateGUI;
		SpecialPowersManager.Instance.evtPowerUpsDisabled += DisabledForAWhile;
		GameManager.Instance.evtGamePaused += GamePaused;
		// Refreshes the buttons on every enable, not only in Start, so counts changed while the
		// panel was disabled are shown.
		UpdateGUI();
	}

	void GamePaused(bool obj)
	{
		// On resume, the suspended freeze is stopped and a freeze with time left starts again for
		// the remaining seconds.
		if (obj == false && _timeRemaining > .0f)
		{
			StopAllCoroutines();
			DisabledForAWhile(_timeRemaining);
		}
	}

	public void OnDisable()
	{
		if (!DataManager.IsNull)
		{
			DataManager.Instance.evtSpecialPowersUpdated -= UpdateGUI;
		}

		if (!SpecialPowersManager.IsNull)
		{
			SpecialPowersManager.Instance.evtPowerUpsDisabled -= DisabledForAWhile;
		}

		if(!GameManager.IsNull)
			GameManager.Instance.evtGamePaused -= GamePaused;

		
	}
	
	public void Start()
	{
		UpdateGUI();
		
		// Each listener captures its own button entry, so a click uses that entry's power type.
		buttons.ForEach(y =>
		{
			y.btn.onClick.AddListener(() =>
			{
				Debug.Log("Click -> " + y.type);
				SpecialPowersManager.Instance.UsePowerUp(y.type);
			});
		});

	}

	UnityAction LaunchSpecialPower(SpecialPowersType type)
	{
		SpecialPowersManager.Instance.UsePowerUp(type);
		return null;
	}

	void UpdateGUI()
	{
		buttons.ForEach(y =>
		{
			SpecialPower special = DataManager.Instance.DataProgress.specialPowers.Find(p => p.type == y.type);
			// A power with no saved record or an amount of 0 or less is disabled and shows "0",
			// even during a freeze.
			if (special != null && special.amount > 0)
			{
				if (_isOnFreeze)
				{
					y.btn.interactable = false;
					// Each button needs a CanvasGroup component for the dimming.
					y.btn.GetComponent<CanvasGroup>().alpha = disableAlpha;
				}
				else
				{
					y.btn.interactable = true;
					y.btn.GetComponent<CanvasGroup>().alpha = 1f;
				}
				y.amount.text = special.amount.ToString();
			}
			else
			{
				y.btn.interactable = false;
				y.btn.GetComponent<CanvasGroup>().alpha = disableAlpha;
				y.amount.text = "0";
			}
		});
	}

	void DisabledForAWhile(float obj)
	{
		StartCoroutine(FreezeCO(obj));
	}

	IEnumerator FreezeCO(float time)
	{

		_isOnFreeze = true;
		
		buttons.ForEach(y =>
		{
			y.disableGFX.SetActive(true);
			y.btn.interactable = false;
			y.btn.GetComponent<CanvasGroup>().alpha = disableAlpha;
		});
		// Counts elapsed seconds with frame deltas. For example, with time 3, after 1.2 seconds
		// the remaining time is 1.8 and the countdown shows "2".
		float timePassed = .0f;
		while (timePassed < time)
		{
			timePassed += Time.deltaTime;
			_timeRemaining = time - timePassed;
			buttons.ForEach(y =>
			{
				y.countDown.text = Mathf.Ceil(_timeRemaining).ToString();
			});
			yield return new WaitForEndOfFrame();
			// Holds the loop while the game is paused.
			yield return GameManager.Instance.WaitUntilIsUnPaused();
		}
		// Re-enables every button, then UpdateGUI disables again those with no stock.
		buttons.ForEach(y =>
		{
			y.disableGFX.SetActive(false);
			y.btn.interactable = true;
			y.btn.GetComponent<CanvasGroup>().alpha = 1f;
		});
		// Cleared so that a later resume does not restart a finished freeze.
		_timeRemaining = .0f;
		
		_isOnFreeze = false;
		
		UpdateGUI();
	}
}
