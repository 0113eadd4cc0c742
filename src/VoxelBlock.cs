/*
 * Sets up a level block at startup. It can turn the model by a random multiple of 90 degrees, and
 * when canFall is set it adds a VoxelBlockFall and copies the fall settings onto it.
 */
using UnityEngine;

public class VoxelBlock : MonoBehaviour {

    public VoxelBlockType BlockType = VoxelBlockType.Grass;
    public Transform model;

    public bool rotateToRandom90Degree = true;

    public bool canFall;
    public bool fallsWhenPlayerOnIt = true;
    public TimePeriods periodToForceFall = TimePeriods.None;
    public bool forceFall;
    public bool Respawns = true;
    public BoxCollider boxColliderToEnableAndDisable;

    public bool ManMade = true;

    public void Start()
    {
        if (rotateToRandom90Degree)
        {
            // Integer Random.Range excludes its upper bound, so rotNum is 1 to 3 and the turn is
            // 90, 180 or 270 degrees.
            int rotNum = Random.Range(1, 4);
            model.transform.Rotate(new Vector3(0, rotNum * 90, 0));
        }

        if (canFall)
        {
            VoxelBlockFall vbf = gameObject.AddComponent<VoxelBlockFall>();
            vbf.forceFall = forceFall;
            vbf.fallsWhenPlayerOnIt = fallsWhenPlayerOnIt;
            vbf.periodToForceFall = periodToForceFall;
            vbf.boxColliderToEnableAndDisable = boxColliderToEnableAndDisable;
        }
    }

    void ResetLevel()
    {
        gameObject.GetComponent<VoxelBlockFall>().StopAllCoroutines();
    }
}
