/*
 * Runs the intro and outro canvases. In the escape pod scenes it counts loads in a static counter,
 * freezes time on the first load until a key starts the intro, and starts it at once on later
 * loads; it then counts down to close the canvas, while holding space speeds up time and the
 * monitor audio. In the end and credits scenes it shows the animation and returns to scene 0 on
 * escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class StartAndEndCanvas : MonoBehaviour
{
    private string sceneName;

    public GameObject screenAnim;

    /// <summary>
    /// Seconds of scaled time before the canvas closes; the ClosingTime trigger fires once it
    /// reaches 1.5.
    /// </summary>
    public float canvasCloserTimer = 3;
    public GameObject objAnim;
    private GameObject monitorAudioGameObject;
    private AudioSource ambientSource;

    AudioSource sfxSoos;
    public AudioClip esc;

    [SerializeField]
    public static int mapLoadCount;

    private bool TimerStart = false;




    void Start()
    {
        Scene scene = SceneManager.GetActiveScene();
        sceneName = scene.name;

        if (sceneName == "EscapePod" || SceneManager.GetActiveScene().name == "EscapePod_Puppet")

        {
            mapLoadCount++;

            monitorAudioGameObject = GameObject.Find("MonitorAudio");
            ambientSource = monitorAudioGameObject.GetComponent<AudioSource>();

        }

        switch (sceneName)
        {
            case "EscapePod":
            case "EscapePod_Puppet":

                this.gameObject.SetActive(true);


                monitorAudioGameObject = GameObject.Find("MonitorAudio");
                ambientSource = monitorAudioGameObject.GetComponent<AudioSource>();

                ambientSource.Stop();

               

                // Only the first load waits: time scale 0 halts scaled time until a key in Update
                // starts the intro.
                if (mapLoadCount == 1)
                {
                    objAnim.SetActive(true);
                    Time.timeScale = 0;
                  
                }

                
                else
                {
                    TimerStart = true;
                    ScreenOn screen = FindObjectOfType<ScreenOn>();

                    monitorAudioGameObject = GameObject.Find("MonitorAudio");
                    ambientSource = monitorAudioGameObject.GetComponent<AudioSource>();
                    objAnim.GetComponent<Animator>().SetTrigger("LetsDoThis");
                    screenAnim.GetComponent<Animator>().SetTrigger("StartScreenAnim");


                    ambientSource.Play();
                    // Started on the ScreenOn component, so the coroutine is owned by that object
                    // rather than by this canvas.
                    screen.StartCoroutine(screen.Waiter(screen.waitTime));
                    Time.timeScale = 1;
                }

                break;

            case "EndScreen":
            case "EndScreen_Puppet":
            case "Credits":
            case "Credits_Puppet":
                // Time.timeScale persists across scene loads, so a 0 or 3 left from an earlier
                // scene is cleared here.
                Time.timeScale = 1;
                this.gameObject.SetActive(true);
                objAnim.SetActive(true);
                break;

            default:
                break;
        }

    }

    private void Update()
    {
        // Until the intro has started, the ungrouped return and escape checks fire in every scene
        // and set TimerStart, but only the escape pod scenes act on it below.
        if (!TimerStart && ((sceneName == "EscapePod" && Input.GetKeyDown("space")) ||
            Input.GetKeyDown("return") ||
            Input.GetKeyDown("escape") ||
            (sceneName == "EscapePod_Puppet" && Input.GetKeyDown("space")) ||
            Input.GetKeyDown("return") ||
            Input.GetKeyDown("escape")))
        {
            TimerStart = true;
            ScreenOn screen = FindObjectOfType<ScreenOn>();

            switch (sceneName)
            {
                case "EscapePod":
                case "EscapePod_Puppet":

                    monitorAudioGameObject = GameObject.Find("MonitorAudio");
                    ambientSource = monitorAudioGameObject.GetComponent<AudioSource>();

                    objAnim.GetComponent<Animator>().SetTrigger("LetsDoThis");
                    screenAnim.GetComponent<Animator>().SetTrigger("StartScreenAnim");
                    ambientSource.Play();
                    screen.StartCoroutine(screen.Waiter(screen.waitTime));

                    Time.timeScale = 1;
                    // Returning skips the countdown for this frame, so it starts on the next one.
                    return;
            }


        }

        if(sceneName == "EndScreen" || sceneName == "EndScreen_Puppet")
        {
            if(Input.GetKeyDown("escape"))
            {
                // Plays on the SoundFX object that the music player also uses; the time scale is
                // reset before loading build index 0.
                sfxSoos = GameObject.Find("SoundFX").GetComponent<AudioSource>();
                sfxSoos.PlayOneShot(esc);
                Time.timeScale = 1;
                SceneManager.LoadScene(0);
            }
        }

        if (sceneName == "Credits" || sceneName == "Credits_Puppet")
        {
            if (Input.GetKeyDown("escape"))
            {
                sfxSoos = GameObject.Find("SoundFX").GetComponent<AudioSource>();
                sfxSoos.PlayOneShot(esc);
                Time.timeScale = 1;
                SceneManager.LoadScene(0);
            }
        }

        if (TimerStart)
        {
            if (sceneName == "EscapePod" || sceneName == "EscapePod_Puppet")
            {
                // Uses scaled time, so holding space at time scale 3 uses up the default 3 s in 1
                // s.
                canvasCloserTimer -= Time.deltaTime;


                monitorAudioGameObject = GameObject.Find("MonitorAudio");
                ambientSource = monitorAudioGameObject.GetComponent<AudioSource>();

                // Loaded every frame from a Resources asset named AudioMixer and set as the
                // ambient source's output group.
                AudioMixerGroup mixerGroup = Resources.Load<AudioMixerGroup>("AudioMixer");
                ambientSource.outputAudioMixerGroup = mixerGroup;

                if (Input.GetKey("space"))
                {

                    ambientSource.pitch = 3;
                    // The exposed PitchBend2 parameter is set to the reciprocal of the source
                    // pitch, 1/3 against 3.
                    mixerGroup.audioMixer.SetFloat("PitchBend2", 0.33333333f);
                    Time.timeScale = 3;

                }
                else
                {
                    ambientSource.pitch = 1;
                    mixerGroup.audioMixer.SetFloat("PitchBend2", 1);
                    Time.timeScale = 1;
                }
            }
        }
        // Set again each frame until the canvas closes; in other scenes the timer never drops, so
        // with the default value neither check fires.
        if (canvasCloserTimer <= 1.5f)
        {
            objAnim.GetComponent<Animator>().SetTrigger("ClosingTime");
        }
        if (canvasCloserTimer <= 0)
        {
            canvasCloser();
        }
    }
    private void canvasCloser()
    {
        // Puts the mixer pitch, the source's pitch and the time scale back to 1 so a held space key
        // does not leave the speed-up behind. Deactivating also stops this Update and its countdown.
        AudioMixerGroup mixerGroup = Resources.Load<AudioMixerGroup>("AudioMixer");
        mixerGroup.audioMixer.SetFloat("PitchBend2", 1);
        ambientSource.pitch = 1;
        Time.timeScale = 1;
        this.gameObject.SetActive(false);
    }
}
