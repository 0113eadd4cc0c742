/*
 * On Start shows the time-warper object if LevelSpawner says the level has one, subscribes to
 * player death and runs PlayerManager setup. On death the warper is hidden unless the level starts
 * with it; picking one up shows it again. When disabled, the stored scene camera is reactivated if
 * one was recorded.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerManager))]
public class PlayerSetup : MonoBehaviour
{
    public GameObject timeWarperGO;

    public bool debugSetup;

    Camera sceneCamera;

    private void Start()
    {
        timeWarperGO.SetActive(LevelSpawner.Instance.hasTimeWarper);
        LevelSpawner.Instance.PlayerDeath += HideTimeWarper;
        Setup();
    }
    
    private void OnDestroy()
    {
        LevelSpawner.Instance.PlayerDeath -= HideTimeWarper;
    }

    public void PickedUpTimeWarper()
    {
        timeWarperGO.SetActive(true);
    }

    public void HideTimeWarper()
    {
        if (!LevelSpawner.Instance.startsWithTimeWarper)
        {
            timeWarperGO.SetActive(false);
        }
    }

    public void Setup()
    {
        // Runs the PlayerManager setup, which snapshots which behaviours are enabled for later
        // death handling.
        GetComponent<PlayerManager>().Setup();
    }

    void SwitchCameras()
    {
        sceneCamera = Camera.main;

        if (sceneCamera != null)
        {
            sceneCamera.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (sceneCamera != null)
        {
            sceneCamera.gameObject.SetActive(true);
        }
    }
}
