using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera around its resting spot for a short time.
/// </summary>
public class CameraEffects : MonoBehaviour
{
    private Vector3 restPosition;
    private bool shaking;

    public void applyRecoil(float strength, float time)
    {
        if (!shaking)
        {
            restPosition = transform.localPosition;
        }
        StopAllCoroutines();
        StartCoroutine(Shake(strength, time));
    }

    private IEnumerator Shake(float strength, float time)
    {
        shaking = true;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            transform.localPosition = restPosition + Random.insideUnitSphere * strength;
            yield return null;
        }
        transform.localPosition = restPosition;
        shaking = false;
    }
}
