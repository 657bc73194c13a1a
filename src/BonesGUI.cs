/*
 * Shows Amount as text once in Start, so Amount must be set before then; later changes are not
 * shown.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BonesGUI : MonoBehaviour
{
    private int amount;

    public int Amount
    {
        get { return amount; }
        set { amount = value; }
    }

    public Text text;

    private void Start()
    {
        text.text = Amount.ToString();
    }

    void Update()
    {
        
    }
}
