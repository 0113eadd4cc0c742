/*
 * Raises one per-frame event for all bobbing or spinning items as a singleton, and picks which
 * event to raise from animationToUseForItems on every frame.
 */
using UnityEngine;

public class RotatyController : MonoBehaviour
{
    private static RotatyController instance;
    public static RotatyController Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void BobEventAction(float time);
    public delegate void SpinEventAction(float deltaTime);

    public event BobEventAction BobEvent;
    public event SpinEventAction SpinEvent;


    public AnimateType animationToUseForItems;

    public float spinSpeed = 5f;
    public float bobHeight = 0.25f;
    public float bobSpeed = 1;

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

    void Update()
    {
        // Items choose their event once, in Start, so changing the mode afterwards changes which
        // event is raised but not which one they listen to.
        if (Instance.animationToUseForItems == AnimateType.Bob)
        {
            if (BobEvent != null)
            {
                // Bob passes an absolute phase, Time.time times bobSpeed, while Spin passes this
                // frame's angle in degrees, so spinSpeed is degrees per second.
                BobEvent(Time.time * bobSpeed);
            }
        }
        else
        {
            if (SpinEvent != null)
            {
                SpinEvent(Time.deltaTime * spinSpeed);
            }
        }
    }
}
