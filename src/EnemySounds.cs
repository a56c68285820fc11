    /*
     * Plays an enemy's voice lines through one AudioSource. Whenever nothing plays, Update starts
     * a five-second wait, then a random idle clip plays if the source is still silent. Callers
     * trigger the alert, death and headshot sounds, and death blocks later idle, alert and death
     * clips.
     */
    using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySounds : MonoBehaviour
{
    private AudioSource aud;

    [SerializeField] AudioClip headshot;

    [SerializeField] AudioClip[] deathSounds;
    [SerializeField] AudioClip[] idleSounds;
    [SerializeField] AudioClip[] alertedSounds;

    private bool died;
    /// <summary>
    /// Stops Update from starting another wait on every frame while one is pending.
    /// </summary>
    private bool cooldown;

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if(!aud.isPlaying && !cooldown && !died)
        {
            StartCoroutine(playRandomSounds());
            cooldown = true;
        }
    }

    IEnumerator playRandomSounds()
    {
        yield return new WaitForSeconds(5);

        // Cleared before the check so the next silent frame schedules a new wait, even when a clip
        // is already playing here.
        cooldown = false;

        if(!aud.isPlaying)
        IdleSound();
    }

    public void DeathSound()
    {
        if (!died)
        {
            aud.clip = deathSounds[Random.Range(0, deathSounds.Length)];
            aud.Play();
            died = true;
        }
    }

    public void IdleSound()
    {
        if (!died)
        {
            aud.clip = idleSounds[Random.Range(0, idleSounds.Length)];
            aud.Play();
        }
    }

    private bool alerted;
    public void AlertSound()
    {
        if (!died && !alerted)
        {
            aud.clip = alertedSounds[Random.Range(0, alertedSounds.Length)];
            aud.Play();
            alerted = true;
        }
    }

    public void HeadShot()
    {
        // PlayOneShot layers the clip without replacing aud.clip, so it ignores died and can sound
        // over a death line.
        aud.PlayOneShot(headshot);
    }
    
}
