/*
 * Works out velocity each physics step as the position change divided by the Time.time elapsed,
 * converted to local space; x holds sideways speed and y forward speed.
 */
using UnityEngine;

public class TransformVelocity : MonoBehaviour
{
    private Vector3 lastPosition;
    private float lastUpdateTime;
    private Vector2 velocity;

    private void FixedUpdate()
    {
        float deltaTime = Time.time - lastUpdateTime;
        Vector3 worldVelocity = (transform.position - lastPosition) / deltaTime;
        Vector3 localVelocity = transform.InverseTransformDirection(worldVelocity);
        velocity = new Vector2(localVelocity.x, localVelocity.z);

        lastPosition = transform.position;
        lastUpdateTime = Time.time;
    }

    public Vector2 GetLocalVelocity()
    {
        return velocity;
    }

}
