/*
 * Plays a random clip from randomSoundElements on the AudioSource of the object named SoundFX. The
 * first round comes after 10 seconds, and each later round 30 to 54 seconds after the previous
 * one. The coroutines hand off in a cycle: RandomSounds starts waidabit, which calls NewLoop,
 * which starts RandomSounds again. loopcounter counts the rounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class randomizedSfx : MonoBehaviour
{
    public float SFX_SourceVolume = 1f;
    GameObject MusicPlayersSoundFX;
    AudioSource SFXSoos;
    public AudioClip[] randomSoundElements;

    public int loopcounter;



    void Start()
    {
        MusicPlayersSoundFX = GameObject.Find("SoundFX");
        SFXSoos = MusicPlayersSoundFX.GetComponent<AudioSource>();
        StartCoroutine(ToAnotherLoop());

    }

    IEnumerator ToAnotherLoop()
    {
        yield return new WaitForSeconds(10);
        loopcounter++;
        StartCoroutine(RandomSounds());

    }

    IEnumerator RandomSounds()
    {
        // The scene is checked every round, so outside build index 3 the sound is skipped but the
        // cycle keeps running.
        if (SceneManager.GetActiveScene().buildIndex == 3)
        {
            float RandomX = Random.Range(20, 45);
            SFXSoos.volume = SFX_SourceVolume;

            int randomSound = Random.Range(0, randomSoundElements.Length);
            SFXSoos.clip = randomSoundElements[randomSound];
            SFXSoos.PlayOneShot(SFXSoos.clip);
        }

        StartCoroutine(waidabit());

        yield return null;
    }

    IEnumerator waidabit()
    {
        // The integer range gives 20 to 44, so the wait is 30 to 54 seconds.
        int waidtime = Random.Range(20, 45);
        yield return new WaitForSeconds(10 + waidtime);
        NewLoop();
    }


    void NewLoop()
    {
        loopcounter++;
        StartCoroutine(RandomSounds());
    }
}
