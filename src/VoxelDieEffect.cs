using UnityEngine;

public class VoxelDieEffect : MonoBehaviour
{
    public TimePeriods periodToDie = TimePeriods.Period4;
}
