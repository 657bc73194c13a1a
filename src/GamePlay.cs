/*
 * A ScriptableObject asset whose methods unpause the game and hide a panel by calling the game and
 * GUI manager singletons.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

[CreateAssetMenu(fileName = "GamePlay", menuName = "Puppy/GamePlay")]
public class GamePlay : ScriptableObject {

	public void Unpause()
    {
        GameManager.Instance.UnPause();
    }

    public void HidePanel(Panel panel)
    {
        GUIManager.Instance.HidePanel(panel);
    }
}
