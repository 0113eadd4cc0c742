/*
 * Sets up a playable level scene once per load as a singleton. Awake resets the flags, supplies
 * support objects when the scene is played straight from the editor, reports a level-start
 * analytics event and creates the spawn canvas and time manager. After 0.3 seconds it steps time
 * forward to the configured start period, and after introCanvasFadeTime it spawns the player at
 * the Spawnpoint-tagged object along with the inventory and notification objects. FinishedLevel
 * records completion only for a properly started level, then reports analytics, hides the level
 * objects and destroys the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LevelSpawner : MonoBehaviour
{
    static LevelSpawner instance;
    public static LevelSpawner Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void PlayerDiedAction();
    /// <summary>
    /// Raised by PlayerOutOfBounds after the player is moved back to the spawn point.
    /// </summary>
    public event PlayerDiedAction PlayerDeath;

    public TimePeriods periodToStartIn;

    public string LevelID;

    GameObject player;
    public bool hasTimeWarper = false;

    GameObject invController;
    GameObject debugCanvas;
    GameObject notificationCanvas;
    public bool startsWithTimeWarper = true;

    public bool levelFinished = false;

    public float introCanvasFadeTime = 5f;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.Log("Destrying game object from LevelSpawner script");
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }

        Setup();
    }

    void Setup()
    {
        // Reset Values
        hasTimeWarper = startsWithTimeWarper;
        levelFinished = false;

        Debug.Log("Loading Level, ID: " + LevelID);

        GameObject startOBJ = GameObject.FindGameObjectWithTag("GameStart");

        // No GameStart-tagged object while in the editor means the scene was opened directly, so
        // the support objects are created here and the level is flagged so FinishedLevel skips
        // recording completion.
        if (Application.isEditor && startOBJ == null)
        {

            Instantiate(Util.getOtherPrefab("GameStartChecker"));
            Instantiate(Util.getOtherPrefab("AudioManager"));
            Instantiate(Util.getOtherPrefab("KeybindController"));

            debugCanvas = Instantiate(Util.getOtherPrefab("DebugCanvas"), transform);



            gameObject.AddComponent<TimeManager>();

            didntStartLevelProperly = true;

        }

        // The level number is the scene name after its first five characters, so a scene named
        // Level12 gives 12. A non-numeric rest leaves levelIndex at 0, and a name shorter than
        // five characters makes Substring throw.
        string levelIndexStr = SceneManager.GetActiveScene().name.Substring(5);

        int levelIndex = 0;
        int.TryParse(levelIndexStr, out levelIndex);
        AnalyticsEvent.LevelStart(SceneManager.GetActiveScene().name, levelIndex);
        Instantiate(Util.getUIPrefab("SpawnCanvas"));
        Instantiate(Util.getOtherPrefab("TimeManager"));

        StartCoroutine(SetStartPeriod());

        StartCoroutine(waitABit());
    }

    IEnumerator SetStartPeriod()
    {
        yield return new WaitForSeconds(0.3f);
        // Each TryGoForwardsInTime is one step, so Period2, Period3 and Period4 take one, two and
        // three steps; Period1 takes none.
        if (periodToStartIn == TimePeriods.Period2)
        {
            TimeManager.Instance.TryGoForwardsInTime();
        }
        else if (periodToStartIn == TimePeriods.Period3)
        {
            TimeManager.Instance.TryGoForwardsInTime();
            TimeManager.Instance.TryGoForwardsInTime();
        }
        else if (periodToStartIn == TimePeriods.Period4)
        {
            TimeManager.Instance.TryGoForwardsInTime();
            TimeManager.Instance.TryGoForwardsInTime();
            TimeManager.Instance.TryGoForwardsInTime();
        }
    }

    void SpawnPlayer()
    {
        Debug.Log("Spawning Player...");
        player = Instantiate(Util.getOtherPrefab("Player"));
        player.transform.position = GameObject.FindGameObjectWithTag("Spawnpoint").transform.position;
    }

    /// <summary>
    /// Needs SpawnPlayer to have run first, since it moves the stored player.
    /// </summary>
    public void PlayerOutOfBounds()
    {
        player.transform.position = GameObject.FindGameObjectWithTag("Spawnpoint").transform.position;
        PlayerDeath();
        InventoryManager.Instance.CreateInventory();
    }

    IEnumerator waitABit()
    {
        yield return new WaitForSeconds(introCanvasFadeTime);
        InitiateLevel();
    }

    void InitiateLevel()
    {
        SpawnPlayer();

        // Both objects are parented to this spawner, and FinishedLevel disables them again.
        invController = Instantiate(Util.getOtherPrefab("InventoryController"), this.transform);
        notificationCanvas = Instantiate(Util.getOtherPrefab("NotificationCanvas"), this.transform);

        if (MainMenuManagerUI.Instance != null)
        {
            MainMenuManagerUI.Instance.ShowTimeChangingText();
        }
    }

    /// <summary>
    /// Set only by the editor branch of Setup; when true, FinishedLevel neither records completion
    /// nor opens the level-complete panel.
    /// </summary>
    public bool didntStartLevelProperly = false;

    public void FinishedLevel()
    {
        // Does nothing before the player is spawned, or once an earlier call has destroyed it.
        if (player != null)
        {
            levelFinished = true;

            if (didntStartLevelProperly == false)
            {
                // waitALil runs 0.1 seconds later, so the hiding below and the player's
                // destruction happen first.
                StartCoroutine(waitALil());

                LevelData.Instance.CompleteCurrentLevel();

                if (MainMenuManagerUI.Instance != null)
                {
                    MainMenuManagerUI.Instance.HideTimeChangingText();
                    MainMenuManagerUI.Instance.HideEscapeMenu();
                }


            }

            if (debugCanvas != null)
            {
                debugCanvas.SetActive(false);
            }

            string levelIndexStr = SceneManager.GetActiveScene().name.Substring(5);

            int levelIndex = 0;
            int.TryParse(levelIndexStr, out levelIndex);
            AnalyticsEvent.LevelComplete(SceneManager.GetActiveScene().name, levelIndex);

            notificationCanvas.SetActive(false);
            invController.SetActive(false);

            Destroy(player);
        }
    }

    IEnumerator waitALil()
    {
        yield return new WaitForSeconds(0.1f);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        MainMenuManagerUI.Instance.levelCompletePanel.SetActive(true);

        if (TimeManager.Instance.currentPeriod == TimePeriods.Period4)
        {
            TimeManager.Instance.directionToGo = 0;
            TimeManager.Instance.TryGoBackwardsInTime();
        }

        if (LevelData.Instance != null)
        {
            // The next-level button is made interactable only when LevelData reports a following
            // level; without a LevelData instance it is left as it was.
            if (LevelData.Instance.hasNextLevel() == false)
            {
                MainMenuManagerUI.Instance.nextLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            else
            {
                MainMenuManagerUI.Instance.nextLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }
    }
}
