/*
 * Writes "Build v" followed by Application.version into the text once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildVersion : MonoBehaviour
{
    public Text text;
    private void Start()
    {
        text.text = "Build v" + Application.version;
    }

    void Update()
    {
        
    }
}
