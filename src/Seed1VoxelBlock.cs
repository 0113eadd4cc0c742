/*
 * Drives a seed block through little, medium and big growth stages as time moves forward and back,
 * and can make it fall in a set direction. Start copies the fall settings from the
 * FertileLandVoxelBlock above it and subscribes to TimeManager's TimeChanging event. It then
 * derives both growth periods from the planting period and turns the parent toward the fall
 * direction. TimePeriodChanging sets animator bools for growth or shrinking and, in a separate
 * check, triggers the fall or its reversal.
 */
using UnityEngine;

public class Seed1VoxelBlock : MonoBehaviour
{
    public TimePeriods periodPlanted;
    private TimePeriods periodToGrowToMedium;
    private TimePeriods periodToGrowToBig;

    public TimePeriods periodToFall = TimePeriods.Period4;

    public bool falls;
    public Directions directionToFall;

    private Animator anim;

    // Use this for initialization
    void Start()
    {
        // GetComponentInParent also searches this object; the copied values overwrite whatever the
        // public fields were set to.
        FertileLandVoxelBlock fertileDirt = GetComponentInParent<FertileLandVoxelBlock>();
        falls = fertileDirt.falls;
        periodToFall = fertileDirt.periodToFall;
        directionToFall = fertileDirt.directionToFall;
        
        TimeManager.Instance.TimeChanging += TimePeriodChanging;
        periodPlanted = TimeManager.Instance.currentPeriod;

        // One will be planted, then grow by another period to medium, and finally over to big
        periodToGrowToMedium = Util.getPeriodAfterThisOne(periodPlanted);
    	// Each stage is one period later, so medium comes one period after planting and big comes
    	// two periods after it.
    	periodToGrowToBig = Util.getPeriodAfterThisOne(periodToGrowToMedium);

        anim = GetComponent<Animator>();
        if (anim == null)
        {
            Debug.LogError("HELPME i have no animator something is wrong!!!!!!!!!!! ;( ");
        }

        SetFallDirection();
    }

    void SetFallDirection()
    {
        // Yaw in degrees: North 0, East 90, South 180, West 270; any other value leaves 0.
        int rot = 0;
        switch (directionToFall)
        {
            case Directions.North:
                rot = 0;
                break;
            case Directions.East:
                rot = 90;
                break;
            case Directions.South:
                rot = 180;
                break;
            case Directions.West:
                rot = 270;
                break;
            default:
                break;
        }

        // The parent is turned, not this object, and Rotate adds to its current yaw.
        Transform model = gameObject.transform.parent;
        if (model != null)
            model.Rotate(new Vector3(0, rot, 0));
    }

    private void OnDestroy()
    {
        TimeManager.Instance.TimeChanging -= TimePeriodChanging;
    }

    void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
    {
        // Because these branches are else-ifs, at most one growth or shrink bool is set per period
        // change.
        if (periodToGrowToMedium == nextPeriod && timeChangeType == TimeChangeType.Forwards)
        {
            anim.SetBool("NeedsInitialGrow", true);
        }
        else if (periodPlanted == nextPeriod && timeChangeType == TimeChangeType.Backwards)
        {
            anim.SetBool("NeedsToShrinkToLittle", true);
        }
        else if (periodToGrowToMedium == nextPeriod && timeChangeType == TimeChangeType.Backwards)
        {
            anim.SetBool("NeedsToShrinkToMedium", true);
        }
        else if (periodToGrowToBig == nextPeriod && timeChangeType == TimeChangeType.Forwards)
        {
            anim.SetBool("NeedsSecondGrow", true);
        }

        // Checked apart from growing, so a fall period that is also a growth period still falls.
        if (periodToFall == nextPeriod && timeChangeType == TimeChangeType.Forwards && falls)
        {
            anim.SetTrigger("fall");
        }
        else if (periodToFall == TimeManager.Instance.lastPeriod && timeChangeType == TimeChangeType.Backwards && falls) //This means we will uncurl
        {
            // On rewind, lastPeriod is the period being left, so leaving the fall period backwards
            // reverses the fall.
            anim.SetTrigger("unfall");
        }
    }

}
