/*
 * Keeps a second screen mesh hidden on its first material until Waiter, started from
 * ScreenOn.Waiter, waits its delay and then shows the mesh with the second material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenOnSmallScreen : MonoBehaviour
{
    [SerializeField]
    public float waitTime;
    [SerializeField]
    private MeshRenderer m_renderer;
    bool screenUp;

    [Header("Scaling thing")]
    [SerializeField]
    List<Material> materials;

    private void Start()
    {
        m_renderer.enabled = false;
        // The materials list needs at least two entries, because Waiter reads index 1.
        m_renderer.material = materials[0];
    }

    public IEnumerator Waiter(float time)
    {
        yield return new WaitForSeconds(time);
        screenUp = true;
        m_renderer.enabled = true;
        m_renderer.material = materials[1];
    }

    IEnumerator ScaleRoutine()
    {
 
        yield return new WaitForSeconds(0.5f);
        m_renderer.material = materials[1];
        yield return new WaitForSeconds(1f);
    }
}
