/*
 * Drives a plant's Animator from time changes. Every forward change fires "grow" and every
 * backward change fires "shrink". Entering or leaving the death period also fires "die" or "undie"
 * when useDieAnimTriggers is set. Start subscribes to TimeManager, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class MultiStepGrowVoxelScript : MonoBehaviour {
	private TimePeriods periodPlanted;
	private TimePeriods periodToGrow;
    private TimePeriods periodToDie;

	private Animator anim;
	public bool useDieAnimTriggers = true;

	void Start () 
	{
		// Unlike the block scripts, nothing is replayed here, so no trigger fires until the first
		// time change.
		TimeManager.Instance.TimeChanging += TimePeriodChanging;
		periodPlanted = TimeManager.Instance.currentPeriod;

		// Needs a VoxelDieEffect on the same GameObject.
		periodToDie = GetComponent<VoxelDieEffect>().periodToDie;
		anim = GetComponent<Animator>();
		if(anim == null)
		{
			Debug.LogError("HELPME i have no animator something is wrong!!!!!!!!!!! ;( ");
		}
	}


	void OnDestroy()
	{
		TimeManager.Instance.TimeChanging -= TimePeriodChanging;
	}

	void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
	{
		if(timeChangeType == TimeChangeType.Forwards)
		{
			anim.SetTrigger("grow");
		}
		else if(timeChangeType == TimeChangeType.Backwards)
		{
			anim.SetTrigger("shrink");
		}

		if(periodToDie == nextPeriod && timeChangeType == TimeChangeType.Forwards && useDieAnimTriggers == true)
		{
			anim.SetTrigger("die");
			
		}
		else if(periodToDie == TimeManager.Instance.lastPeriod && timeChangeType == TimeChangeType.Backwards && useDieAnimTriggers == true)
		{
			anim.SetTrigger("undie");
		}
	}
}
