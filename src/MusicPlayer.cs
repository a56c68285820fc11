/*
 * Keeps one persistent player that cross-fades music across five channels as scenes load. Start
 * claims the static instance, finds the ambient, sound effect and music channel objects by name,
 * starts the main menu track on channel 0 and subscribes OnSceneLoaded. Each load picks the
 * channel for the scene's group and fades each listed channel that is playing into it through
 * FadeTrack, which also fades the ambient and sound effect sources and holds the SFX mixer
 * parameter at 0 during the fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MusicPlayer : MonoBehaviour
{
    /// <summary>
    /// Set by the first player to start; later copies destroy themselves in Start.
    /// </summary>
    public static MusicPlayer instance;

    public AudioClip mainMenuMusic;
    public AudioClip travelMenuMusic;
    public AudioClip dungeonMusic;
    public AudioClip sandboxMusic;
    public AudioClip endMusic;

    public GameObject Ambient;
    public GameObject SoundFX;
    /// <summary>
    /// Channels by scene group: 0 main menu, 1 escape pod, 2 Build1, 3 Inventory(test), 4
    /// EndScreen.
    /// </summary>
    public GameObject Music0;
    public GameObject Music1;
    public GameObject Music2;
    public GameObject Music3;
    public GameObject Music4;

    public AudioSource AmbianceSoos;
    public AudioSource SFXSoos;
    public AudioSource MusicSoos0;
    public AudioSource MusicSoos1;
    public AudioSource MusicSoos2;
    public AudioSource MusicSoos3;
    public AudioSource MusicSoos4;

    public AudioMixerGroup sfxMixerg;
    public AudioMixer sfxMixer;

    /// <summary>
    /// The SFX mixer level read at the start of the latest fade and written back when it ends.
    /// </summary>
    public float volumeBeforeZero;

    void Start()
    {
        
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // Destroy takes effect at the end of the frame, so a duplicate leaves Start at once
            // and never touches the shared channels.
            Destroy(gameObject);
            return;
        }
        sfxMixer = sfxMixerg.audioMixer;

        // Needs objects with these exact names in the scene that is active when this first player
        // starts.
        Ambient = GameObject.Find("Ambient");
        SoundFX = GameObject.Find("SoundFX");
        Music0 = GameObject.Find("Music0");
        Music1 = GameObject.Find("Music1");
        Music2 = GameObject.Find("Music2");
        Music3 = GameObject.Find("Music3");
        Music4 = GameObject.Find("Music4");
        AmbianceSoos = Ambient.GetComponent<AudioSource>();
        SFXSoos = SoundFX.GetComponent<AudioSource>();
        MusicSoos0 = Music0.GetComponent<AudioSource>();
        MusicSoos1 = Music1.GetComponent<AudioSource>();
        MusicSoos2 = Music2.GetComponent<AudioSource>();
        MusicSoos3 = Music3.GetComponent<AudioSource>();
        MusicSoos4 = Music4.GetComponent<AudioSource>();

        MusicSoos0.clip = mainMenuMusic;
        MusicSoos0.Play();
        SceneManager.sceneLoaded += OnSceneLoaded;

        // sceneLoaded has already fired for the open scene before Start, so it is handled by hand;
        // if that scene is EscapePod, channel 0 is playing and fades into channel 1.
        OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);

        
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public float GetSFXLevel()
    {
        if(sfxMixer.GetFloat("SFX", out float value))
        {
            return value;
        } 
        else 
        {
            return 0f;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Matches on the active scene's name, with each scene's _Puppet variant handled the same
        // way.
        string sceneName = SceneManager.GetActiveScene().name;
        

        switch (sceneName)
        {

            case "MainMenu":
            case "MainMenu_Puppet":

                // Each other channel still playing gets its own fade into channel 0; a stopped
                // channel is left alone.
                if (MusicSoos1.isPlaying)
                {
                    FadeOut(MusicSoos1, MusicSoos0, mainMenuMusic);
                }

                if (MusicSoos2.isPlaying)
                {
                    FadeOut(MusicSoos2, MusicSoos0, mainMenuMusic);

                }

                if (MusicSoos3.isPlaying)
                {
                    FadeOut(MusicSoos3, MusicSoos0, mainMenuMusic);
                }

                if (MusicSoos4.isPlaying)
                {
                    FadeOut(MusicSoos4, MusicSoos0, mainMenuMusic);

                }

                break;
            case "EscapePod":
            case "EscapePod_Puppet":

                if (MusicSoos0.isPlaying)
                {
                    FadeOut(MusicSoos0, MusicSoos1, travelMenuMusic);
                }

                if (MusicSoos2.isPlaying)
                {
                    FadeOut(MusicSoos2, MusicSoos1, travelMenuMusic);

                }

                if (MusicSoos3.isPlaying)
                {
                    FadeOut(MusicSoos3, MusicSoos1, travelMenuMusic);
                }

                if (MusicSoos4.isPlaying)
                {
                    FadeOut(MusicSoos4, MusicSoos1, travelMenuMusic);

                }

                break;

            case "Build1":
            case "Build1_Puppet":
                
                if (MusicSoos0.isPlaying)
                {

                    FadeOut(MusicSoos0, MusicSoos2, dungeonMusic);
                }

                if (MusicSoos1.isPlaying)
                {
                    FadeOut(MusicSoos1, MusicSoos2, dungeonMusic);

                }

                if (MusicSoos3.isPlaying)
                {
                    FadeOut(MusicSoos3, MusicSoos2, dungeonMusic);

                }

                if (MusicSoos4.isPlaying)
                {
                    FadeOut(MusicSoos4, MusicSoos2, dungeonMusic);

                }
                break;

            case "Inventory(test)":
            case "Inventory(test)_Puppet":

                // Only a switch from channel 0 is handled, so arriving while another channel plays
                // leaves that music on and channel 3 silent.
                if (MusicSoos0.isPlaying)
                {
                    FadeOut(MusicSoos0, MusicSoos3, sandboxMusic);
                }

                break;

            case "EndScreen":
            case "EndScreen_Puppet":
                // Only channel 2 is faded from, so the end track starts only while Build1 music is
                // playing.
                if (MusicSoos2.isPlaying)
                {
                    FadeOut(MusicSoos2, MusicSoos4, endMusic);

                }
                break;


            default:
                // Unknown scenes change nothing and the current track keeps playing.
                Debug.Log("MusicPlayer got to unknown scene.");
                break;
        }
    }

    private void FadeOut(AudioSource currentAudioSource, AudioSource newSoos, AudioClip newClip)
    {
        // Runs on this persistent object, so the fade continues across the scene change that
        // triggered it.
        StartCoroutine(FadeTrack(currentAudioSource, newSoos, newClip));
    }


    private IEnumerator FadeTrack(AudioSource currentAudioSource, AudioSource newSoos, AudioClip newClip)
    {

        // Both sources move linearly over 4.25 s; at 2.125 s the new track is at 0.5 and the old
        // at 0.5.
        float timeToFade = 4.25f;
        float timeElapsed = 0;

        // The new track starts at once and gets volume 0 on the first pass, before the coroutine
        // first yields.
        newSoos.clip = newClip;
        newSoos.Play();
        // Read before the loop forces the parameter to 0.
        volumeBeforeZero = GetSFXLevel();

        while (timeElapsed < timeToFade)
        {
            newSoos.volume = Mathf.Lerp(0, 1, timeElapsed / timeToFade);
            currentAudioSource.volume = Mathf.Lerp(1, 0, timeElapsed / timeToFade);
            // Advances by the unscaled frame time, so the fade lasts 4.25 s at any frame rate, even
            // while the time scale is 0 or 3.
            timeElapsed += Time.unscaledDeltaTime;

            // Ambient and SFX fade only while playing and use the time after the increment, one
            // frame ahead of the music.
            if (AmbianceSoos.isPlaying)
            {
                AmbianceSoos.volume = Mathf.Lerp(1, 0, timeElapsed / timeToFade);

            }

            if (SFXSoos.isPlaying)
            {
                sfxMixer = sfxMixerg.audioMixer;
                // The exposed SFX parameter is forced to 0 on every pass while the source volume
                // fades; the level from before the fade is put back at its end.
                sfxMixer.SetFloat("SFX", 0f);
                SFXSoos.volume = Mathf.Lerp(1, 0, timeElapsed / timeToFade);

            }

            yield return null;
        }


        // Ambient and SFX stop at full volume with the SFX level restored, so later sounds are
        // heard; the old music channel is raised again only by a later fade into it.
        currentAudioSource.Stop();
        AmbianceSoos.Stop();
        SFXSoos.Stop();
        AmbianceSoos.volume = 1;
        SFXSoos.volume = 1;
        sfxMixer.SetFloat("SFX", volumeBeforeZero);
    }
}
