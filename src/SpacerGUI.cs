/*
 * Component that only exposes the Text a spacer row displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpacerGUI : MonoBehaviour
{
	public Text text;
}
