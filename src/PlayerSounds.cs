/*
 * Plays footstep, damage and heal clips through the single AudioSource on this object.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    [SerializeField] private AudioClip[] footSteps;
    [SerializeField] private AudioClip[] playerDamageSounds;
    [SerializeField] private AudioClip playerBigDamageSound;
    AudioSource aud;
    [SerializeField] private AudioClip healSound;
    int step;
    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();
    }

    public void PlayFootStep()
    {
        // A step only starts when nothing is playing, so steps never cut each other off.
        if (!aud.isPlaying)
        {
            // Alternates between footSteps[0] and footSteps[1], so the array needs at least two
            // clips.
            aud.clip = footSteps[step];
            aud.Play();
            if (step == 0)
            {
                step = 1;
            }
            else
            {
                step = 0;
                
            }
        }
    }
    public void DamageSound(int amount)
    {
        // Below 20 a random clip from the whole array plays, since the integer Random.Range
        // excludes its upper bound, and 20 or more plays the big clip.
        if (amount < 20)
        {
            aud.PlayOneShot(playerDamageSounds[Random.Range(0, playerDamageSounds.Length)]);
        }
        else
        {
            aud.PlayOneShot(playerBigDamageSound);
        }
    }
    public void HealSound()
    {
        aud.PlayOneShot(healSound);
    }
}
