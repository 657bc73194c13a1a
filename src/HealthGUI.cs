/*
 * Shows one heart per remaining life of the player character. The hearts refresh when the
 * character raises evtDamageTaken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class HealthGUI : MonoBehaviour
{
	public List<GameObject> hearts; 
	public List<GameObject> xs;

	/// <summary>
	/// Returns null when no GameManager exists.
	/// </summary>
	protected CharacterBehavior Character 
	{ 
		get
		{
			if (!GameManager.IsNull) {
				return GameManager.Instance.Player;
			} 
			return null;
		}
	}

	public void Start()
    {
        // A player must exist at Start. The handler first runs on damage, so the hearts keep their
        // scene state until then.
        Character.evtDamageTaken += UpdateHealth;
	}

    public void OnDestroy()
    {
        if (Character != null)
        {
            Character.evtDamageTaken -= UpdateHealth;
        }
    }

	private void UpdateHealth(float obj)
	{
		if (Character != null)
		{
			for (int i = 0; i < hearts.Count; ++i)
			{
				// Hearts with an index below Lives stay active; e.g. 2 lives keep hearts 0 and 1
				// on.
				hearts [i].SetActive(i < Character.Lives);
			}
		}
	}
}
