/*
 * Turns input into movement, yaw, pitch and jumps each frame and hands them to PlayerMotor, which
 * applies them in FixedUpdate. Grounded state comes from trigger callbacks and ignores triggers
 * tagged Player or DontCollide on entering and staying. While airborne it measures how far the
 * player has fallen since the last moment of near-zero vertical speed. With the escape menu open
 * or the level finished, all motor inputs are set to zero. Sensitivity and FOV load from
 * PlayerPrefs, and sensitivity reloads when MainMenuManagerUI raises MouseSensitivityUpdated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(PlayerMotor))]
public class PlayerController : MonoBehaviour
{
    PlayerMotor motor;

    public Camera playerCam;

    /// <summary>
    /// Units per second; the motor scales this by the physics step length.
    /// </summary>
    [SerializeField]
    private float speed = 5f;
    [SerializeField]
    private float sprintSpeed = 7.5f;

    /// <summary>
    /// PlayerMotor multiplies this by 90 before applying it as a force, so 3 becomes an upward
    /// force of 270.
    /// </summary>
    [SerializeField]
    private float jumpForce = 3f;
    [SerializeField]
    private float mouseSensitivity = 4f;

    bool isGrounded = true;

    /// <summary>
    /// Cleared while a footstep coroutine waits, so at most one footstep sound plays per interval.
    /// </summary>
    bool canDoFootstep = true;

    float FOV = 60;

    /// <summary>
    /// Height the current fall is measured from; AirPosDif is that height minus the current height,
    /// so it is positive after dropping.
    /// </summary>
    float AirStartPos;
    public float AirPosDif;

    void Start()
    {
        motor = GetComponent<PlayerMotor>();

        // Until these settings are saved, sensitivity and FOV keep their field defaults.
        mouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity", mouseSensitivity);
        FOV = PlayerPrefs.GetFloat("MouseFOV", FOV);

        if (playerCam != null)
        {
            playerCam.fieldOfView = FOV;
        }

        if (MainMenuManagerUI.Instance != null)
        {
            MainMenuManagerUI.Instance.MouseSensitivityUpdated += MouseSensitivityUpdated;
        }
    }

    void MouseSensitivityUpdated()
    {
        // Reads the saved value; with no saved key, PlayerPrefs.GetFloat returns 0.
        mouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity");
        Debug.Log("Mouse Sensitivity Updated To: " + mouseSensitivity);
    }

    private void OnDestroy()
    {
        if (MainMenuManagerUI.Instance != null)
        {
            MainMenuManagerUI.Instance.MouseSensitivityUpdated -= MouseSensitivityUpdated;
        }
    }

    void Update()
    {
        // The freeze applies only when the level started properly; otherwise input is processed
        // even with the menu open.
        if (!LevelSpawner.Instance.didntStartLevelProperly)
        {
            if (MainMenuManagerUI.Instance.escapeMenuActive || LevelSpawner.Instance.levelFinished)
            {
                // The motor keeps applying its last values every physics step, so they must be
                // zeroed here, not merely left unset.
                motor.Move(Vector3.zero);
                motor.Rotate(Vector3.zero);
                motor.RotateCamera(0);
                return;
            }
        }


        if (!isGrounded)
        {
            // While vertical speed is within plus or minus 0.5, as near the top of a jump, the
            // start height is reset. For example, a peak at y 10 and a current y of 4 give
            // AirPosDif 6.
            if (gameObject.GetComponent<Rigidbody>().velocity.y < 0.5)
            {
                if (gameObject.GetComponent<Rigidbody>().velocity.y > -0.5)
                {
                    AirStartPos = transform.localPosition.y;
                }
            }
            AirPosDif = AirStartPos - transform.localPosition.y;
        }

        CalculateMovement();
        CalculateRotation();
        CalculateCameraRotation();
        CalculateJump();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any other trigger contact counts as ground and resets the fall measurement.
        if (other.CompareTag("Player") || other.CompareTag("DontCollide"))
            return;

        isGrounded = true;
        AirStartPos = 0;
        AirPosDif = 0;
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving any trigger marks the player airborne and starts measuring from the current
        // height; OnTriggerStay restores grounded while another qualifying trigger still overlaps.
        isGrounded = false;
        AirStartPos = transform.localPosition.y;
    }

    private void OnTriggerStay(Collider other)
    {
        // Player and DontCollide triggers don't keep the player grounded.
        if (other.CompareTag("Player") || other.CompareTag("DontCollide"))
            return;

        isGrounded = true;
    }

    void CalculateJump()
    {
        //Jump
        if (InputManager.Instance.CheckKeyDown("Jump"))
        {
            if (isGrounded)
            {
                motor.PerformJump(jumpForce);
            }
        }
    }

    /// <summary>
    /// Key1 gives -1 and Key2 gives +1; holding both, or neither, gives 0.
    /// </summary>
    float getAxis(string Key1, string Key2)
    {
        float vector = 0;
        if (InputManager.Instance.CheckKeyPressed(Key1))
        {
            vector -= 1;
        }
        if (InputManager.Instance.CheckKeyPressed(Key2))
        {
            vector += 1;
        }
        return vector;
    }

    //Calculation of movement velocity
    void CalculateMovement()
    {
        //Get Horizontal or vertical movment as a value between -1 and 1, which is multiplied by speed to give the velcoty vector
        float _xMov = getAxis("Move Left", "Move Right");
        float _zMov = getAxis("Move Backward", "Move Forward");

        Vector3 _movHorizontal = transform.right * _xMov;
        Vector3 _movVertical = transform.forward * _zMov;

        Vector3 _velocity;

        bool sprinting = false;

        if (InputManager.Instance.CheckKeyPressed("Sprint"))
        {
            // sprinting selects the shorter 0.3 s footstep interval.
            sprinting = true;

            // Normalising keeps diagonals from being faster: forward plus right gives length 1,
            // times 7.5. A zero vector stays zero.
            _velocity = (_movHorizontal + _movVertical).normalized * sprintSpeed;
        }
        else
        {
            _velocity = (_movHorizontal + _movVertical).normalized * speed;
        }


        // A footstep starts only when moving, grounded and past the previous interval.
        if (_velocity != Vector3.zero && canDoFootstep && isGrounded)
        {
            if (sprinting)
            {
                StartCoroutine(footstep(0.3f));
            }
            else
            {
                StartCoroutine(footstep(0.4f));
            }
        }

        //Apply movement
        if (isGrounded)
        {
            motor.Move(_velocity);
        }
        else
        {
            // In the air, movement runs at two thirds of speed, so 5 becomes about 3.33.
            motor.Move(_velocity / 1.5f);
        }
    }

    IEnumerator footstep(float length)
    {
        canDoFootstep = false;
        AudioManager.Instance.SpawnFootstepSound();
        yield return new WaitForSeconds(length);
        canDoFootstep = true;
    }

    //Calculate the rotation as a 3d vector. Mainly used to rotate torwards the player's rotation.
    void CalculateRotation()
    {
        // Raw mouse delta times sensitivity becomes the yaw in degrees that the motor applies on
        // each physics step until the next update.
        float _yRot = Input.GetAxisRaw("Mouse X");

        Vector3 _rotation = new Vector3(0, _yRot, 0) * mouseSensitivity;

        motor.Rotate(_rotation);
    }

    //Calculate the camera rotation as a 3d vector. Mainly used to rotate torwards the cameras view.
    void CalculateCameraRotation()
    {
        float _xRot = Input.GetAxisRaw("Mouse Y");

        float _cameraRotationx = _xRot * mouseSensitivity;

        motor.RotateCamera(_cameraRotationx);
    }
}
