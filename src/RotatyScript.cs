/*
 * Moves an item in step with RotatyController. It subscribes in Start to whichever event the
 * controller's mode selects and unsubscribes in OnDestroy, so the controller must exist at both
 * points.
 */
using UnityEngine;

public class RotatyScript : MonoBehaviour
{
    Vector3 pointA;
    Vector3 pointB;

    void Start()
    {
        pointA = transform.position;
        pointB = transform.position;
        // The bob range is captured once, from the position the item has at Start.
        pointB.y += RotatyController.Instance.bobHeight;

        if (RotatyController.Instance.animationToUseForItems == AnimateType.Bob)
        {
            RotatyController.Instance.BobEvent += BobEvent;
        }
        else
        {
            RotatyController.Instance.SpinEvent += SpinEvent;
        }
    }

    /// <summary>
    /// PingPong over 1 takes two time units to go up and back, so with bobSpeed 1 a full bob lasts
    /// 2 seconds.
    /// </summary>
    void BobEvent(float time)
    {
        // pointB is already bobHeight above pointA, so the lerp factor runs the whole 0 to 1.
        transform.position = Vector3.Lerp(pointA, pointB, Mathf.PingPong(time, 1f));
    }

    void SpinEvent(float deltaTime)
    {
        // Transform.Rotate defaults to local space, so the spin is about the item's own up axis.
        transform.Rotate(new Vector3(0, deltaTime, 0));
    }

    void OnDestroy()
    {
        if (RotatyController.Instance.animationToUseForItems == AnimateType.Bob)
        {
            RotatyController.Instance.BobEvent -= BobEvent;
        }
        else
        {
            RotatyController.Instance.SpinEvent -= SpinEvent;
        }
    }
}
