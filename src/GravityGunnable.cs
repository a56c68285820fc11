/*
 * Marks an object the gravity gun may hold and, at Start, fills in defaults for the beam anchor
 * and outlined renderer, logging an error when none exists.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GravityGunnable : MonoBehaviour
{
    public Transform beamPos;
    [HideInInspector] public Collider[] additionalTransformsWithColliders;
    public Renderer MainMaterialRenderer;

    private void Start()
    {
        // Includes this object's own collider, not only children's.
        additionalTransformsWithColliders = GetComponentsInChildren<Collider>();
        if(!beamPos)
        {
            beamPos = transform;
        }
        if(!MainMaterialRenderer && GetComponent<Renderer>())
        {
            MainMaterialRenderer = GetComponent<Renderer>();
        }
        else if (!MainMaterialRenderer)
        {
            Debug.LogError("Cannot find MainMaterialRenderer in GravityGunnable.cs | " + transform.name);
        }
    }
}
