using UnityEngine;

[System.Serializable]
public class LevelInfo
{
    public string LevelName;
    public string LevelSceneName;
    public string description;
    public bool completed;
    public bool comingSoon;
}

[System.Serializable]
public class LevelVisualData
{
    public GameObject go;
    public Animator anim;
    // Offset from the centre slot, 0 is the selected level.
    public int currentPosition;
}
