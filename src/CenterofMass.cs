using UnityEngine;

// The class that sets the center of mass.
public class CenterOfMass : MonoBehaviour
{

    public Transform com_transform; // The place where the user puts a game object.
    Vector3 com;     // The variable that stores center of mass.
    public Rigidbody rb;      // Rigidbody variable.

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();                   // Sets the rb as attached rigidbody.
        // com is still zero here, so until the first FixedUpdate the centre of mass sits at the
        // body's local origin.
        rb.centerOfMass = com; // Sets the value of "com" variable to the center of mass.
    }

    void FixedUpdate()
    {
        // localPosition is in the parent's space, so this only matches the body's local space when
        // com_transform is a direct child.
        com = com_transform.localPosition;   // Gets the certain value when the game object is in certain position.
        rb.centerOfMass = com;               // Sets the value of "com" variable to center of mass.

        print(com);
    }
}
