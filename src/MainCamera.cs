/*
 * Moves the camera between a start pose with free look and a fixed pose facing a screen object.
 * The onScreen flag drives Update. When true, the camera moves toward onScreenPos and tilts 10
 * degrees down. When false, it moves back to startPosition, resets its look angles once through
 * OnScreen, and turns with mouse or keyboard input that is held briefly, accelerated and clamped.
 * Pressing E flips the flag only while the screen reports screenUp and the camera rests at one of
 * the two endpoints. Screen and ScreenExit set the flag from outside, and ScreenExit waits
 * exitTime before clearing it.
 */
using UnityEngine;

using System.Collections;
using System;

using UnityEngine.UI;


public class MainCamera : MonoBehaviour
{
    #region Debuggeryy

    [SerializeField] private bool notOnScreen;
    [SerializeField] private bool textOn;

    [SerializeField] public bool onScreen;
    [SerializeField] private bool moving;
    /// <summary>
    /// Set after OnScreen has reset the look angles and cleared whenever the camera is on screen,
    /// so the reset runs once per return trip.
    /// </summary>
    private bool clamped;
    #endregion

    #region SCREEN STUFF BOI

    [SerializeField] private GameObject screen;
    private Vector3 startPosition;
    [SerializeField] private Vector3 onScreenPos;
    #endregion
    #region Camera Vars n shit
    private Vector2 wantedVelocity;

    [SerializeField] private float speed;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float exitTime;

    private ScreenOn screenOn;

    [SerializeField] private RotationDirection rotationDirections;
    [SerializeField] private Vector2 acceleration;
    [SerializeField] private Vector2 sensitivity;

    [SerializeField] private float maxVerticalAngleFromHorizon;
    [SerializeField] private float maxHorizontalAngleFromHorizon;

    [SerializeField] private float inputLagPeriod;

    [SerializeField] RotationChoice rotationChoice;

    private Vector2 velocity;
    private Vector2 rotation;
    private Vector2 lastInputEvent;
    private float inputLagTimer;

    #endregion
    #region Main_Functions
    void Start()
    {
        screen = GameObject.Find("Screen");
        startPosition = this.gameObject.transform.position;
        // Replaces whatever value was set in the Inspector, so the screen pose is fixed here.
        onScreenPos = new Vector3(0.32f, 2.23f, -7.5f);
    }
    /// <summary>
    /// Does nothing unless the Screen object's ScreenOn component reports screenUp.
    /// </summary>
    public void Screen()
    {
        if (screen.GetComponent<ScreenOn>().screenUp)
        {
            onScreen = true;
            notOnScreen = true;
        }
    }
    /// <summary>
    /// notOnScreen clears at once, while onScreen stays true for exitTime seconds, so the camera
    /// keeps its screen pose until Waiter ends.
    /// </summary>
    public void ScreenExit()
    {
        notOnScreen = false;
        StartCoroutine(Waiter(exitTime));
    }
    IEnumerator Waiter(float time)
    {
        yield return new WaitForSeconds(time);
        onScreen = false;
    }
    /// <summary>
    /// localEulerAngles come back in 0 to 360, so values of 180 or more are shifted to negative
    /// before clamping, e.g. 350 becomes -10 and then stays within the vertical limit.
    /// </summary>
    private void OnEnable()
    {
        velocity = Vector2.zero;
        inputLagTimer = 0f;
        lastInputEvent = Vector2.zero;
        Vector3 euler = transform.localEulerAngles;
        if (euler.x >= 180f)
            euler.x -= 360f;
        if (euler.y >= 180f)
            euler.y -= 360f;
        euler.x = ClampVerticalAngle(euler.x);
        euler.y = ClampHorizontalAngle(euler.y);
        transform.localEulerAngles = euler;
        rotation = new Vector2(euler.y, euler.x);
    }

    /// <summary>
    /// Same conversion as OnEnable, but ClampOnScreen turns both angles to 0, so look input starts
    /// again from a level, forward view.
    /// </summary>
    void OnScreen()
    {
        // reset 'lag' stuff
        velocity = Vector2.zero;
        inputLagTimer = 0f;
        lastInputEvent = Vector2.zero;

        // factor current rotation angles
        Vector3 euler = transform.localEulerAngles;
        if (euler.x >= 180f) euler.x -= 360f;
        if (euler.y >= 180f) euler.y -= 360f;
        euler.x = ClampOnScreen(euler.x);
        euler.y = ClampOnScreen(euler.y);
        transform.localEulerAngles = euler;
        rotation = new Vector2(euler.y, euler.x);

        clamped = true;
    }

