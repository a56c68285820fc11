/*
 * Each frame turns the object to face directly away from the Player-tagged object, then adds the
 * rotation Euler offset in local space.
 */
using UnityEngine;

public class EyeSpinning : MonoBehaviour
{
    public GameObject target;
    public Vector3 rotation;

    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        transform.forward = transform.position - target.transform.position;

        transform.Rotate(rotation);
    }
}
