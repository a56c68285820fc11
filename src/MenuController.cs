/*
 * Builds and runs the main menu with UI Toolkit. Start queries the document's root, clones the
 * settings, audio, quality and credits templates once, and wires the buttons and dropdowns. It
 * then loads saved settings, applies them and saves them back. Navigation clears the shared
 * buttons container and adds one cloned panel: backButtonClicked rebuilds the main list, and
 * backClicked saves both data sets before returning to the settings list. Dropdown and slider
 * callbacks apply each change at once and record it in saveData, which is written only on those
 * saves. Clip ac[0] sounds on navigation and ac[1] on value changes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{

    #region Templates
    [SerializeField]
    CustomSlider customSlider;
    [Header("Templates")]
    [SerializeField]
    private VisualTreeAsset settingsTemplate;
    [SerializeField]
    private VisualTreeAsset audioSettings;
    [SerializeField]
    private VisualTreeAsset qualitySettingsTemplate;
    [SerializeField]
    private VisualTreeAsset creditsTemplate;
    #endregion


    #region VisualElements
    [Header("Visual Elements")]
    VisualElement audioSliders;
    VisualElement settingsButtons;
    VisualElement mainMenu;
    VisualElement logo;
    VisualElement buttons;

    VisualElement qualitySettings;
    VisualElement creditsElement;

    [SerializeField] 
    private GameObject howToPlayCanvas;
    #endregion

    #region Buttons
    [Header("Buttons")]
    Button continueGame;
    Button startGame;
    Button settings;
    Button quit;
    Button volumeSettings;
    Button graphicSettings;
    Button howToPlay;
    Button sandbox; 
    Button credits;

    #endregion

    #region Sliders
    [Header("Sliders")]
    Slider masterVolumeSlider;
    Slider musicVolumeSlider;
    Slider SFXVolumeSlider;
    #endregion

    #region Labels
    [Header("Labels")]
    Label masterVolumeValue;
    Label musicVolumeValue;
    Label SFXVolumeValue;
    #endregion

    #region DropdownFields
    [Header("Dropdown Fields")]
    DropdownField qualityOptions;
    DropdownField FPSOptions;
    DropdownField vsyncOptions;
    DropdownField screenOptions;
    #endregion


    #region Mixer & Managers
    [Header("Managers")]
    [SerializeField]
    AudioMixer audioMixer;

    [SerializeField]
    SaveData saveData;

    [SerializeField]
    AudioManager audioManager;
    #endregion

    #region Strings
    /// <summary>
    /// Exposed mixer parameter names handed to audioManager, each paired with its slider and label.
    /// </summary>
    const string mixerMasterVolume = "Volume";
    const string mixerMusicVolume = "Music";
    const string mixerSFXVolume = "SFX";
    [Header("Other")]
    [SerializeField] string sandboxScene;
    #endregion

    #region Audio
    [Header("Audio")]
    AudioSource audiosaas;
    [SerializeField] AudioClip[] ac;
    #endregion

    /// <summary>
    /// True only while the how-to-play canvas is shown; Update checks it so Escape does nothing
    /// elsewhere.
    /// </summary>
    bool howToPlayOpen;

    void Start() //It builds the UI
    {
        // Hidden first so the canvas appears only through HowToPlayButtonClicked.
        howToPlayCanvas.SetActive(false);
        VisualElement root = GetComponent<UIDocument>().rootVisualElement;

        // These element names must exist in the UIDocument's tree, since Q returns null when
        // nothing matches.
        mainMenu = root.Q<VisualElement>("MainMenu");
        logo = root.Q<VisualElement>("Logo");
        buttons = root.Q<VisualElement>("Buttons");
        audiosaas = GetComponent<AudioSource>();


        // Loaded before the continue button's visibility is decided, since that reads
        // completionCheck.
        saveData.LoadCompletionCheck();
        continueGame = root.Q<Button>("ContinueButton");
        continueGame.clicked += ContinueButtonClicked;
        // Path.Combine only builds a path string, so the button's visibility turns on
        // GetCompletion() returning 1.
        if (Path.Combine(Application.persistentDataPath, $"EPSaveFile") != null && saveData.completionCheck.GetCompletion() == 1)
        {
            continueGame.visible = true;
        }
        else
        {
            continueGame.visible = false;
        }
        startGame = root.Q<Button>("PlayButton");
        startGame.clicked += StartGameButtonClicked;
        settings = root.Q<Button>("OptionsButton");
        settings.clicked += SettingsButtonClicked;
        credits = root.Q<Button>("CreditsButton");
        // Templates are cloned once and kept, so each later visit re-adds the same elements with
        // their state and handlers.
        creditsElement = creditsTemplate.CloneTree();
        credits.clicked += CreditsButtonClicked;

        Button creditsBackButton = creditsElement.Q<Button>("BackButton");
        creditsBackButton.clicked += backButtonClicked;
        settingsButtons = settingsTemplate.CloneTree(); //This is the clone

        Button settingsBackButton = settingsButtons.Q<Button>("BackButton");
        // The settings panel's back button returns to the main list, while the audio and quality
        // panels' back buttons use backClicked and return to the settings list.
        settingsBackButton.clicked += backButtonClicked;
        volumeSettings = settingsButtons.Q<Button>("VolumeSettings");
        volumeSettings.clicked += VolumeSettingsClicked;
        graphicSettings = settingsButtons.Q<Button>("GraphicSettings");
        graphicSettings.clicked += GraphicButtonCliced;
        howToPlay = root.Q<Button>("HowToPlayButton");
        howToPlay.clicked += HowToPlayButtonClicked;



        audioSliders = audioSettings.CloneTree();
        Button backButton = audioSliders.Q<Button>("Back");
        backButton.clicked += backClicked;


        quit = root.Q<Button>("QuitButton");
        quit.clicked += QuitButtonClicked;


        #region GraphicSettings
        List<string> qualitychoices = new List<string>();
        qualitychoices.Add("Potato");
        qualitychoices.Add("Normal");
        qualitychoices.Add("High");
        qualitychoices.Add("Max");
        // All four dropdowns live in this one cloned quality panel.
        qualitySettings = qualitySettingsTemplate.CloneTree();
        qualityOptions = qualitySettings.Q<DropdownField>("QualityOptions");
        qualityOptions.choices = qualitychoices;
        // Set before the callback is registered, so this default does not run OnChangeQuality.
        // Each list's order matches the index stored in settingsData.
        qualityOptions.value = qualitychoices[3];
        qualityOptions.RegisterValueChangedCallback(OnChangeQuality);

        Button qualityBackButton = qualitySettings.Q<Button>("Back");
        qualityBackButton.clicked += backClicked;

        List<string> targetFrameRatechoices = new List<string>();
        targetFrameRatechoices.Add("15");
        targetFrameRatechoices.Add("30");
        targetFrameRatechoices.Add("60");
        targetFrameRatechoices.Add("Unlimited");
        FPSOptions = qualitySettings.Q<DropdownField>("FPSOptions");
        FPSOptions.choices = targetFrameRatechoices;
        FPSOptions.value = targetFrameRatechoices[3];
        FPSOptions.RegisterValueChangedCallback(OnChangeFPS);

        List<string> vsyncChoices = new List<string>();
        vsyncChoices.Add("Off");
        vsyncChoices.Add("On");
        vsyncOptions = qualitySettings.Q<DropdownField>("Vsync");
        vsyncOptions.choices = vsyncChoices;
        vsyncOptions.value = vsyncChoices[0];
        vsyncOptions.RegisterValueChangedCallback(OnChangeVsync);

        List<string> screenModeChoices = new List<string>();
        screenModeChoices.Add("Fullscreen");
        screenModeChoices.Add("Borderless");
        screenModeChoices.Add("Fullscreen (MacOs)");
        screenModeChoices.Add("Windowed");
        screenOptions = qualitySettings.Q<DropdownField>("Screen");
        screenOptions.choices = screenModeChoices;
        screenOptions.value = screenModeChoices[0];
        screenOptions.RegisterValueChangedCallback(OnChangeScreen);
        #endregion


        #region SoundSliders
        masterVolumeSlider = audioSliders.Q<Slider>("MasterSlider");
        masterVolumeSlider.RegisterValueChangedCallback(OnVolumeChangeMaster);
        musicVolumeSlider = audioSliders.Q<Slider>("MusicSlider");
        musicVolumeSlider.RegisterValueChangedCallback(OnVolumeChangeMusic);
        SFXVolumeSlider = audioSliders.Q<Slider>("SFXSlider");
        SFXVolumeSlider.RegisterValueChangedCallback(OnVolumeChangeSFX);


        masterVolumeValue = audioSliders.Q<Label>("MasterVolumeValue");
        musicVolumeValue = audioSliders.Q<Label>("MusicVolume");
        SFXVolumeValue = audioSliders.Q<Label>("SFXVolume");

        // Hands the three sliders, their labels and the mixer parameter names to audioManager in
        // matching order.
        audioManager.OnStart(masterVolumeSlider, musicVolumeSlider, SFXVolumeSlider, mixerMasterVolume, mixerMusicVolume, mixerSFXVolume, masterVolumeValue, musicVolumeValue, SFXVolumeValue);
        #endregion
        // Defaults written before LoadSettingsData: they stand wherever the load leaves fields
        // unchanged, giving Max quality, the Unlimited entry and exclusive fullscreen.
        saveData.settingsData.qualityLevel = 3;
        saveData.settingsData.FPSChoice = 3;
        saveData.settingsData.screenMode = 0;

        #region StartChoices
        saveData.LoadSettingsData();
        // qualityLevel serves both as the list index and the QualitySettings level, so 0 is Potato
        // and 3 is Max.
        qualityOptions.value = qualitychoices[saveData.settingsData.qualityLevel];
        QualitySettings.SetQualityLevel(saveData.settingsData.qualityLevel);
        // FPSChoice only picks the dropdown text, and values outside 0 to 3 leave it unchanged.
        // The frame rate itself comes from the saved targetFrameRate.
        switch (saveData.settingsData.FPSChoice)
        {
            case 0:
                FPSOptions.value = targetFrameRatechoices[0];
                break;
            case 1:
                FPSOptions.value = targetFrameRatechoices[1];
                break;
            case 2:
                FPSOptions.value = targetFrameRatechoices[2];
                break;
            case 3:
                FPSOptions.value = targetFrameRatechoices[3];
                break;
        }
        Application.targetFrameRate = saveData.settingsData.targetFrameRate;

        // vSyncCount doubles as the index: 0 shows Off and 1 shows On, matching the list order.
        vsyncOptions.value = vsyncChoices[saveData.settingsData.vSyncCount];
        QualitySettings.vSyncCount = saveData.settingsData.vSyncCount;

        // Uses the same index-to-mode mapping as OnChangeScreen, so a saved screenMode restores
        // both the window mode and the dropdown text. Unmatched values change neither.
        switch (saveData.settingsData.screenMode)
        {
            case 0:
                Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                screenOptions.value = screenModeChoices[0];
                break;
            case 1:
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                screenOptions.value = screenModeChoices[1];
                break;
            case 2:
                Screen.fullScreenMode = FullScreenMode.MaximizedWindow;
                screenOptions.value = screenModeChoices[2];
                break;
            case 3:
                Screen.fullScreenMode = FullScreenMode.Windowed;
                screenOptions.value = screenModeChoices[3];
                break;
        }
        #endregion
        //This is the very first set
        saveData.SaveSettingsData();
    }

    private void Update()
    {
        // Escape acts only while how-to-play is open: it hides the canvas and rebuilds the main
        // button list.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (howToPlayOpen==true)
            {
                howToPlayCanvas.SetActive(false);
                howToPlayOpen = false;
                audiosaas.PlayOneShot(ac[0]);
                backButtonClicked();
            }
        }
    }
    #region AudioChange
    void OnVolumeChangeMaster(ChangeEvent<float> evt)
    {
        // audioManager updates the mixer and label from the new value. The slider's value is then
        // copied into soundData, which is written only in backClicked.
        audioManager.OnVolumeChangeEvent(evt.newValue, masterVolumeSlider, masterVolumeValue, mixerMasterVolume);
        saveData.soundData.masterVolume = masterVolumeSlider.value;
        // Plays ac[1] on each value change, so dragging the slider sounds repeatedly.
        audiosaas.PlayOneShot(ac[1]);
    }
    void OnVolumeChangeMusic(ChangeEvent<float> evt)
    {
        audioManager.OnVolumeChangeEvent(evt.newValue, musicVolumeSlider, musicVolumeValue, mixerMusicVolume);
        // Unlike the master and SFX handlers, this plays no feedback clip.
        saveData.soundData.musicVolume = musicVolumeSlider.value;
    }
    void OnVolumeChangeSFX(ChangeEvent<float> evt)
    {
        audioManager.OnVolumeChangeEvent(evt.newValue, SFXVolumeSlider, SFXVolumeValue, mixerSFXVolume);
        saveData.soundData.SFXVolume = SFXVolumeSlider.value;
        audiosaas.PlayOneShot(ac[1]);
    }
    #endregion


    #region ButtonClicked methods up to graphic
    void VolumeSettingsClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // Clear detaches the current panel or button list, and the cloned audio panel takes its
        // place.
        buttons.Clear();
        buttons.Add(audioSliders);
    }
    void ContinueButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // Loads the game scene with the save files kept, unlike StartGameButtonClicked.
        SceneManager.LoadScene("EscapePod_Puppet");
    }
    void StartGameButtonClicked()
    {
        // Static fields of other classes are zeroed before the scene loads, ahead of the new game.
        StartAndEndCanvas.mapLoadCount = 0;
        EPMapManager.buttonLineID = 0;
        audiosaas.PlayOneShot(ac[0]);

        // File.Delete does nothing when the file is absent, so both deletes run whether or not an
        // earlier game saved.
        if (Path.Combine(Application.persistentDataPath, $"EPSaveFile") != null)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, $"EPSaveFile"));
        }

        if (Path.Combine(Application.persistentDataPath, $"InvSaveFile") != null)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, $"InvSaveFile"));
        }

        SceneManager.LoadScene("EscapePod_Puppet");
    }
    void SettingsButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // The logo is hidden while a settings panel is shown and restored by backButtonClicked.
        logo.visible = false;
        buttons.Clear();
        buttons.Add(settingsButtons);
    }
    void HowToPlayButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);

        howToPlayOpen = true;
        logo.visible = false;
        // The main buttons are removed and the separate canvas is shown; Escape in Update leads
        // back.
        buttons.Clear();
        howToPlayCanvas.SetActive(true);

    }
    void SandboxButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // Loads the scene named by the serialized sandboxScene field.
        SceneManager.LoadScene(sandboxScene);
    }
    void CreditsButtonClicked() 
    {
        audiosaas.PlayOneShot(ac[0]);
        // Opens a separate credits scene rather than adding creditsElement to the menu.
        SceneManager.LoadScene("Credits_Puppet");
    }

    #region GraphicChanges
    //SetQuality
    void OnChangeQuality(ChangeEvent<string> evt)
    {
        // Each handler writes the choice back to the field, then maps the text to an engine
        // setting and a stored index.
        qualityOptions.value = evt.newValue;

        switch (evt.newValue)
        {
            // The QualitySettings level matches the choice's position in qualitychoices, and Start
            // restores it by that same index.
            case "Potato":
                QualitySettings.SetQualityLevel(0);
                saveData.settingsData.qualityLevel = 0;
                break;
            case "Normal":
                QualitySettings.SetQualityLevel(1);
                saveData.settingsData.qualityLevel = 1;
                break;
            case "High":
                QualitySettings.SetQualityLevel(2);
                saveData.settingsData.qualityLevel = 2;
                break;
            case "Max":
                QualitySettings.SetQualityLevel(3);
                saveData.settingsData.qualityLevel = 3;
                break;
            default:
                // Unmatched text only logs a message; the quality level and saved value stay as
                // they were.
                print("Something broke when choosing quality");
                break;
        }
        audiosaas.PlayOneShot(ac[1]);
    }
    void OnChangeFPS(ChangeEvent<string> evt)
    {
        FPSOptions.value = evt.newValue;

        switch (evt.newValue)
        {
            // FPSChoice keeps the list position for the dropdown; targetFrameRate keeps the number
            // Start feeds to Application.targetFrameRate.
            case "15":
                Application.targetFrameRate = 15;
                saveData.settingsData.FPSChoice = 0;
                saveData.settingsData.targetFrameRate = 15;
                break;
            case "30":
                Application.targetFrameRate = 30;
                saveData.settingsData.FPSChoice = 1;
                saveData.settingsData.targetFrameRate = 30;
                break;
            case "60":
                Application.targetFrameRate = 60;
                saveData.settingsData.FPSChoice = 2;
                saveData.settingsData.targetFrameRate = 60;
                break;
            case "Unlimited": //Unlimited =240 because high values can effect physics
                Application.targetFrameRate = 240;
                saveData.settingsData.FPSChoice = 3;
                saveData.settingsData.targetFrameRate = 240;
                break;
            default:
                print("Something broke when choosing FPS");
                break;
        }
        audiosaas.PlayOneShot(ac[1]);
    }
    void OnChangeVsync(ChangeEvent<string> evt)
    {
        vsyncOptions.value = evt.newValue;

        switch (evt.newValue)
        {
            case "On":
                // A vSyncCount of 1 syncs each frame to the display refresh; 0 lets
                // targetFrameRate govern.
                QualitySettings.vSyncCount = 1;
                saveData.settingsData.vSyncCount = 1;
                break;
            case "Off":
                QualitySettings.vSyncCount = 0;
                saveData.settingsData.vSyncCount = 0;
                break;
            default:
                print("Something broke when choosing Vsync");
                break;
        }
        audiosaas.PlayOneShot(ac[1]);
    }
    void OnChangeScreen(ChangeEvent<string> evt)
    {
        screenOptions.value = evt.newValue;

        // No default case: any other text leaves the screen mode and saved value unchanged.
        switch (evt.newValue)
        {
            case "Fullscreen": //Exclusive fullscreen
                Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                saveData.settingsData.screenMode = 0;
                break;
            case "Borderless": //Fullscreen Window
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                saveData.settingsData.screenMode = 1;
                break;
            case "Fullscreen (MacOs)": //Maximized Window
                Screen.fullScreenMode = FullScreenMode.MaximizedWindow;
                saveData.settingsData.screenMode = 2;
                break;
            case "Windowed":
                Screen.fullScreenMode = FullScreenMode.Windowed;
                saveData.settingsData.screenMode = 3;
                break;
        }
        audiosaas.PlayOneShot(ac[1]);
    }
    #endregion
    void GraphicButtonCliced()
    {
        audiosaas.PlayOneShot(ac[0]);
        buttons.Clear();
        // The cloned quality panel replaces the settings list; its back button leads to
        // backClicked.
        buttons.Add(qualitySettings);
    }
    #endregion

    void backButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        buttons.Clear();

        // Re-adds the main buttons in a fixed order after Clear. Sandbox is added only when
        // non-null.
        buttons.Add(continueGame);
        buttons.Add(startGame);
        buttons.Add(howToPlay);
        if (sandbox != null)
        {
            buttons.Add(sandbox);
        }
        buttons.Add(settings);
        buttons.Add(credits);
        buttons.Add(quit);
        logo.visible = true;
    }
    void backClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // Both settings and sound data are saved each time the audio or quality panel is left,
        // then the settings list is shown again.
        saveData.SaveSettingsData();
        saveData.SaveSoundData();
        buttons.Clear();
        buttons.Add(settingsButtons);
    }



    #region QuitButton
    void QuitButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // Application.Quit has no effect in the Editor; the click sound is started just before.
        Application.Quit();
    }
    #endregion

}
