/*
 * Moves the character each physics step relative to the camera's flat facing and feeds its local
 * velocity to the animator. While sprint is held and local speed on either axis exceeds 1, aim
 * rotation is turned off, the body turns toward the movement, the rig, aim, laser and grenade
 * trajectory are hidden and a speed bonus is added. Otherwise these are restored, and the laser
 * ray comes back once after a 0.2 s wait. When not grounded, a fixed downward value replaces the
 * vertical movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float sprintSpeedBonus = 3f;
    [SerializeField] private float sprintRotateSpeed = 1f;

    private Camera mainCamera;
    private Animator anim;
    private TransformVelocity transformVelocity;

    private PlayerControls playerControls;

    private AimRotation aimRotation;
    private CharacterController characterController;
    private GunLaser gunLaser;

    private float sprintBonus;

    private RigControl rigControl;

    private bool laserActivatedAfterSprint;

    private void Start()
    {
        mainCamera = Camera.main;
        rigControl = GetComponentInChildren<RigControl>();
        aimRotation = GetComponent<AimRotation>();
        characterController = GetComponentInParent<CharacterController>();
        transformVelocity = GetComponent<TransformVelocity>();
        anim = GetComponentInChildren<Animator>();
        gunLaser = GetComponentInChildren<GunLaser>();
    }

    /// <summary>
    /// PlayerControls is created here because OnEnable, which enables it, runs before Start.
    /// </summary>
    private void Awake()
    {
        playerControls = new PlayerControls();
        mainCamera = Camera.main;
    }

    void OnEnable()
    {
        playerControls.Enable();
    }

    void OnDisable()
    {
        playerControls.Disable();
    }

    void FixedUpdate()
    {
        Vector3 movementDirection = GetMovementDirection();
        // TransformVelocity returns a Vector2 of sideways (x) and forward (y) speed, widened here
        // with z 0; its components can be NaN, for instance when no time passed between its steps.
        Vector3 localVelocity = transformVelocity.GetLocalVelocity();

        if (float.IsNaN(localVelocity.x))
        {
            localVelocity.x = 0;
        }

        if (float.IsNaN(localVelocity.y))
        {
            localVelocity.y = 0;
        }

        // Damped over 1 s so the blend tree eases between speeds instead of snapping.
        anim.SetFloat("VelocityX", localVelocity.x, 1f, Time.smoothDeltaTime * 5);
        anim.SetFloat("VelocityZ", localVelocity.y, 1f,  Time.smoothDeltaTime * 5);
        anim.SetBool("DirectionalSprint", true);


        DirectionalSprint(localVelocity, movementDirection);

        if (!characterController.isGrounded)
        {
            // Applied before scaling by speed, so the fall rate grows with speed: at moveSpeed 5
            // and no sprint it is 5 × 9.82 ≈ 49 units per second.
            movementDirection.y = -9.82f;
        }

        // Inside FixedUpdate, Time.deltaTime gives the fixed step length.
        characterController.Move(movementDirection * (moveSpeed + sprintBonus) * Time.deltaTime);
    }

    private void DirectionalSprint(Vector3 localVelocity, Vector3 movementDirection)
    {
        if (playerControls.Player.Sprint.IsPressed())
        {
            // Sprint starts only when local speed on some axis exceeds 1 unit per second, so
            // pressing sprint while standing still does nothing.
            if (localVelocity.y > 1f || localVelocity.y < -1f || localVelocity.x > 1f || localVelocity.x < -1f)
            {
                laserActivatedAfterSprint = false;

                aimRotation.enabled = false;
                sprintBonus = sprintSpeedBonus;  
                
                // The direction still has y 0 here, since gravity is added only after this call.
                movementDirection.Normalize();

                // The turn is capped at sprintRotateSpeed radians per second: at 1 and a 0.02 s
                // step, at most 0.02 radians each step.
                float rotateStep = sprintRotateSpeed * Time.deltaTime;
                Vector3 rotationVector = Vector3.RotateTowards(transform.forward, movementDirection, rotateStep, 0.0f);
                transform.rotation = Quaternion.LookRotation(rotationVector);
                
                anim.SetBool("Sprint", true);

                rigControl.RigOff();

                rigControl.AimOff();
                

                gunLaser.gameObject.SetActive(false);
                gunLaser.hideRay();

                if (GetComponentInChildren<GrenadeThrowing>())
                {
                    GetComponentInChildren<GrenadeThrowing>().hideTrajectory();
                }
                // Returning skips the restore code below, which runs only when not sprinting.
                return;
            }
        }
        aimRotation.enabled = true;
        sprintBonus = 0;

        // The Sprint bool is still true only on the first step after sprinting, so the rig and aim
        // are turned back on once.
        if (anim.GetBool("Sprint")==true)
        {
            rigControl.RigOn();

            rigControl.AimOn();

            
        }

        anim.SetBool("Sprint", false);
        gunLaser.gameObject.SetActive(true);

        if (GetComponentInChildren<GrenadeThrowing>())
        {
            GetComponentInChildren<GrenadeThrowing>().showTrajectory();
        }

        // The flag starts false and is cleared while sprinting, so the delayed ray runs once per
        // sprint end and once at the first non-sprint step.
        if (!laserActivatedAfterSprint)
        {
            StartCoroutine(waitforray());
        }

    }

    IEnumerator waitforray()
    {

        // Set before the wait so later steps during the 0.2 s start no second coroutine.
        laserActivatedAfterSprint = true;
        yield return new WaitForSeconds(0.2f);
        gunLaser.showRay();
    }

    private Vector3 GetMovementDirection()
    {
        float horizontalInput = playerControls.Player.Movement.ReadValue<Vector2>().x;
        float verticalInput = playerControls.Player.Movement.ReadValue<Vector2>().y;
        Vector3 camForward = mainCamera.transform.forward;
        camForward.y = 0.0f;
        camForward = camForward.normalized;
        // camForward turned 90° clockwise about the up axis: forward (0, 0, 1) gives right (1, 0,
        // 0).
        Vector3 camRight = new Vector3(camForward.z, 0.0f, -camForward.x);
        // Normalized so diagonal input is no faster than straight input.
        return (horizontalInput * camRight + verticalInput * camForward).normalized;
    }


}
