/*
 * Cycles the main-menu scene through the four time periods by asking TimeManager for single steps.
 * After timeTillStart it queues the steps to Period4. Whenever Period4 is reached going forwards,
 * or Period1 going backwards, it waits timeInBetweenChangingToReverse and queues the steps the
 * other way. StopChangingTime pauses the cycle by cancelling pending switches and setting
 * disableFunctionality, which makes QueueTimeChanges return unless told to ignore it.
 * ContinueChangingTime clears the flag and resumes in the current direction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuTimeManager : MonoBehaviour
{
    private static MainMenuTimeManager instance;
    public static MainMenuTimeManager Instance
    {
        get
        {
            return instance;
        }
    }

    public float timeTillStart = 3f;
    public float timeInBetweenChangingToReverse = 6f;

    /// <summary>
    /// Direction of the next queue; QueueTimeChanges flips it itself when the current period is
    /// already at that end.
    /// </summary>
    bool goingForwardsInTime = true;

    bool disableFunctionality = false;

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
        TimeManager.Instance.TimeChanging += TimePeriodChanging;

        StartCoroutine(waitTillStart());

    }

    void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangedType)
    {
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            return;
        }

        if (nextPeriod == TimePeriods.Period4 && timeChangedType == TimeChangeType.Forwards)
        {
            StartCoroutine(waitForSwitchToBackwards());
        }
        else if (nextPeriod == TimePeriods.Period1 && timeChangedType == TimeChangeType.Backwards)
        {
            StartCoroutine(waitForSwitchToForwards());
        }

        // While paused, reaching Period4 still leads back, because 3.5 seconds later the steps are
        // queued with the pause ignored. waitForSwitchToBackwards may also be running, but its
        // queue call returns early because the pause flag is set.
        if (nextPeriod == TimePeriods.Period4 && disableFunctionality == true)
        {
            TimeManager.Instance.directionToGo = 0;

            StartCoroutine(waitToLeavePeriod4());
        }

    }

    IEnumerator waitToLeavePeriod4()
    {
        yield return new WaitForSeconds(3.5f);
        TimeManager.Instance.directionToGo = 0;
        QueueTimeChanges(true);
    }
    IEnumerator waitForSwitchToBackwards()
    {
        yield return new WaitForSeconds(timeInBetweenChangingToReverse);
        goingForwardsInTime = false;
         QueueTimeChanges(false);
    }

    IEnumerator waitForSwitchToForwards()
    {
        yield return new WaitForSeconds(timeInBetweenChangingToReverse);
        goingForwardsInTime = true;
        QueueTimeChanges(false);
    }

    IEnumerator waitTillStart()
    {
        yield return new WaitForSeconds(timeTillStart);
        QueueTimeChanges();
    }

    public void StopChangingTime()
    {

        // Cancels any delayed direction switch or pending Period4 exit.
        StopAllCoroutines();

        // At Period4 the backward steps are queued before disableFunctionality is set, so this
        // call still goes through; setting the flag first would make it return early.
        if (TimeManager.Instance.currentPeriod == TimePeriods.Period4)
        {
            TimeManager.Instance.directionToGo = -1;
            goingForwardsInTime = false;
             QueueTimeChanges(false);
        }

        disableFunctionality = true;

    }

    public void ContinueChangingTime()
    {
        disableFunctionality = false;
        QueueTimeChanges(false);

    }

    

    /// <summary>
    /// Requests just enough single steps to reach the far end: going forwards, Period1 asks for
    /// three, Period2 for two and Period3 for one.
    /// </summary>
    void QueueTimeChanges(bool ignoreDisableFunctionalityCheck = false)
    {
        if (disableFunctionality == true && ignoreDisableFunctionalityCheck == false)
        {
            return;
        }
        if (goingForwardsInTime)
        {
            if (TimeManager.Instance.currentPeriod == TimePeriods.Period1)
            {
                TimeManager.Instance.TryGoForwardsInTime();
                TimeManager.Instance.TryGoForwardsInTime();
                TimeManager.Instance.TryGoForwardsInTime();
            }
            else if (TimeManager.Instance.currentPeriod == TimePeriods.Period2)
            {
                TimeManager.Instance.TryGoForwardsInTime();
                TimeManager.Instance.TryGoForwardsInTime();
            }
            else if (TimeManager.Instance.currentPeriod == TimePeriods.Period3)
            {
                TimeManager.Instance.TryGoForwardsInTime();
            }
            else 
            {
                // Any other period while going forwards, such as Period4, flips the direction and
                // calls again with the same flag, so from Period4 the call ends up asking for
                // three backward steps.
                goingForwardsInTime = false;
                QueueTimeChanges(ignoreDisableFunctionalityCheck);
            }
        }
        else
        {
            if (TimeManager.Instance.currentPeriod == TimePeriods.Period4)
            {
                TimeManager.Instance.TryGoBackwardsInTime();
                TimeManager.Instance.TryGoBackwardsInTime();
                TimeManager.Instance.TryGoBackwardsInTime();
            }
            else if (TimeManager.Instance.currentPeriod == TimePeriods.Period3)
            {
                TimeManager.Instance.TryGoBackwardsInTime();
                TimeManager.Instance.TryGoBackwardsInTime();
            }
            else if (TimeManager.Instance.currentPeriod == TimePeriods.Period2)
            {
                TimeManager.Instance.TryGoBackwardsInTime();
            }
            else
            {
                // Likewise, any other period while going backwards, such as Period1, flips to
                // forwards and calls again, so Period1 ends up asking for three forward steps.
                goingForwardsInTime = true;
                QueueTimeChanges(ignoreDisableFunctionalityCheck);
            }
        }
    }

}
