/*
 * Moves a CharacterController across the ground relative to the main camera and spins a child boom
 * arm with Q and E. Each frame the raw axes are normalized, mapped onto the flattened camera
 * forward and right, and scaled by speed and frame time.
 */
using UnityEngine;

public class TestPlayerMovement : MonoBehaviour
{
    [SerializeField]
    float speed, RotationSpeed;
    Vector3 input;
    CharacterController c;
    Vector3 camForwardRaw, camRightRaw;

    Transform BoomArm;
    float Rotation;

    // Start is called before the first frame update
    void Start()
    {
        c = GetComponent<CharacterController>();
        BoomArm = transform.Find("CameraBoomArm");

        
    }

    // Update is called once per frame
    void Update()
    {
        input = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        // Normalizing keeps diagonal input, e.g. (1,0,1), at length one instead of about 1.41.
        input = input.normalized;

        camForwardRaw = Camera.main.transform.forward;
        camRightRaw = Camera.main.transform.right;

        // Zeroing y before normalizing keeps a tilted camera from pushing movement up or down.
        camForwardRaw.y = 0;
        camForwardRaw = camForwardRaw.normalized;
        camRightRaw = camRightRaw.normalized;

        Vector3 LF = camForwardRaw;
        Vector3 RR = camRightRaw;

        LF = camForwardRaw * input.z;
        RR *= input.x;

        Vector3 Final = LF + RR;

        c.Move((Final) * speed * Time.deltaTime);



        if (Input.GetKey(KeyCode.Q))
        {
            Rotation = RotationSpeed;

        }

        if (Input.GetKey(KeyCode.E))
        {
            Rotation = -RotationSpeed;
        }

        // With both keys held, E wins because its assignment runs after Q's.
        if (!Input.GetKey(KeyCode.E) && !Input.GetKey(KeyCode.Q))        
        {
            Rotation = 0;
        }

        
        BoomArm.transform.Rotate(0, Rotation * Time.deltaTime, 0);



        
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, camForwardRaw + transform.position);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, camRightRaw + transform.position);
    }
}