    private float ClampVerticalAngle(float angle)
    {
        return Mathf.Clamp(angle, -maxVerticalAngleFromHorizon, maxVerticalAngleFromHorizon);
    }
    private float ClampHorizontalAngle(float angle)
    {
        return Mathf.Clamp(angle, -maxHorizontalAngleFromHorizon, maxHorizontalAngleFromHorizon);
    }

    /// <summary>
    /// Lerp with t = 1 returns the end value, so this returns 0 for any angle.
    /// </summary>
    float ClampOnScreen(float angle)
    {
        return Mathf.Lerp(angle, 0f, 1f);
    }

    /// <summary>
    /// Holds the last non-zero input until inputLagPeriod passes with no new input, e.g. with a
    /// period of 0.1 a stopped mouse keeps its previous value for up to 0.1 s, then returns zero.
    /// </summary>
    private Vector2 GetInput()
    {
        // update the input lag timer
        inputLagTimer += Time.deltaTime;
        // query mouse axis unless keyboard is chosen
        if ((rotationChoice & RotationChoice.Keyboard) == 0)
        {
            Vector2 keysInput = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            if (!Mathf.Approximately(0f, keysInput.x) ||
                !Mathf.Approximately(0f, keysInput.y) ||
                inputLagTimer >= inputLagPeriod)
            {
                lastInputEvent = keysInput;
                inputLagTimer = 0f;
            }
        }
        // query keyboard axis unless mouse is chosen
        if ((rotationChoice & RotationChoice.Mouse) == 0)
        {
            // Checked after the mouse, so when both sources are enabled a non-zero keyboard value
            // replaces the mouse value for that frame.
            Vector2 joystickInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            if (!Mathf.Approximately(0f, joystickInput.x) ||
                !Mathf.Approximately(0f, joystickInput.y) ||
                inputLagTimer >= inputLagPeriod)
            {
                lastInputEvent = joystickInput;
                inputLagTimer = 0f;
            }
        }
        // return the "lagged" input
        return lastInputEvent;
    }

    /// <summary>
    /// Sets onScreen after the given delay, as the counterpart of Waiter.
    /// </summary>
    IEnumerator Moving(float time)
    {
        yield return new WaitForSeconds(time);
        onScreen = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E) && screen.GetComponent<ScreenOn>().screenUp)
        {
            // Exact position equality means the toggle is ignored while the camera is still moving
            // between the two poses.
            if (this.transform.position == startPosition || this.transform.position == onScreenPos)
            {
                if (onScreen)
                {
                    onScreen = false;
                }
                else onScreen = true;
            }
        }

        if (onScreen == false)
        {
            transform.position = Vector3.MoveTowards(transform.position, startPosition, speed * Time.deltaTime);
            if (clamped == false)
            {
                OnScreen();
            }
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, 0f, 0f), Time.deltaTime * rotationSpeed);
        }
        if (onScreen == true)
        {

            clamped = false;

            transform.position = Vector3.MoveTowards(transform.position, onScreenPos, speed * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(10f, 0f, 0f), Time.deltaTime * rotationSpeed);


        }
        else
        {
            // retrieve input and apply sensitivity
            wantedVelocity = GetInput() * sensitivity;

            // disable movement in any direction
            if ((rotationDirections & RotationDirection.Horizontal) == 0)
            {
                // A direction whose flag is clear has its wanted velocity zeroed, so velocity
                // eases down to zero on that axis.
                wantedVelocity.x = 0f;
            }
            if ((rotationDirections & RotationDirection.Vertical) == 0)
            {
                wantedVelocity.y = 0f;
            }

            // apply acceleration
            velocity = new Vector2(
                Mathf.MoveTowards(velocity.x, wantedVelocity.x, acceleration.x * Time.deltaTime),
                Mathf.MoveTowards(velocity.y, wantedVelocity.y, acceleration.y * Time.deltaTime)
            );

            // concatenate velocity
            rotation += velocity * Time.deltaTime;

            // clamp vertical rotation
            rotation.y = ClampVerticalAngle(rotation.y);

            // rotation.x holds yaw and rotation.y holds pitch, which is why they swap places when
            // written to the euler angles below.
            rotation.x = ClampHorizontalAngle(rotation.x);

            // convert rotation vector into camera euler angle
            transform.localEulerAngles = new Vector3(rotation.y, rotation.x, 0);


        }

    }
    #endregion

    public void SetTextOn(bool b) { textOn = b; }


    #region Enum Stuff
    /// <summary>
    /// None reads both mouse and keyboard, Mouse skips the keyboard, and Keyboard skips the mouse.
    /// </summary>
    public enum RotationChoice
    {
        None = 0, Mouse = 1, Keyboard = 2,
    }

    /// <summary>
    /// Flags, so Horizontal | Vertical (3) allows both axes and None blocks all look input.
    /// </summary>
    [Flags]
    public enum RotationDirection
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
    }
    #endregion
}
