/*
 * When the saved progress flags a special level whose id equals specialLevelId, pauses the game,
 * creates the given panel as a child of this object and asks the GUI manager to show it after a
 * 0.3 second wait.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class IfSpecialLevel : MonoBehaviour
{
	public int specialLevelId;
	public Panel panel;
	// Start is called before the first frame update
	void Start()
	{
		if (DataManager.Instance.DataProgress.isSpecialLevel && DataManager.Instance.DataProgress.currentSpecialLevelId == specialLevelId)
		{
			GameManager.Instance.Pause();
			Panel item = Instantiate(panel, transform);
			StartCoroutine(ShowPanel(item));
		}
	}

	IEnumerator ShowPanel(Panel newPanel)
	{
		yield return new WaitForSeconds(.3f);
		GUIManager.Instance.ShowPanel(newPanel);
	}
}
