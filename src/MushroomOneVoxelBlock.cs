/*
 * Lets a mushroom block grow, shrink and die as the shared time period changes, and launch the
 * player while it is grown. Start reads the death period from the VoxelDieEffect component and
 * subscribes to TimeManager's TimeChanging event, which OnDestroy unsubscribes. TimePeriodChanging
 * sets the grown and dead flags that the trigger callback checks before BoostPlayer runs. A
 * coroutine cooldown then blocks repeat launches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MushroomOneVoxelBlock : MonoBehaviour
{
    public TimePeriods periodPlanted;
    private TimePeriods periodToGrow;
    /// <summary>
    /// Default only; Start replaces it with the value on the VoxelDieEffect component.
    /// </summary>
    private TimePeriods periodToDie = TimePeriods.Period4;

    private Animator anim;

    /// <summary>
    /// Stays false until 2.75 seconds after the Grow trigger, so BoostPlayer does nothing while the
    /// mushroom is still growing.
    /// </summary>
    private bool grown;
    private bool cooldown;
    private bool dead;
    public float boostCooldown = 2;
    public float boostPower = 70;

    void Start()
    {
        periodToDie = GetComponent<VoxelDieEffect>().periodToDie;
        TimeManager.Instance.TimeChanging += TimePeriodChanging;
        periodPlanted = TimeManager.Instance.currentPeriod;
        // Growth happens one period after planting, as given by Util.getPeriodAfterThisOne.
        periodToGrow = Util.getPeriodAfterThisOne(periodPlanted);

        anim = GetComponent<Animator>();
        if (anim == null)
            Debug.LogError("HELPME i have no animator something is wrong!!!!!!!!!!! ;( ");

        if (GetComponent<BoxCollider>() == null)
            Debug.Log("Mushroom needs a box collider with is trigger to be able to boost the player please add one!");
    }

    private void OnDestroy()
    {
        TimeManager.Instance.TimeChanging -= TimePeriodChanging;
    }

    void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
    {
        // We reach a period that lets us grow!
        if (periodToGrow == nextPeriod && timeChangeType == TimeChangeType.Forwards)
        {
            anim.SetTrigger("Grow");
            StartCoroutine(setGrown());
        }
        // We reach we period we were planted in!
        else if (periodPlanted == nextPeriod && timeChangeType == TimeChangeType.Backwards)
        {
            anim.SetTrigger("Shrink");
            grown = false;
        }

        // Death
        if (timeChangeType == TimeChangeType.Forwards && nextPeriod == periodToDie)
        {
            dead = true;
        }
        else if (timeChangeType == TimeChangeType.Backwards && TimeManager.Instance.lastPeriod == periodToDie)
        {
            // On rewind, lastPeriod is the period being left, so leaving the death period
            // backwards revives the mushroom.
            dead = false;
        }
    }

    IEnumerator setGrown()
    {
        yield return new WaitForSeconds(2.75f);
        grown = true;
    }

    void BoostPlayer(GameObject playerGO)
    {
        if (grown)
        {
            anim.SetTrigger("LaunchPlayer");
            playerGO.GetComponent<PlayerMotor>().PerformMushroomJump(boostPower, playerGO.GetComponent<PlayerController>().AirPosDif);
            StartCoroutine(startCooldown());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entry is ignored while dead or cooling down, and BoostPlayer also requires grown.
        if (other.CompareTag("Player") && !dead && !cooldown)
            BoostPlayer(other.gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && !dead && !cooldown)
        {
        }
    }

    IEnumerator startCooldown()
    {
        // With the default boostCooldown of 2, launches are at least 2 seconds apart.
        cooldown = true;
        yield return new WaitForSeconds(boostCooldown);
        cooldown = false;
    }
}
