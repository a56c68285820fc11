/*
 * Every five seconds, destroys each active GameObject whose Transform sits lower than this
 * object's, checking all Transforms in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class removeOnCollide : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(remove());       
    }

   IEnumerator remove()
    {
        // Runs until this object is destroyed or disabled.
        while (true)
        {
            yield return new WaitForSeconds(5);

            foreach (Transform t in FindObjectsOfType<Transform>())
            {
                if (t.position.y < transform.position.y)
                {
                    Destroy(t.gameObject);
                }
            }
        }
        
    }
}
