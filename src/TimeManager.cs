using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the scene through the time periods one step at a time. directionToGo counts the queued
/// steps: positive forwards, negative backwards.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private static TimeManager instance;
    public static TimeManager Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void TimeChangingAction(TimePeriods nextPeriod, TimeChangeType timeChangeType);
    public event TimeChangingAction TimeChanging;

    public TimePeriods currentPeriod = TimePeriods.Period1;
    public TimePeriods lastPeriod = TimePeriods.None;
    public int directionToGo;
    public float timeBetweenChanges = 3f;

    bool changingTime;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        if (LevelSpawner.Instance != null && MainMenuManagerUI.Instance != null)
        {
            MainMenuManagerUI.Instance.SetTimeChangingText(currentPeriod.ToString());
        }
    }

    /// <summary>
    /// Queues a step only while the queued steps end within Period1..Period4.
    /// </summary>
    public void TryGoForwardsInTime()
    {
        if ((int)currentPeriod + directionToGo < (int)TimePeriods.Period4)
        {
            directionToGo++;
        }
    }

    public void TryGoBackwardsInTime()
    {
        if ((int)currentPeriod + directionToGo > (int)TimePeriods.Period1)
        {
            directionToGo--;
        }
    }

    void Update()
    {
        // The player travels in time only in a level with a time warper, while it is running.
        LevelSpawner level = LevelSpawner.Instance;
        if (level != null && level.hasTimeWarper && !level.levelFinished && (MainMenuManagerUI.Instance == null || !MainMenuManagerUI.Instance.escapeMenuActive))
        {
            if (InputManager.Instance.CheckKeyDown("Time Forward"))
            {
                TryGoForwardsInTime();
            }
            else if (InputManager.Instance.CheckKeyDown("Time Backward"))
            {
                TryGoBackwardsInTime();
            }
        }

        if (!changingTime && directionToGo != 0)
        {
            StartCoroutine(ChangeTime());
        }
    }

    IEnumerator ChangeTime()
    {
        changingTime = true;

        TimeChangeType type;
        lastPeriod = currentPeriod;
        if (directionToGo > 0)
        {
            currentPeriod = Util.GetNextPeriod(currentPeriod);
            directionToGo--;
            type = TimeChangeType.Forwards;
        }
        else
        {
            currentPeriod = Util.GetPreviousPeriod(currentPeriod);
            directionToGo++;
            type = TimeChangeType.Backwards;
        }

        if (TimeChanging != null)
            TimeChanging(currentPeriod, type);

        if (LevelSpawner.Instance != null && MainMenuManagerUI.Instance != null)
        {
            MainMenuManagerUI.Instance.SetTimeChangingText(currentPeriod.ToString());
        }

        yield return new WaitForSeconds(timeBetweenChanges);
        changingTime = false;
    }
}
