/*
 * Plays a beep clip on demand through the AudioSource on this object or its nearest parent.
 */
using UnityEngine;

public class GrenadeAnimationSound : MonoBehaviour
{
    private AudioSource aud;
    [SerializeField]
    private AudioClip beepSound;

    private void Start()
    {
        aud = GetComponentInParent<AudioSource>();
    }

    public void PlayBeep()
    {
        aud.PlayOneShot(beepSound);
    }
}
