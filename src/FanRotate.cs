/*
 * Spins the object each fixed step about one local axis picked by the x, y and z flags, turning
 * speedMultiplier degrees per step, and on random steps a random fraction of up to twice that.
 */
using UnityEngine;

public class FanRotate : MonoBehaviour
{
    public float speedMultiplier = 1;
    [Header("Higher value changes speed more often")]
    public float speedRandomizer = 5;
    public bool x;
    public bool y;
    public bool z;

    Vector3 FanRotation;

    void Start()
    {
        
    }

    
    void FixedUpdate()
    {

        // Random.Range with floats spans 1 to 1000, so a speedRandomizer of 5 hits about 4 steps
        // in 999; the scaled axis lasts one step, as the else branch resets it on the next.
        if (Random.Range(1f, 1000f) < speedRandomizer)
        {
            if (x == true)
            {
                FanRotation = new Vector3(1, 0, 0);
            }

            if (y == true)
            {
                FanRotation = new Vector3(0, 1, 0);
            }

            // Checked last, so z wins when several flags are set; with none set the previous axis
            // is kept.
            if (z == true)
            {
                FanRotation = new Vector3(0, 0, 1);
            }

            FanRotation = FanRotation.normalized;
            FanRotation *= Random.Range(0f, 2f);
        }
        else
        {
            if (x == true)
            {
                FanRotation = new Vector3(1, 0, 0);
            }

            if (y == true)
            {
                FanRotation = new Vector3(0, 1, 0);
            }

            if (z == true)
            {
                FanRotation = new Vector3(0, 0, 1);
            }
        }
        transform.Rotate(FanRotation * speedMultiplier);
    }

    void OnValidate()
    {
        if (x == true)
        {
            FanRotation = new Vector3(1, 0, 0);
        }

        if (y == true)
        {
            FanRotation = new Vector3(0, 1, 0);
        }

        if (z == true)
        {
            FanRotation = new Vector3(0, 0, 1);
        }
    }
}
