using UnityEngine;

public class PropRandomizeRotation : MonoBehaviour
{

    [SerializeField] float maxRotation;

    // Start is called before the first frame update
    void Start()
    {
        // Turns around the Y axis only, once. A maxRotation of 30 gives an angle from -30 to 30
        // degrees.
        Vector3 vec = new Vector3(0, Random.Range(-maxRotation, maxRotation), 0);
        gameObject.transform.Rotate(vec);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
