using UnityEngine;

/// <summary>
/// One level of the level select list.
/// </summary>
[System.Serializable]
public class LevelConfig
{
    public string levelName;
    public string sceneName;
    public Sprite previewIcon;
    public bool isLocked;
}
