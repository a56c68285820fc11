/*
 * Flickers a post-processing Volume and its AudioSource on and off. After screenClock seconds it
 * starts a self-repeating loop of random pauses and random-length bursts at full weight with
 * sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class GlitchControl : MonoBehaviour
{
    public Volume volume;
    public float audioVolume = 0.5f;
    public float screenClock = 2.9f;
    public float maxGlitch = 1f;
    public float minGlitch = 0.1f;
    public float glitchLength = 0.38f;
    AudioSource ac;

    void Start()
    {
        volume = gameObject.GetComponent<Volume>();
        // Weight starts at 0, so the effect shows only during the bursts.
        volume.weight = 0f;
        ac = GetComponent<AudioSource>();
        StartCoroutine(ScreenTimer());
    }
    IEnumerator ScreenTimer()
    {
        yield return new WaitForSeconds(screenClock);       
            StartCoroutine(Glitch());       
    }

    IEnumerator Glitch()
    {
        // The pause is 0.5 to 2.9 seconds, because Random.Range(5,30) yields an integer from 5 to
        // 29.
        yield return new WaitForSeconds(0.1f * UnityEngine.Random.Range(5,30));
        volume.weight = 1f;
        ac.Play();
        // The burst lasts 1 to 3 times glitchLength; with 0.38 that is 0.38, 0.76 or 1.14 seconds.
        yield return new WaitForSeconds(glitchLength * UnityEngine.Random.Range(1,4));
        volume.weight = 0f;
        ac.Stop();
        // Restarts itself as a new coroutine, so the loop keeps going until this object's
        // coroutines are stopped.
        StartCoroutine(Glitch());
    }

}
