/*
 * Stores the latest velocity, yaw and camera pitch passed in by callers and applies them every
 * FixedUpdate until they are replaced. Movement uses MovePosition, yaw rotates the rigidbody, and
 * pitch accumulates into a camera angle clamped to plus or minus 85 degrees. Jumps add upward
 * force to the rigidbody.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMotor : MonoBehaviour
{
    private Camera cam;
    Rigidbody rb;

    private Vector3 velocity = Vector3.zero;
    private Vector3 rotation = Vector3.zero;
    private float cameraRotationX = 0f;

    /// <summary>
    /// Accumulated camera pitch in degrees, kept inside the cameraRotationLimit range.
    /// </summary>
    private float currentCameraRotation = 0f;

    private float cameraRotationLimit = 85f;

    bool DoubleTrigger;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.drag = 0;

        cam = GetComponentInChildren<Camera>();
    }

    public void Move(Vector3 _velocity)
    {
        velocity = _velocity;
    }

    public void Rotate(Vector3 _rotation)
    {
        rotation = _rotation;
    }

    public void RotateCamera(float _cameraRotationX)
    {
        cameraRotationX = _cameraRotationX;
    }

    //Run viry fixedupdate
    void FixedUpdate()
    {
        PerformMovement();
        PerformRotation();
        PerformCameraRotation();
    }

    void PerformMovement()
    {
        if (velocity != Vector3.zero)
        {
            // With a 0.02 s physics step, a speed of 5 moves the body 0.1 units per step.
            rb.MovePosition(rb.position + velocity * Time.fixedDeltaTime);
        }
    }

    void PerformRotation()
    {
        rb.MoveRotation(rb.rotation * Quaternion.Euler(rotation));
    }

    void PerformCameraRotation()
    {
        // Subtracting means positive mouse Y tilts the camera up. Starting at 80 with an input of
        // -10 gives 90, which the clamp cuts to 85.
        currentCameraRotation -= cameraRotationX;
        currentCameraRotation = Mathf.Clamp(currentCameraRotation, -cameraRotationLimit, cameraRotationLimit);

        cam.transform.localEulerAngles = new Vector3(currentCameraRotation, 0f, 0f);
    }

    public void PerformJump(float _jumpForce)
    {
        // Uses the default continuous force mode; a jumpForce of 3 gives an upward force of 270.
        rb.AddForce(new Vector3(0, _jumpForce * 90f, 0));
    }

    public void PerformMushroomJump(float _jumpForce, float maxVelocity)
    {
        // Velocity is zeroed first so the impulse doesn't add to an ongoing fall.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.AddForce(new Vector3(0, _jumpForce * 8.5f, 0), ForceMode.Impulse);
    }

    float LongWayVelocity(float dist)
    {
        int Vel = 1;
        float Time = 0;
        while (dist > 9.8f * Vel)
        {
            dist -= 9.8f * Vel;
            Vel++;
            Time++;
        }
        Time += (dist / (9.8f) * Vel);
        return Time;
    }
}
