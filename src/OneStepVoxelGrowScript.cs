using UnityEngine;

/// <summary>
/// Plant that grows one step a period after planting and optionally plays die/undie animations.
/// </summary>
public class OneStepVoxelGrowScript : MonoBehaviour
{

    private TimePeriods periodPlanted;
    private TimePeriods periodToGrow;
    private TimePeriods periodToDie;

    private Animator anim;

    public bool useDieAnimTriggers = true;
    void Start()
    {
        TimeManager.Instance.TimeChanging += TimePeriodChanging;
        periodPlanted = TimeManager.Instance.currentPeriod;
        // Requires a VoxelDieEffect on the same object, or Start throws.
        periodToDie = GetComponent<VoxelDieEffect>().periodToDie;

        anim = GetComponent<Animator>();
        if (anim == null)
            Debug.LogError("HELPME i have no animator something is wrong!!!!!!!!!!! ;( ");

        // This assumes the period we will grow at is in the future! Not the past, which would in invert the order (that doesnt make sense as you move backwards to grow?)
        periodToGrow = Util.getPeriodAfterThisOne(periodPlanted);
    }

    private void OnDestroy()
    {
        TimeManager.Instance.TimeChanging -= TimePeriodChanging;
    }

    /// <summary>
    /// The branches are exclusive, so if the grow and die periods coincide only "grow" fires.
    /// </summary>
    void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
    {
        // We reach a period that lets us grow!
        if (periodToGrow == nextPeriod && timeChangeType == TimeChangeType.Forwards)
        {
            anim.SetTrigger("grow");
        }
        // We reach we period we were planted in!
        else if (periodPlanted == nextPeriod && timeChangeType == TimeChangeType.Backwards)
        {
            anim.SetTrigger("shrink");
        }
        // We reach the period we will die forwards
        else if (periodToDie == nextPeriod && timeChangeType == TimeChangeType.Forwards && useDieAnimTriggers)
        {
            anim.SetTrigger("die");
        }
        // We reach the period we will die backwards
        else if (periodToDie == TimeManager.Instance.lastPeriod && timeChangeType == TimeChangeType.Backwards && useDieAnimTriggers)
        {
            anim.SetTrigger("undie");
        }
    }
}
