/*
 * Reveals a screen mesh. The mesh starts hidden and flattened to zero depth. After its delay,
 * Waiter shows the mesh, sets the main camera's onScreen flag, and starts the small screen's own
 * Waiter. It then grows the mesh's z scale back to its starting value before swapping to the
 * second material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenOn : MonoBehaviour
{
    [SerializeField]
    public float waitTime;
    [SerializeField]
    private MeshRenderer m_renderer;
    GameObject mainCamera;
    public bool screenUp;

    [Header ("Scaling thing")] 
    Vector3 startScale;
    Vector3 currScale;
    float testZ;
    [SerializeField]
    float increaseAmount;
    [SerializeField]
    List<Material> materials;


    private void Start()
    {
        m_renderer.enabled = false;
        mainCamera = GameObject.Find("Main_Camera");
        startScale = transform.localScale;
        // Z is set to 0 so ScaleRoutine can grow the depth from nothing, while startScale keeps
        // the target.
        currScale = new Vector3(transform.localScale.x,transform.localScale.y, 0);
        transform.localScale = currScale;
        m_renderer.material = materials[0];
    }

    public IEnumerator Waiter(float time)
    {
        yield return new WaitForSeconds(time);
        screenUp = true;
        m_renderer.enabled = true;
        mainCamera.GetComponent<MainCamera>().onScreen = true;
        StartCoroutine(ScaleRoutine());
        ScreenOnSmallScreen smallScreen = FindObjectOfType<ScreenOnSmallScreen>();
        smallScreen.StartCoroutine(smallScreen.Waiter(smallScreen.waitTime));

    }

    IEnumerator ScaleRoutine()
    {
        // The loop uses <=, so it runs one step past startScale.z and the check below snaps the
        // scale back. For example, a target of 1 with steps of 0.3 ends at 1.2 and then resets to
        // 1.
        while (transform.localScale.z <= startScale.z)
        {
            testZ += increaseAmount * Time.deltaTime;
            currScale.z = testZ;
            transform.localScale = currScale;  
            yield return null;
        }
        if(transform.localScale.z > startScale.z)
        {
            transform.localScale = startScale;
        }
        m_renderer.material = materials[1];



    }
}
