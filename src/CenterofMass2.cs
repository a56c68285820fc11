/*
 * Sets the Rigidbody's local center of mass to com2 every frame and, when selected, draws a small
 * yellow sphere at that point in world space.
 */
using UnityEngine;

public class CenterofMass2 : MonoBehaviour
{
    public Vector3 com2;

    public Rigidbody r;

    void Start()
    {
        r = GetComponent<Rigidbody>();
    }


    void Update()
    {
        r.centerOfMass = com2;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + transform.rotation * com2, 0.01f);
    }
}
