using System;
using UnityEngine;

/// <summary>
/// Base of every GUI panel. Show/Hide make the canvas visible or not, Activate/DeActivate make it
/// interactive or not; GUIManager drives both.
/// </summary>
public class Panel : MonoBehaviour
{
	public CanvasGroup canvas;
	public Action onActivate;
	public Action onDeactivate;

	// A panel starts hidden but stays active, so its OnEnable subscriptions keep working until shown.
	public virtual void OnEnable()
	{
		SetVisible(false);
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		canvas.gameObject.SetActive(true);
		SetVisible(true);
	}

	public virtual void Hide()
	{
		SetVisible(false);
	}

	public virtual void Activate()
	{
		canvas.interactable = true;
		if (onActivate != null) onActivate();
	}

	public virtual void DeActivate()
	{
		canvas.interactable = false;
		if (onDeactivate != null) onDeactivate();
	}

	void SetVisible(bool visible)
	{
		canvas.alpha = visible ? 1f : 0f;
		canvas.blocksRaycasts = visible;
		if (!visible) canvas.interactable = false;
	}
}
