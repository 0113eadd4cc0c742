/*
 * Keeps an ordered list of levels, saves each level's completion flag in PlayerPrefs keyed by
 * level name, and moves the player between level scenes. Awake sets up one shared instance, and
 * Start copies the saved completion state into the list. The navigation methods find the current
 * entry by matching LevelSceneName against the active scene. CompleteCurrentLevel saves a flag and
 * then refreshes the list so the completed fields match PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class LevelData : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves.
    /// </summary>
    private static LevelData instance;

    [Header("Put Level's In Order You Wish To Be Presented")]
    public List<LevelInfo> levelInfo = new List<LevelInfo>();
    

    public static LevelData Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A second LevelData destroys its whole GameObject, not just this component, so the first
        // one stays as Instance.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
        
    }

    // Start is called before the first frame update
    void Start()
    {
        UpdateLevelRuntimeInfo();
    }
    public void UpdateLevelRuntimeInfo() 
    {
        for (int i = 0; i < levelInfo.Count; i++)
        {
            LevelInfo info = levelInfo[i];
            Debug.Log("Registered Level " + info.LevelName);

            // Creates a missing key with 0 so each listed level has a saved entry; only a stored 1
            // marks the level completed.
            if (!PlayerPrefs.HasKey("[LEVELCOMPLETED:" + info.LevelName + "]"))
            {
                PlayerPrefs.SetInt("[LEVELCOMPLETED:" + info.LevelName + "]", 0);
            }

            int temp = PlayerPrefs.GetInt("[LEVELCOMPLETED:" + info.LevelName + "]");
            bool completed = false;
            if (temp == 1)
                completed = true;

            info.completed = completed;
            levelInfo[i] = info;

        }
    }


    public bool hasNextLevel() 
    {
        bool nextExist = false;
        int count = 0;
        foreach (LevelInfo info in levelInfo)
        {
            // If the active scene appears more than once, the last matching entry decides the
            // result.
            if (info.LevelSceneName == SceneManager.GetActiveScene().name)
            {
                // For example, with three levels and the active scene at index 2, count + 1 is 3,
                // which is not below Count, so there is no next level; a comingSoon next entry
                // also gives false.
                if (count + 1 < levelInfo.Count && !levelInfo[count + 1].comingSoon)
                {
                    nextExist = true;
                    Debug.Log("Has next level true, name: " + levelInfo[count + 1].LevelName);
                }
                else 
                {
                    nextExist = false;
                }
            }
            count++;
        }
        return nextExist;
    }
    public void LoadNextLevel()
    {
        if (hasNextLevel())
        {
            LevelInfo item = new LevelInfo();
            int count = 0;
            foreach (LevelInfo info in levelInfo)
            {
                if (info.LevelSceneName == SceneManager.GetActiveScene().name)
                {
                    if (levelInfo[count + 1].LevelName != null)
                    {
                        if (!levelInfo[count + 1].comingSoon)
                        {
                            item = levelInfo[count + 1];
                        }
                    }
                }
                count++;
            }
            if(item.LevelSceneName != null)
            {
                SceneManager.LoadScene(item.LevelSceneName);
            }
        }
    }
    public void CompleteCurrentLevel() 
    {
        LevelInfo item = new LevelInfo();
        bool foundLevel = false;
        foreach (LevelInfo info in levelInfo)
        {
            if (info.LevelSceneName == SceneManager.GetActiveScene().name)
            {
                foundLevel = true;
                item = info;
            }
        }

        if (foundLevel)
        {
            PlayerPrefs.SetInt("[LEVELCOMPLETED:" + item.LevelName + "]", 1);
            Debug.Log(item.LevelName + " COMPLETE Setting Variable!");
            // Refreshes the completed fields so they reflect the newly saved value.
            UpdateLevelRuntimeInfo();
        } 
    }
    
}
