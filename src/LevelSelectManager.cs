/*
 * Drives the main-menu level picker: when the MainMenu scene loads, it waits a second and spawns
 * one voxel per level as a child. It tracks each voxel's slot relative to the centre, where 0
 * means centred. The arrow buttons shift every slot by one and pass the old slot to each Animator,
 * and the level that lands on 0 has its name, description, coming-soon panel and completion mark
 * shown. A click on the centred voxel hides the panel, clears the voxels and loads that level's
 * scene after a fade. Voxel identifiers, levelData order and levelVisualDataList order stay
 * aligned, and the click handler and both move methods rely on this.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectManager : MonoBehaviour
{
    [Header("Voxel Start Positions")]
    public Transform outerLeft;
    public Transform Left;
    public Transform Center;
    public Transform Right;
    public Transform outerRight;

    /// <summary>
    /// Filled from LevelData on each main-menu load; entry i here is the same level as voxel i and
    /// as entry i of levelVisualDataList.
    /// </summary>
    private List<LevelInfo> levelData;
    /// <summary>
    /// One entry per spawned voxel, in level order, holding its Animator and its slot, where 0 is
    /// centred; both moves replace it with a rebuilt list.
    /// </summary>
    private List<LevelVisualData> levelVisualDataList;

    /// <summary>
    /// Base of the Animator trigger windows in MoveLeft and MoveRight; it is reset to 0 on every
    /// menu load.
    /// </summary>
    public int centerPosition;
    /// <summary>
    /// waitTillSafe sets this to 3, and safe to false, for half a second after each move, then sets
    /// them back to 1 and true.
    /// </summary>
    public float speedMultiplier;
    public bool safe;

    public TextMeshProUGUI levelNameText;
    public TextMeshProUGUI levelDecriptionText;
    public GameObject completedTick;
    public GameObject completedCross;

    public GameObject comingSoonPanel;

    private void Start()
    {
        levelVisualDataList = new List<LevelVisualData>();
        // Unsubscribed again in OnDestroy, so a destroyed manager is not called on later scene
        // loads.
        SceneManager.sceneLoaded += LevelChanged;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= LevelChanged;
    }

    private void LevelChanged(Scene scene, LoadSceneMode mode)
    {
        // Every other scene load is ignored; LevelReset repeats the same setup without this check.
        if (scene.name != "MainMenu")
        {
            return;
        }

        gameObject.SetActive(true);
        centerPosition = 0;
        levelData = LevelData.Instance.levelInfo;
        StartCoroutine(waitForSecs());
    }

    public void LevelReset(Scene scene)
    {
        gameObject.SetActive(true);
        centerPosition = 0;
        levelData = LevelData.Instance.levelInfo;
        StartCoroutine(waitForSecs());
    }

    System.Collections.IEnumerator waitForSecs()
    {
        yield return new WaitForSeconds(1f);
        SpawnLevelVisuals();
    }

    private void RemoveCurrentModels()
    {
        // Removes the voxels by the name suffix that SpawnLevelVisuals gives every voxel, then
        // drops their entries so the next spawn starts again at index 0.
        Util.DeleteChildGameObject(gameObject, "LevelSelectVoxel");
        levelVisualDataList.Clear();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            RaycastHit hit;
            // Only a left-click whose ray from the menu's current camera hits a collider is
            // considered.
            if (Physics.Raycast(MainMenuManagerUI.Instance.getCurrentCamera().ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.name.Contains("LevelSelectVoxel"))
                {
                    // The identifier is the spawn index, so it indexes both levelData and
                    // levelVisualDataList; the moves rebuild the list in the same order, which
                    // keeps it valid.
                    int levelID = hit.collider.gameObject.GetComponent<IdentifierInt>().Identifier;
                    LevelInfo currentLevel = levelData[levelID];
                    if (currentLevel.comingSoon)
                    {
                        return;
                    }

                    // Only the centred voxel, at slot 0, starts a level; clicking a side voxel
                    // does nothing.
                    if (levelVisualDataList[levelID].currentPosition == 0)
                    {
                        // A scene name equal to this literal is treated as having no scene and is
                        // only logged.
                        if (currentLevel.LevelSceneName != "UNKOWN")
                        {
                            MainMenuManagerUI.Instance.HideLevelSelectPanel();
                            Debug.Log("Loading Level, ID: " + levelID + ", Name: " + currentLevel.LevelName + ", Scene Name: " + currentLevel.LevelSceneName);
                            StartCoroutine(waitALilBitPlsNicely(currentLevel.LevelSceneName));
                        }
                        else
                        {
                            Debug.Log("Couldn't find scene with name: " + currentLevel.LevelSceneName);
                        }
                    }
                }
            }
        }
    }

    private System.Collections.IEnumerator waitALilBitPlsNicely(string sceneToLoad)
    {
        // Clearing the voxels here also empties levelVisualDataList, so both moves return early
        // and arrow presses during the three-second wait do nothing.
        RemoveCurrentModels();
        Instantiate(Util.getUIPrefab("MainMenuCanvasFadeIn"));
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(sceneToLoad);
    }

    public void LeftArrowButtonPressed()
    {
        // The left arrow shifts every voxel one slot up, so the previous level becomes centred;
        // the right arrow does the reverse through MoveLeft.
        MoveRight();
    }

    public void RightArrowButtonPressed()
    {
        MoveLeft();
    }

    /// <summary>
    /// Makes a Voxel For Each Level Inside 'levelData'.
    /// </summary>
    private void SpawnLevelVisuals()
    {
        int index = 0;

        RemoveCurrentModels();

        foreach (LevelInfo levelInfo in levelData)
        {
            LevelVisualData _levelVisualData;
            _levelVisualData = new LevelVisualData();

            GameObject _modelGo = Instantiate(Util.getUIPrefab("LevelSelectVoxel"), gameObject.transform);
            _modelGo.name = levelInfo.LevelName + ":LevelSelectVoxel";
            // Update reads this index back from the clicked collider.
            _modelGo.AddComponent<IdentifierInt>().Identifier = index; 
            _modelGo.gameObject.SetActive(true);

            Animator _animator = _modelGo.GetComponent<Animator>();

            // Completed levels rely on the voxel prefab having a first child with its own Animator
            // that takes the GrowGrass bool.
            if (levelInfo.completed)
            {
               Transform t = _animator.gameObject.transform.GetChild(0);

               t.gameObject.GetComponent<Animator>().SetBool("GrowGrass", true);
            }


            _levelVisualData.go = _modelGo;
            _levelVisualData.anim = _animator;
            // Level i starts at slot i, so level 0 is centred and the rest line up at 1, 2, 3 and
            // so on; no voxel starts at a negative slot.
            _levelVisualData.currentPosition = index;

            // The first two voxels get distinct Position and trigger values; every voxel from
            // index 2 on gets Position 1 and the Right trigger.
            if (index == 0)
            {
                _animator.SetInteger("Position", 1);
                _animator.SetTrigger("Left");
            }

            if (index == 1)
            {
                _animator.SetInteger("Position", 0);
                _animator.SetTrigger("Right");
            }

            if (index > 1)
            {
                _animator.SetInteger("Position", 1);
                _animator.SetTrigger("Right");
            }

            if (index == 0)
            {
                // Only the level spawned at slot 0 fills the info panel.
                SetLevelInfo(levelInfo);
            }

            index++;

            levelVisualDataList.Add(_levelVisualData);
        }

    }

    void SetLevelInfo(LevelInfo _levelInfo)
    {
        levelNameText.text = _levelInfo.LevelName;
        levelDecriptionText.text = _levelInfo.description;
        comingSoonPanel.SetActive(_levelInfo.comingSoon);
        if (_levelInfo.completed)
        {
            completedCross.SetActive(false);
            completedTick.SetActive(true);
        }
        else
        {
            completedCross.SetActive(true);
            completedTick.SetActive(false);
        }
    }

    void MoveLeft()
    {        
        // Stops at the end: once the last level is centred, no further left shift is possible.
        // Nothing moves before the voxels are spawned.
        if (levelVisualDataList.Count == 0 || levelVisualDataList[levelVisualDataList.Count - 1].currentPosition == 0)
        {
            return;
        }

        // A fresh list of new entries is built, and each entry carries over the Animator and the
        // slot.
        List<LevelVisualData> _newList = new List<LevelVisualData>();
        int index = 0;
        foreach (LevelVisualData _levelVisualData in levelVisualDataList)
        {
            LevelVisualData _newLevelVisualData;
            _newLevelVisualData = new LevelVisualData();

            if (_levelVisualData.anim == null)
            {
                _newLevelVisualData.anim = _levelVisualData.go.GetComponent<Animator>();
            }

            _newLevelVisualData.anim = _levelVisualData.anim;
            _newLevelVisualData.currentPosition = _levelVisualData.currentPosition;

            // Position gets the slot before the move, and the trigger fires only for voxels within
            // one slot of the centre before or after the move. With centerPosition 0, the window
            // -1..2 means slot 2, ending at 1, animates, while slot 3, ending at 2, only gets its
            // Position updated.
            _levelVisualData.anim.SetInteger("Position", _levelVisualData.currentPosition);
            if (_newLevelVisualData.currentPosition >= centerPosition - 1 && _newLevelVisualData.currentPosition <= centerPosition + 2)
            {
                _newLevelVisualData.anim.SetTrigger("Left");
            }

            _newLevelVisualData.currentPosition -= 1;


            _newList.Add(_newLevelVisualData);


            if (_newLevelVisualData.currentPosition == 0)
            {
                // levelData[index] works because list order equals level order; the voxel landing
                // on slot 0 is the newly centred level.
                SetLevelInfo(levelData[index]);
            }

            index++;
        }

        levelVisualDataList = _newList;

        // Stopping every coroutine here restarts the half-second timer on each press, rather than
        // letting an earlier timer end the fast phase early.
        StopAllCoroutines();
        StartCoroutine(waitTillSafe());
    }

    System.Collections.IEnumerator waitTillSafe()
    {
        safe = false;
        speedMultiplier = 3;

        yield return new WaitForSeconds(0.5f);

        safe = true;
        speedMultiplier = 1;
    }

    void MoveRight()
    {
        // Stops at the start: once the first level is centred, no further right shift is possible.
        // Nothing moves before the voxels are spawned.
        if (levelVisualDataList.Count == 0 || levelVisualDataList[0].currentPosition == 0)
        {
            return;
        }

        List<LevelVisualData> _newList = new List<LevelVisualData>();
        int index = 0;
        foreach (LevelVisualData _levelVisualData in levelVisualDataList)
        {
            LevelVisualData _newLevelVisualData;
            _newLevelVisualData = new LevelVisualData();

            _newLevelVisualData.anim = _levelVisualData.anim;
            _newLevelVisualData.currentPosition = _levelVisualData.currentPosition;

            _levelVisualData.anim.SetInteger("Position", _levelVisualData.currentPosition);
            // This mirrors MoveLeft: with centerPosition 0, the window -2..1 means slot -2, ending
            // at -1, animates, while slot 2, ending at 3, does not.
            if (_newLevelVisualData.currentPosition >= centerPosition - 2 && _newLevelVisualData.currentPosition <= centerPosition + 1)
            {
                _newLevelVisualData.anim.SetTrigger("Right");
            }

            _newLevelVisualData.currentPosition += 1;

           
            _newList.Add(_newLevelVisualData);

            if (_newLevelVisualData.currentPosition == 0)
            {
                SetLevelInfo(levelData[index]);
            }

            index++;
        }

        levelVisualDataList = _newList;

        StopAllCoroutines();
        StartCoroutine(waitTillSafe());
    }
}
