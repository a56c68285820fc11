/*
 * Plays impact sounds for a physics prop: a profile asset holds hard and medium clip lists, and
 * once the prop is told generation is done and five seconds of fixed steps have passed, each
 * collision plays a random clip chosen by impact speed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RigidbodyCollisionSoundProfile", menuName = "ScriptableObjects/RigidbodyCollisionSoundProfile", order = 1)]
public class RigidbodyCollisionSoundProfile : ScriptableObject
{
    public AudioClip[] hardHit;
    public AudioClip[] mediumHit;

}



public class RigidbodyCollisionSounds : PropUtility
{
    [SerializeField]
    private RigidbodyCollisionSoundProfile profile;

    private AudioSource aud;

    private float timer = 0;
    private bool startTimer = false;
    private bool postGen = false;

    public bool onlyHard = false;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        aud = GetComponent<AudioSource>();
    }

    public override void PostGeneration()
    {
        postGen = true;
    }

    public override void PreGeneration() { }

    void FixedUpdate()
    {
        if (postGen)
        {
            if (!startTimer)
            {
                // Counts fixed steps only; at a 0.02 s step the threshold is passed after about
                // 250 steps.
                timer += Time.fixedDeltaTime;

                if (timer> 5)
                {
                    startTimer = true;
                }
            }
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (aud && startTimer)
        {
            float impactMag = collision.relativeVelocity.magnitude;

            // Relative speeds above 8 pick a hard clip, above 4 up to 8 a medium clip unless
            // onlyHard is set, and 4 or less stay silent; the chosen array needs at least one
            // clip.
            if (impactMag>8)
            {
                // Stopping first lets a new hit cut off the clip still playing.
                aud.Stop();
                aud.clip = profile.hardHit[Random.Range(0, profile.hardHit.Length)];
                aud.Play();
            } else if (impactMag > 4)
            {
                if (!onlyHard) 
                { 
                    aud.Stop();
                    aud.clip = profile.mediumHit[Random.Range(0, profile.mediumHit.Length)];
                    aud.Play();
                }
                
            }
        }
        
    }

}
