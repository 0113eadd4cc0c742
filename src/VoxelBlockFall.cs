/*
 * Makes a block shake, drop under gravity, vanish in a dust burst and later rise back to where it
 * started. A fall starts when the player enters the trigger, or, for forced falls, when time moves
 * forward into a set period. StartFall records the period and position. A delayed coroutine adds a
 * Rigidbody, and a second one polls it until it stops or time runs out, then hides the block.
 * Certain period changes, or the player's death, run MoveToPosition, which removes any Rigidbody,
 * shows the meshes and lerps the block back before clearing the fallen flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VoxelBlockFall : MonoBehaviour
{
    //Shake variables
    bool shaking;

    public float speed = 150.0f;
    /// <summary>
    /// X oscillates at speed and Z at half that, each up to amount away from originalPos.
    /// </summary>
    public float amount = 0.01f;

    Vector3 originalPos;

    public float timeTillFall = 0.5f;
    public float timeToRise = 3f;
    public float timeWeSpendFalling = 2;


    /// <summary>
    /// Set when a fall starts and cleared only once the block has risen back; it gates respawn,
    /// death reset and forced falls.
    /// </summary>
    bool didWeFall;

    public bool forceFall;
    public BoxCollider boxColliderToEnableAndDisable;

    /// <summary>
    /// Cleared by StartFall so repeated player contact cannot restart a fall, and set again when
    /// the block is removed or starts rising.
    /// </summary>
    bool canFallAgain = true;

    TimePeriods periodThatVoxelFell = TimePeriods.None;

    public bool fallsWhenPlayerOnIt = true;
    public TimePeriods periodToForceFall = TimePeriods.None;

    public bool DoesRespawn = true;

    void Start()
    {
        TimeManager.Instance.TimeChanging += TimePeriodChanging;
        if (LevelSpawner.Instance != null)
        {
            LevelSpawner.Instance.PlayerDeath += ResetBlocks;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && canFallAgain && fallsWhenPlayerOnIt)
        {
            Debug.Log("We hit the player start wibbly wobbling");
            StartFall();
        }
    }

    private void OnDestroy()
    {
        TimeManager.Instance.TimeChanging -= TimePeriodChanging;
        if (LevelSpawner.Instance != null)
        {
            LevelSpawner.Instance.PlayerDeath -= ResetBlocks;
        }
    }

    void StartFall()
    {
        didWeFall = true;
        periodThatVoxelFell = TimeManager.Instance.currentPeriod;
        canFallAgain = false;
        StartCoroutine(waitForFallToBeing(timeTillFall));
        // Taken at the start of the fall, this is both the shake centre and the point
        // MoveToPosition returns to.
        originalPos = transform.position;
        shaking = true;
    }

    IEnumerator waitForFallToBeing(float time)
    {
        yield return new WaitForSeconds(time);
        WeCanFallNow();
    }

    void WeCanFallNow()
    {
        // Rotation is frozen so the block drops upright. The small upward velocity means the check
        // waitaLilLonger makes straight away does not see a y velocity of 0.
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        if (rb != null)
        {
            rb.useGravity = true;
            rb.mass = 50;
            rb.constraints = RigidbodyConstraints.FreezeRotation;
            rb.velocity = new Vector3(0, 0.1f, 0);
            shaking = false;
        }


        StartCoroutine(waitaLilLonger(timeWeSpendFalling, rb));
    }

    IEnumerator waitaLilLonger(float time, Rigidbody rb)
    {
        float timePassed = 0;
        // Polls every 0.5 s. With timeWeSpendFalling 2, it checks five times, and the final
        // removal comes about 2.5 s in unless a y velocity of exactly 0 ends it sooner.
        while (timePassed <= time)
        {
            timePassed += 0.5f;
            if (rb != null)
            {

                if (rb.velocity.y == 0)
                {
                    weCanRemoveTheFalling();
                    StopAllCoroutines();
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        weCanRemoveTheFalling();
    }

    void weCanRemoveTheFalling()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            // DestroyImmediate removes the body this frame, whereas Destroy would wait until the
            // end of the frame.
            DestroyImmediate(rb);
        }
        canFallAgain = true;
        Instantiate(Util.getParticlePrefab("BigBrownParticle"), gameObject.transform.position, Quaternion.Euler(-90, 0, 0));

        HideMeshRenderers();
        // The block stays where it landed, invisible and without this collider, until
        // MoveToPosition shows it again.
        boxColliderToEnableAndDisable.enabled = false;
    }

    void HideMeshRenderers()
    {
        MeshRenderer[] mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in mrs)
            mr.enabled = false;
    }
    
    void ShowMeshRenderers()
    {
        MeshRenderer[] mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in mrs)
            mr.enabled = true;
    }

    void Update()
    {
        if (shaking)
        {
            // Y is left as it is; only X and Z swing around originalPos.
            transform.position = new Vector3(Mathf.Sin(Time.time * speed) * amount + originalPos.x, transform.position.y, Mathf.Sin(Time.time * speed / 2) * amount + originalPos.z);
        }
        
    }

    void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
    {
        if (gameObject.GetComponent<VoxelBlock>().Respawns)
        {
            // The enum values are compared as ints, so the block rises in either direction when
            // the next period's value is one below the fall period's.
            if (didWeFall && (int)nextPeriod == ((int)periodThatVoxelFell - 1) && DoesRespawn) //Remember, since we dont increase the time for our business, its always period thay may acrtivate in
            {
                // Cancelling pending fall or removal coroutines keeps them from hiding the block
                // during or after its rise.
                StopAllCoroutines();
                StartCoroutine(MoveToPosition(transform, originalPos, timeToRise));
            }
            else if (didWeFall && nextPeriod == Util.GetPreviousPeriod(periodThatVoxelFell) && timeChangeType == TimeChangeType.Backwards)
            {
                StopAllCoroutines();
                StartCoroutine(MoveToPosition(transform, originalPos, timeToRise));
            }
        }

        // Forced falls trigger only moving forward into the set period, not on rewind, and not
        // while the block is already falling or fallen, so its start point is kept.
        if (forceFall && nextPeriod == periodToForceFall && timeChangeType == TimeChangeType.Forwards && !didWeFall)
        {
            StartFall();
        }
    }

    public IEnumerator MoveToPosition(Transform transform, Vector3 position, float timeToMove)
    {
        Rigidbody rb = this.gameObject.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // A block caught mid-fall loses its body and becomes able to fall again.
            Destroy(rb);
            this.gameObject.GetComponent<BoxCollider>().enabled = true;
            canFallAgain = true;
        }

        shaking = false;
        ShowMeshRenderers();
        var currentPos = transform.position;
        var t = 0f;
        // t grows by deltaTime/timeToMove each frame, so with timeToMove 3 the rise takes about 3
        // s. Lerp clamps t at 1, so the last frame lands exactly on the target position.
        while (t < 1)
        {
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(currentPos, position, t);
            yield return null;
        }
        // Cleared only after the move completes, so a forced fall cannot start again mid-rise.
        didWeFall = false;
        boxColliderToEnableAndDisable.enabled = true;
    }

    private void ResetBlocks()
    {
        // Forced-fall blocks stay down on player death, while others snap back over 0.1 s.
        if (didWeFall && !forceFall)
        {
            StopAllCoroutines();
            StartCoroutine(MoveToPosition(transform, originalPos, .1f));
        }
    }
}
