using UnityEngine;

public class spin : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns the object 40 degrees per second about its own z axis, regardless of frame rate.
        transform.Rotate(0 * Time.deltaTime, 0 * Time.deltaTime, 40 * Time.deltaTime, Space.Self);
    }
}
