/*
 * Runs a UI Toolkit pause menu. Start looks up named elements and clones the settings, audio and
 * concede templates. It wires every button and slider, picks a dungeon or escape-pod mode from the
 * scene name, and calls ResumeGame so play starts unpaused. Update toggles pause on Escape and, in
 * dungeon scenes, gates player movement on the inventory and pause state. Every panel change
 * clears the pauseMenu container and adds one panel or the label plus buttons. Volume changes go
 * to AudioManager and saveData.soundData and are written by SaveSoundData when the game resumes.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Each template is cloned once in Start; the clones are swapped in and out of pauseMenu rather
    /// than rebuilt.
    /// </summary>
    [Header("Templates")]
    [SerializeField]private VisualTreeAsset settingsTemplate;
    [SerializeField]private VisualTreeAsset audioSettings;
    [SerializeField]private VisualTreeAsset concedeRunTemplate;

    [Header("Buttons")]
    private Button resumeButton;
    private Button settingsButton;
    private Button mainMenuButton;
    private Button saveAndQuit;
    private Button graphicSettings;
    private Button howtoplay;

    [Header("Visual Elements")]
    private VisualElement audioSliders;
    private VisualElement pauseMenu;
    private VisualElement settingsButtons;
    private VisualElement pauseButtons;
    private VisualElement concedeRun;
    private VisualElement backGround;
    [SerializeField]private GameObject howToPlayCanvas;

    [Header("Sliders")]
    private Slider masterVolumeSlider;
    private Slider musicVolumeSlider;
    private Slider SFXVolumeSlider;

    [Header("Labels")]
    private Label pauseLabel;
    private Label masterVolumeValue;
    private Label musicVolumeValue;
    private Label SFXVolumeValue;

    [Header("Managers and other")]
    [SerializeField] private AudioManager audioManager;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private SaveData saveData;
    [SerializeField] public bool isPaused;
    private GameObject player;
    /// <summary>
    /// escapePod and dungeon are set only in Start from the active scene name and decide which
    /// Escape branch in Update runs.
    /// </summary>
    private bool escapePod;
    private bool dungeon;
    /// <summary>
    /// While the how-to-play canvas is open, Escape closes it and returns to the pause buttons
    /// instead of resuming.
    /// </summary>
    private bool howToPlayOpen;
    [SerializeField] private GameObject screen;
    [SerializeField] private InventoryController inventory;

    [Header("Audio")]
    private AudioSource audiosaas;
    /// <summary>
    /// ac[0] is the click sound played by every button and by Escape on the how-to-play panel, so
    /// the array needs at least one clip.
    /// </summary>
    [SerializeField] private AudioClip[] ac;

    //Const strings for volume settings
    private const string mixerMasterVolume = "Volume";
    private const string mixerMusicVolume = "Music";
    private const string mixerSFXVolume = "SFX";


    void Start()
    {
        howToPlayCanvas.SetActive(false);
        VisualElement rootContainer = GetComponent<UIDocument>().rootVisualElement;
        pauseMenu = rootContainer.Q<VisualElement>("PauseMenu");
        pauseMenu.visible = false;
        pauseButtons = rootContainer.Q<VisualElement>("PauseButtons");
        backGround = rootContainer.Q<VisualElement>("BackGround");
        // Ignoring the pointer lets clicks pass through the background to whatever lies behind it.
        backGround.pickingMode = PickingMode.Ignore;

        resumeButton = rootContainer.Q<Button>("ResumeButton");
        resumeButton.clicked += ResumeButtonClicked;

        settingsButton = rootContainer.Q<Button>("SettingsButton");
        settingsButton.clicked += SettingsButtonClicked;

        mainMenuButton = rootContainer.Q<Button>("MainMenuButton");
        mainMenuButton.clicked += MainMenuButtonClicked;

        howtoplay = rootContainer.Q<Button>("HowToPlayButton");
        howtoplay.clicked += HowToPlayButtonClicked;

        saveAndQuit = rootContainer.Q<Button>("SaveAndQuit");
        saveAndQuit.clicked += SaveAndQuitClicked;
        // Save and quit stays hidden outside the escape pod scene.
        saveAndQuit.visible = false;

        pauseLabel = rootContainer.Q<Label>("pauseLabel");
        // The audio panel is built here but joins the menu only when VolumeSettings is clicked.
        audioSliders = audioSettings.CloneTree();

        Button backButton = audioSliders.Q<Button>("Back");
        backButton.clicked += backClicked;

        concedeRun = concedeRunTemplate.CloneTree();
        Button yesButton = concedeRun.Q<Button>("YesButton");
        Button noButton = concedeRun.Q<Button>("NoButton");
        yesButton.clicked += YesButtonClicked;
        noButton.clicked += NoButtonClicked;

        settingsButtons = settingsTemplate.CloneTree();

        Button settingsBackButton = settingsButtons.Q<Button>("BackButton");
        Button volumeButton = settingsButtons.Q<Button>("VolumeSettings");

        volumeButton.clicked += VolumeSettingsButtonClicked;
        settingsBackButton.clicked += backButtonClicked;
        graphicSettings = settingsButtons.Q<Button>("GraphicSettings");

        masterVolumeValue = audioSliders.Q<Label>("MasterVolumeValue");
        // The labels named MusicVolume and SFXVolume are the value readouts for those sliders.
        musicVolumeValue = audioSliders.Q<Label>("MusicVolume");
        SFXVolumeValue = audioSliders.Q<Label>("SFXVolume");

        //Sliders stuff
        masterVolumeSlider = audioSliders.Q<Slider>("MasterSlider");
        masterVolumeSlider.RegisterValueChangedCallback(OnVolumeChangeMaster);

        musicVolumeSlider = audioSliders.Q<Slider>("MusicSlider");
        musicVolumeSlider.RegisterValueChangedCallback(OnVolumeChangeMusic);

        SFXVolumeSlider = audioSliders.Q<Slider>("SFXSlider");
        SFXVolumeSlider.RegisterValueChangedCallback(OnVolumeChangeSFX);

        audiosaas = GetComponent<AudioSource>();

        Scene scene = SceneManager.GetActiveScene();
        // In these scenes Escape pauses the game and movement is gated. Only the first two also
        // get the concede prompt in MainMenuButtonClicked, so Inventory(test)_Puppet leaves
        // directly with completion set to 1.
        if (scene.name == "EnemyAITest 1" || scene.name == "Build1_Puppet" || scene.name == "Inventory(test)_Puppet")
        {
            mainMenuButton.text = "Quit to menu";
            dungeon = true;
        }
        if (scene.name == "EscapePod_Puppet"){
            pauseMenu.pickingMode = PickingMode.Ignore;
            escapePod = true;
            saveAndQuit.visible = true;


        }
        player = GameObject.FindGameObjectWithTag("Player");
        // ResumeGame below uses the dungeon's inventory, which is spawned with the player.
        if(dungeon == true && inventory == null){
            inventory = FindAnyObjectByType<InventoryController>();
        }

        // AudioManager receives the sliders, names and labels before ResumeGame, which saves the
        // sound data.
        audioManager.OnStart(masterVolumeSlider, musicVolumeSlider, SFXVolumeSlider, mixerMasterVolume, mixerMusicVolume, mixerSFXVolume, masterVolumeValue, musicVolumeValue, SFXVolumeValue);
        // Time.timeScale is global and survives scene loads, so resuming here undoes a pause left
        // over from the previous scene.
        ResumeGame();
        pauseMenu.pickingMode = PickingMode.Ignore;
    }
    private void Update()
    {
        //pause
        if (escapePod == true && Input.GetKeyDown(KeyCode.Escape) && screen.GetComponent<ScreenOn>().screenUp)
        {
            if(howToPlayOpen == true){
                howToPlayCanvas.SetActive(false);
                howToPlayOpen = false;
                audiosaas.PlayOneShot(ac[0]);

                backButtonClicked();
            }else{
                if(isPaused){
                    saveData.SaveSoundData();
                    ResumeGame();
                    screen.GetComponent<MeshCollider>().enabled = true;
                    pauseMenu.pickingMode = PickingMode.Ignore;
                }else
                {
                    PauseGame();
                    // The screen's collider stays off while paused and is turned back on by Escape
                    // or the Resume button.
                    screen.GetComponent<MeshCollider>().enabled = false;
                }
            }
        }

        // This runs every frame: an open inventory stops movement and a closed one restores it.
        // The pause check comes after, so being paused wins over the restore.
        if (dungeon == true){
            if (inventory != null)
            {
                if (inventory.isActive)
                {
                    player.GetComponent<PlayerHealth>().TogglePlayerMovement(false);

                }else
                {
                    player.GetComponent<PlayerHealth>().TogglePlayerMovement(true);

                }
            }
            if (isPaused)
            {
                player.GetComponent<PlayerHealth>().TogglePlayerMovement(false);

            }

            // Escape is ignored once the player's health is 0 or less.
            if (Input.GetKeyDown(KeyCode.Escape) && player.GetComponent<PlayerHealth>().GetHealth() > 0)
            {
                if(howToPlayOpen == true){
                    howToPlayCanvas.SetActive(false);
                    howToPlayOpen = false;
                    audiosaas.PlayOneShot(ac[0]);

                    backButtonClicked();
                }else{
                    if(isPaused)
                    {
                        saveData.SaveSoundData();
                        ResumeGame();
                        pauseMenu.pickingMode = PickingMode.Ignore;
                        inventory.canInteract = true;
                    }
                    else
                    {
                        // The inventory spawns with the player, so it is looked up here if Start
                        // ran before it existed.
                        if(inventory==null){
                            inventory = FindAnyObjectByType<InventoryController>();
                        }
                        inventory.canInteract = false;
                        // An open inventory is closed first so it does not stay on screen under
                        // the pause menu.
                        if(inventory.isActive == true){
                        inventory.InventoryHide();
                        }
                        PauseGame();
                    }
                }
            }
        }
    }
    /// <summary>
    /// This hides the menu, restores time and re-enables interaction. It empties pauseMenu, so
    /// PauseGame must add the label and buttons again.
    /// </summary>
    public void ResumeGame()
    {
        pauseMenu.visible = false;
        saveData.SaveSoundData();
        
        
        if(escapePod == true){
            screen.SetActive(true);
        }
        // The dungeon's inventory may not be spawned yet when Start calls this.
        if(dungeon == true && inventory != null){
            inventory.canInteract = true;
        }
        pauseMenu.Clear();
        pauseLabel.visible = false;
        Time.timeScale = 1f;
        isPaused = false;
        // Ignore applies only to the container itself; its child buttons can still be clicked,
        // while clicks on its empty area fall through.
        pauseMenu.pickingMode = PickingMode.Ignore;
    }
    /// <summary>
    /// Freezing timeScale stops time-scaled updates and physics; Update still runs, so Escape can
    /// resume.
    /// </summary>
    public void PauseGame()
    {
        pauseMenu.visible = true;
        pauseLabel.visible = true;
        pauseMenu.Add(pauseLabel);
        pauseMenu.Add(pauseButtons);
        Time.timeScale = 0f;
        isPaused = true;

    }

    //concede run button
    void NoButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        pauseMenu.Clear();
        pauseMenu.Add(pauseLabel);
        pauseMenu.Add(pauseButtons);

    }

    /// <summary>
    /// The pause panel is removed while the canvas shows; Escape in Update closes the canvas and
    /// restores the buttons.
    /// </summary>
    void HowToPlayButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        howToPlayOpen = true;
        pauseMenu.Clear();
        howToPlayCanvas.SetActive(true);
    }

    /// <summary>
    /// Conceding deletes both run save files, resets completion to 0 and returns to the main menu.
    /// File.Delete does nothing for a missing file, so a run with no saves still concedes.
    /// </summary>
    void YesButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        if (Path.Combine(Application.persistentDataPath, "EPSaveFile") != null)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "EPSaveFile"));
        }
        if (Path.Combine(Application.persistentDataPath, "InvSaveFile") != null)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "InvSaveFile"));
        }
        saveData.completionCheck.SetCompletion(0);
        saveData.SaveCompletionCheck();
        SceneManager.LoadScene("MainMenu_Puppet");       
    }
    /// <summary>
    /// Returns from settings, or from how-to-play via Escape, to the main pause panel.
    /// </summary>
    void backButtonClicked(){
        audiosaas.PlayOneShot(ac[0]);
        pauseMenu.Clear();
        pauseMenu.Add(pauseLabel);
        pauseMenu.Add(pauseButtons);
    }
    /// <summary>
    /// Returns from the audio panel to the settings panel.
    /// </summary>
    void backClicked(){
        audiosaas.PlayOneShot(ac[0]);
        pauseMenu.Clear();
        pauseMenu.Add(settingsButtons);
    }

    void SettingsButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        pauseMenu.Clear();
        pauseMenu.Add(settingsButtons);
    }
    void VolumeSettingsButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        pauseMenu.Clear();
        pauseMenu.Add(audioSliders);
    }
    void ResumeButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        saveData.SaveSoundData();
        ResumeGame();
        if (escapePod)
        {
            screen.GetComponent<MeshCollider>().enabled = true;
        }
        pauseMenu.pickingMode = PickingMode.Ignore;
    }
    /// <summary>
    /// The two listed dungeon scenes ask for confirmation through the concede panel; other scenes
    /// mark completion as 1 and load the menu at once.
    /// </summary>
    void MainMenuButtonClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        Scene scene = SceneManager.GetActiveScene();
        if (scene.name == "EnemyAITest 1" || scene.name == "Build1_Puppet")
        {
            pauseMenu.Clear();
            pauseMenu.Add(concedeRun);
        }
        else{
            
            saveData.completionCheck.SetCompletion(1);
            saveData.SaveCompletionCheck();
            SceneManager.LoadScene("MainMenu_Puppet");
        }
    }
    void SaveAndQuitClicked()
    {
        audiosaas.PlayOneShot(ac[0]);
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    //save data stuff
    void OnVolumeChangeMaster(ChangeEvent<float> evt)
    {
        audioManager.OnVolumeChangeEvent(evt.newValue, masterVolumeSlider, masterVolumeValue, mixerMasterVolume);
        saveData.soundData.masterVolume = masterVolumeSlider.value;
    }
    void OnVolumeChangeMusic(ChangeEvent<float> evt)
    {
        audioManager.OnVolumeChangeEvent(evt.newValue, musicVolumeSlider, musicVolumeValue, mixerMusicVolume);
        saveData.soundData.musicVolume = musicVolumeSlider.value;
    }
    void OnVolumeChangeSFX(ChangeEvent<float> evt)
    {
        audioManager.OnVolumeChangeEvent(evt.newValue, SFXVolumeSlider, SFXVolumeValue, mixerSFXVolume);
        saveData.soundData.SFXVolume = SFXVolumeSlider.value;
    }
}
