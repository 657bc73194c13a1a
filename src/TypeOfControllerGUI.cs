/*
 * Shows one of two controller layouts based on the saved jump-on-joystick option. It applies the
 * option in Start and again after each progress save while enabled.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TypeOfControllerGUI : MonoBehaviour
{

	public GameObject typeOne;
	public GameObject typeTwo;

	public void OnEnable()
	{
		DataManager.Instance.evtProgressSave += ProgressSaved;
	}

	public void OnDisable()
	{
		if (!DataManager.IsNull)
		{
			DataManager.Instance.evtProgressSave -= ProgressSaved;
		}
	}

	void Start()
	{
		ProgressSaved();
	}

	void ProgressSaved()
	{
		bool isJumOnJoystick = DataManager.Instance.DataProgress.options.isJumpOnJoystick;
		// Exactly one of the two layouts is active at a time.
		typeOne.SetActive(!isJumOnJoystick);
		typeTwo.SetActive(isJumOnJoystick);
	}
	
	void Update()
	{
		
	}
}
