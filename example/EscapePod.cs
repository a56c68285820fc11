// The escape pod: the star map and its save, the intro canvas, the monitor screens, the camera,
// the pause menu and the small screen's counters.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Button = UnityEngine.UI.Button;
using Slider = UnityEngine.UI.Slider;

public static partial class Scenes
{
    /// <summary>
    /// Index 0 is the Off material and index 1 the On material; callers start with index 0.
    /// </summary>
    private static List<Material> Materials(string name) => new List<Material> { Asset<Material>(name + "Off"), Asset<Material>(name + "On") };

    private static GameObject MapButton()
    {
        // The info board is its own prefab, handed to TextBox as the panel shown on hover.
        GameObject board = Prefab("InfoBoard", typeof(RectTransform), typeof(Image));
        Obj(board, "Text", typeof(RectTransform), typeof(TextMeshProUGUI));
        GameObject button = Prefab("MapButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(LineRenderer), typeof(EPButtonIdentifier), typeof(TextBox));
        // Top and bottom anchors sit 40 above and below the button centre.
        Obj(button, "Top", typeof(RectTransform)).transform.localPosition = new Vector3(0f, 40f, 0f);
        Obj(button, "Bottom", typeof(RectTransform)).transform.localPosition = new Vector3(0f, -40f, 0f);
        // The image and the line start hidden.
        Get<Image>(button).enabled = false;
        LineRenderer line = Get<LineRenderer>(button);
        List<Material> lineMat = Materials("Line");
        line.material = lineMat[0];
        line.enabled = false;
        Wire(Get<EPButtonIdentifier>(button), "lineMat", lineMat, "interactable", true, "thisButton", Get<Button>(button), "line", line, "hideTime", 0.5f);
        // The side bounds of ±700 and the height bounds of -540 to 400 limit where the info board
        // is placed.
        Wire(Get<TextBox>(button), "infoBoard", board, "SideBounds", new Vector2(-700f, 700f), "heightBounds", new Vector2(-540f, 400f));
        // Click calls PressButton; pointer enter and exit call ShowText and CloseText.
        Host.OnClick(Get<Button>(button), Get<EPButtonIdentifier>(button), nameof(EPButtonIdentifier.PressButton));
        Host.OnEvent(button, EventTriggerType.PointerEnter, Get<TextBox>(button), nameof(TextBox.ShowText));
        Host.OnEvent(button, EventTriggerType.PointerExit, Get<TextBox>(button), nameof(TextBox.CloseText));
        return button;
    }

    /// <summary>
    /// The pause menu with its views, AudioManager and how-to-play canvas, saving through the given
    /// SaveData or, without one, its own.
    /// </summary>
    private static GameObject PauseMenuObject(SaveData saveData, GameObject screen)
    {
        GameObject howToPlay = Obj("HowToPlayCanvas", typeof(RectTransform), typeof(Canvas));
        GameObject pause = Obj("PauseMenu", typeof(UIDocument), typeof(AudioSource), typeof(AudioManager), typeof(PauseMenu));
        // A null saveData adds a SaveData to the pause object, so AudioManager and PauseMenu share
        // whichever instance results.
        saveData = saveData ?? pause.AddComponent<SaveData>();
        Get<UIDocument>(pause).visualTreeAsset = View("PauseMenu");
        Wire(Get<AudioManager>(pause), "audioMixer", mixer, "saveData", saveData);
        Wire(Get<PauseMenu>(pause), "settingsTemplate", View("Settings"), "audioSettings", View("AudioSettings"), "concedeRunTemplate", View("ConcedeRun"),
            "howToPlayCanvas", howToPlay, "audioManager", Get<AudioManager>(pause), "audioMixer", mixer, "saveData", saveData,
            "screen", screen, "ac", new[] { Clip("MenuClick", 0.2f) });
        return pause;
    }

    private static void EscapePod()
    {
        // One button prefab is shared by the map manager and the save manager.
        GameObject buttonPrefab = MapButton();
        GameObject managers = Obj("------Manager------");
        GameObject map = Obj(managers, "MapManager", typeof(EPMapManager));
        GameObject save = Obj(managers, "SaveManager", typeof(SaveData), typeof(EPSaveManager));
        GameObject canvas = Obj("MapCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        canvas.tag = "Canvas";
        GameObject buttons = Obj(canvas, "Buttons", typeof(RectTransform));
        // The map and save managers reference each other, and both place buttons under the same
        // parent.
        Wire(Get<EPMapManager>(map), "buttonPrefab", buttonPrefab, "buttonParent", buttons, "saveMan", Get<EPSaveManager>(save),
            "startButtonYCord", -480, "buttonXMovement", new Vector2(-450f, 150f), "buttonYMovement", 160f,
            "consecutiveButtonXOffset", 150f, "sideBounds", new Vector2(-600f, 600f));
        Wire(Get<EPSaveManager>(save), "mapMan", Get<EPMapManager>(map), "saveData", Get<SaveData>(save), "buttonPrefab", buttonPrefab, "buttonParent", buttons.transform);

        GameObject camera = Obj("Main_Camera", typeof(Camera), typeof(MainCamera));
        camera.tag = "MainCamera";
        // The camera is at z -9.5 and the screen at -6.5, so the screen is 3 units in front of it
        // and slightly lower.
        camera.transform.position = new Vector3(0.32f, 2.23f, -9.5f);
        Wire(Get<MainCamera>(camera), "speed", 2f, "rotationSpeed", 5f, "exitTime", 0.5f,
            "rotationDirections", MainCamera.RotationDirection.Horizontal | MainCamera.RotationDirection.Vertical,
            "acceleration", new Vector2(2000f, 2000f), "sensitivity", new Vector2(100f, 100f), "maxVerticalAngleFromHorizon", 30f,
            "maxHorizontalAngleFromHorizon", 60f, "inputLagPeriod", 0.005f, "rotationChoice", MainCamera.RotationChoice.Mouse);
        GameObject screen = Obj("Screen", typeof(MeshRenderer), typeof(MeshCollider), typeof(ScreenOn));
        screen.transform.position = new Vector3(0.32f, 2f, -6.5f);
        screen.transform.localScale = new Vector3(1.6f, 0.9f, 1f);
        // The screen swaps between its Off and On materials from Materials("Screen").
        Wire(Get<ScreenOn>(screen), "waitTime", 2f, "m_renderer", Get<MeshRenderer>(screen), "increaseAmount", 2f, "materials", Materials("Screen"));
        GameObject small = Obj("SmallScreen", typeof(MeshRenderer), typeof(ScreenOnSmallScreen));
        Wire(Get<ScreenOnSmallScreen>(small), "waitTime", 0.5f, "m_renderer", Get<MeshRenderer>(small), "materials", Materials("SmallScreen"));
        Get<AudioSource>(Obj("MonitorAudio", typeof(AudioSource))).clip = Clip("MonitorHum", 10f);

        // Passing null gives the pause menu its own SaveData, separate from the save manager's,
        // and hands it the screen.
        PauseMenuObject(null, screen);
        PodProps(screen, canvas);

        GameObject info = Obj("SmallScreenCanvas", typeof(RectTransform), typeof(Canvas), typeof(SmallScreenInfo));
        SmallScreenInfo smallInfo = Get<SmallScreenInfo>(info);
        smallInfo.healthText = Obj(info, "HealthText", typeof(RectTransform), typeof(TextMeshProUGUI));
        smallInfo.lightAmmoText = Obj(info, "LightAmmoText", typeof(RectTransform), typeof(TextMeshProUGUI));
        smallInfo.mediumAmmoText = Obj(info, "MediumAmmoText", typeof(RectTransform), typeof(TextMeshProUGUI));
        smallInfo.heavyAmmoText = Obj(info, "HeavyAmmoText", typeof(RectTransform), typeof(TextMeshProUGUI));
        smallInfo.healthBar = Get<Slider>(Obj(info, "HealthBar", typeof(RectTransform), typeof(Slider)));
        // The health bar's range tops out at 100.
        smallInfo.healthBar.maxValue = 100f;
        // The ammo counter writes to the small screen's counters.
        Get<AmmoCounter>(Obj("AmmoCounter", typeof(AmmoCounter))).smallScreen = smallInfo;

        GameObject intro = Obj("StartCanvas", typeof(RectTransform), typeof(Canvas), typeof(StartAndEndCanvas));
        StartAndEndCanvas start = Get<StartAndEndCanvas>(intro);
        start.objAnim = Obj(intro, "IntroPanel", typeof(RectTransform), typeof(Animator));
        start.screenAnim = Obj("ScreenFrame", typeof(Animator));
        // The intro canvas drives its own panel and the scene's ScreenFrame animator.
        start.esc = Clip("Esc", 0.2f);
    }
}
