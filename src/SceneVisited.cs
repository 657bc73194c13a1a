/// <summary>
/// Serializable visit count for one scene name, kept in DataProgress.scenesVisited.
/// </summary>
[System.Serializable]
public class SceneVisited {
    public string sceneName;
    public int visits;
}
