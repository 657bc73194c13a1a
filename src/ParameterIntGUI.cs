using System;

/// <summary>
/// The whole-number row: Value keeps the float type of the base so float and int values both
/// assign, and is truncated to a whole number.
/// </summary>
public class ParameterIntGUI : ParameterFloatGUI
{
	public new event Action<int, ParameterIntGUI> evtValueUpdated;

	public override float Value
	{
		set { base.Value = (int)value; }
	}

	public override void OnValueEdited(string text)
	{
		int value;
		if (!int.TryParse(text, out value))
		{
			Value = Value;
			return;
		}
		Value = value;
		if (evtValueUpdated != null)
			evtValueUpdated(value, this);
	}
}
