/*
 * In-game HUD that runs the on-screen controller and pauses the game while other panels are up.
 * OnEnable registers it with the GUI manager and routes deactivation to Pause and activation to
 * Resume. SetController shows the jump-on-joystick or simple layout, then the left- or
 * right-handed part, from saved options, and applies saved transparency. Activate reapplies this
 * and runs a countdown before play resumes.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelGameplay : Panel
{
	[System.Serializable]
	public class Controller
	{
		public CanvasGroup canvas;
		public Transform leftHanded;
		public Transform rightHanded;
	}

	public List<Button> buttons;
	public Controller controllerSimple;
	public Controller controllerJumpOnJoystick;

	public CanvasGroup countDownPanel;
	public Text countDownTimer;
	public Panel panelDummy;
    public float timeToCountDown = 1f;

    /// <summary>
    /// Layout chosen by SetController; the only one whose transparency is set from options.
    /// </summary>
    private Controller _controller;

    public override void OnEnable()
    {
        Singleton<GUIManager>.Instance.RegisterGamePlayPanel(this);
        onActivate = Resume;
        onDeactivate = Pause;
    }

    // Use this for initialization
    void Start()
    {
		SetController();
        Singleton<GUIManager>.Instance.ShowPanel(this);
    }

	private void SetController()
	{
		controllerSimple.canvas.gameObject.SetActive(!PersistentSingleton<DataManager>.Instance.DataProgress.options.isJumpOnJoystick);
		controllerJumpOnJoystick.canvas.gameObject.SetActive(PersistentSingleton<DataManager>.Instance.DataProgress.options.isJumpOnJoystick);
        // Both alphas are zeroed first, so only the chosen layout gets the saved transparency.
        controllerSimple.canvas.alpha = 0f;
        controllerJumpOnJoystick.canvas.alpha = 0f;
        _controller = PersistentSingleton<DataManager>.Instance.DataProgress.options.isJumpOnJoystick ? controllerJumpOnJoystick : controllerSimple;

		_controller.leftHanded.gameObject.SetActive(PersistentSingleton<DataManager>.Instance.DataProgress.options.isLeftHanded);
		_controller.rightHanded.gameObject.SetActive(!PersistentSingleton<DataManager>.Instance.DataProgress.options.isLeftHanded);

        _controller.canvas.alpha = PersistentSingleton<DataManager>.Instance.DataProgress.options.transparency;
    }

   public override void Activate()
    {
        SetController();
        canvas.gameObject.SetActive(true);
        canvas.alpha = 1f;
        canvas.blocksRaycasts = true;
        StartCoroutine(CountDown(timeToCountDown));
    }

    private IEnumerator CountDown(float v)
    {
        countDownPanel.gameObject.SetActive(true);
        countDownPanel.alpha = 1f;
        var timePassed = 0f;

        while (timePassed < v)
        {
            timePassed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            // Shows whole seconds left, truncated; e.g. with 3 seconds, at 0.5 seconds elapsed it
            // shows 2.
            countDownTimer.text = ((int)(v - timePassed)).ToString();
        }

		countDownPanel.alpha = 0f;
		countDownPanel.gameObject.SetActive(false);

        // Play resumes only after the countdown ends. Pause stops this coroutine first, so pausing
        // mid-countdown never reaches this call.
        Resume();

    }

    void Pause()
    {
        StopAllCoroutines();
		countDownPanel.alpha = 0f;
		countDownPanel.gameObject.SetActive(false);

		buttons.ForEach(y => {
			y.interactable = false;
		});

        Singleton<GameManager>.Instance.Paused = true;

		Hide();
    }

    void Resume()
    {
        buttons.ForEach(y => {
            y.interactable = true;
        }
        );
        Singleton<GameManager>.Instance.Paused = false;		
        canvas.interactable = true;
    }
}
