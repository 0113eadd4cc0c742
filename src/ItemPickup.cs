/*
 * Pickup point holding an item and a taken flag; the player sets the flag on taking it, and each
 * time-period change clears it again.
 */
using UnityEngine;

public class ItemPickup : MonoBehaviour
{
    public InventoryItem itemToGive;
    public bool alreadyTaken;

    void Start()
    {
        TimeManager.Instance.TimeChanging += TimePeriodChanging;
    }

    private void OnDestroy()
    {
        TimeManager.Instance.TimeChanging -= TimePeriodChanging;
    }

    void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
    {
        alreadyTaken = false;
    }
}
