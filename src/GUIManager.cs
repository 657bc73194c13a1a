using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Stack of open panels over the registered gameplay/background panel; only the top one is active.
/// </summary>
public class GUIManager : Singleton<GUIManager>
{
	public event Action evtShowExitPanel;

	private List<Panel> _panels = new List<Panel>();
	private Panel _gamePlayPanel;

	private Panel Top
	{
		get { return _panels.Count > 0 ? _panels[_panels.Count - 1] : _gamePlayPanel; }
	}

	public void RegisterGamePlayPanel(Panel panel)
	{
		_gamePlayPanel = panel;
	}

	public void ShowPanel(Panel panel)
	{
		// A panel already open is not stacked twice.
		if (_panels.Contains(panel))
			return;
		if (Top != null && Top != panel)
			Top.DeActivate();
		if (panel != _gamePlayPanel)
			_panels.Add(panel);
		panel.Show();
		panel.Activate();
	}

	public void HidePanel(Panel panel)
	{
		bool wasTop = _panels.Count > 0 && Top == panel;
		_panels.Remove(panel);
		panel.Hide();
		if (wasTop && Top != null)
			Top.Activate();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && _panels.Count == 0 && evtShowExitPanel != null)
			evtShowExitPanel();
	}
}
