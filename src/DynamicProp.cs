/*
 * Keeps a prop's Rigidbody fully frozen from Start until PostGeneration releases it, while
 * PreGeneration does nothing.
 */
using UnityEngine;

public class DynamicProp : PropUtility
{
    protected override void Start()
    {
        base.Start();
        Freeze(true);
    }

    public override void PreGeneration()
    {
        return;
    }

    public override void PostGeneration()
    {
        Freeze(false);
    }

    /// <summary>
    /// Without a Rigidbody this does nothing; true locks every position and rotation axis, false
    /// clears all constraints.
    /// </summary>
    void Freeze(bool b)
    {
        if(GetComponent<Rigidbody>())
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if(b)
            {
                rb.constraints = RigidbodyConstraints.FreezeAll;//freezes all position and rotation
            }
            else
            {
                rb.constraints = RigidbodyConstraints.None;
            }
        }
    }
}
