using System;
using UnityEngine;

/// <summary>
/// Asset that raises evtFired when a subclass decides it is time.
/// </summary>
public class EventScriptable : ScriptableObject
{
	public event Action evtFired;

	protected void Fire()
	{
		if (evtFired != null)
			evtFired();
	}
}
