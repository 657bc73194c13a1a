using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A labelled editable number; ending an edit of the input field calls OnValueEdited.
/// </summary>
public class ParameterFloatGUI : MonoBehaviour
{
	public Text label;
	public InputField input;

	public event Action<float, ParameterFloatGUI> evtValueUpdated;

	private string _parameterName;
	private float _value;

	void Awake()
	{
		input.onEndEdit.AddListener(OnValueEdited);
	}

	public string ParameterName
	{
		get { return _parameterName; }
		set
		{
			_parameterName = value;
			label.text = value;
		}
	}

	public virtual float Value
	{
		get { return _value; }
		set
		{
			_value = value;
			input.text = value.ToString(CultureInfo.InvariantCulture);
		}
	}

	// Text that is not a number puts the shown value back.
	public virtual void OnValueEdited(string text)
	{
		float value;
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			Value = Value;
			return;
		}
		Value = value;
		if (evtValueUpdated != null)
			evtValueUpdated(value, this);
	}
}
