/*
 * Plays the escape pod scene: the time-frozen intro and its Space fast-forward, the star map of
 * level buttons, the pause menu built with UI Toolkit, and the small status screen. Input is sent
 * through Host (keys, pointer enter/exit, button presses, UI Toolkit clicks and slider values),
 * then the tests check animator triggers, the time scale, audio mixer parameters, UI state, the
 * JSON save files and which scene is active. Pressing a map button writes MapData.json and
 * CompletionCheck.json, and the following frame loads the level scene. One test presses a button,
 * reloads the pod, and expects the saved map to be rebuilt field for field.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Hosting;
using UnityEngine.UIElements;
using Xunit;
using Button = UnityEngine.UI.Button;

public class EscapePodTests : GameTest
{
    /// <summary>
    /// Mixer parameters are read with Host.Parameter, for example the pitch bend while the intro is
    /// fast-forwarded and the master volume set from the pause menu.
    /// </summary>
    private static AudioMixer Mixer => Resources.Load<AudioMixerGroup>("AudioMixer").audioMixer;

    /// <summary>
    /// Gathers the map buttons on one row by their line ID, in FindObjectsOfType order.
    /// </summary>
    private static EPButtonIdentifier[] Row(int row) => Object.FindObjectsOfType<EPButtonIdentifier>().Where(b => b.GetLineID() == row).ToArray();

    private static bool Open(EPButtonIdentifier b) => b.GetComponent<Button>().interactable;

    [Fact]
    public void IntroWaitsForAKeyThenShowsTheScreensAndCamera()
    {
        Load("EscapePod_Puppet");
        Wait(1f);
        // The intro holds the time scale at zero until a key is pressed.
        Assert.Equal(0f, Time.timeScale);
        Host.Key(KeyCode.Return);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("LetsDoThis", Host.Triggers(Host.Find("StartCanvas/IntroPanel").GetComponent<Animator>()));
        Assert.Contains("StartScreenAnim", Host.Triggers(Host.Find("ScreenFrame").GetComponent<Animator>()));
        // Holding Space runs time at 3x and sets PitchBend2 to the reciprocal, 1/3, without firing
        // LetsDoThis a second time; releasing Space returns both to 1.
        Host.Hold(KeyCode.Space);
        Host.Frames(2);
        Assert.Single(Host.Triggers(Host.Find("StartCanvas/IntroPanel").GetComponent<Animator>()), "LetsDoThis");
        Assert.Equal(3f, Time.timeScale);
        Assert.Equal(1f / 3f, Host.Parameter(Mixer, "PitchBend2"), 4);
        Host.Release(KeyCode.Space);
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);

        ScreenOn screen = Find<ScreenOn>();
        Wait(1.5f);
        // The screen is not yet up 1.5 s after the intro ends but is up by 3.5 s, with the "on"
        // materials and the start canvas hidden.
        Assert.False(screen.screenUp);
        Wait(2f);
        Assert.True(screen.screenUp);
        Assert.Equal(new Vector3(1.6f, 0.9f, 1f), screen.transform.localScale);
        Assert.Equal("ScreenOn", screen.GetComponent<MeshRenderer>().material.name);
        Assert.Equal("SmallScreenOn", Host.Find("SmallScreen").GetComponent<MeshRenderer>().material.name);
        Assert.False(Host.Find("StartCanvas").activeSelf);
        Assert.Equal(1f, Host.Parameter(Mixer, "PitchBend2"));

        Transform camera = Host.Find("Main_Camera").transform;
        Assert.Equal(new Vector3(0.32f, 2.23f, -7.5f), camera.position);
        // Each E press moves the camera between z = -7.5 and z = -9.5.
        Host.Key(KeyCode.E);
        Wait(1.5f);
        Assert.Equal(new Vector3(0.32f, 2.23f, -9.5f), camera.position);
        Host.Key(KeyCode.E);
        Wait(1.5f);
        Assert.Equal(new Vector3(0.32f, 2.23f, -7.5f), camera.position);

        Load("EscapePod_Puppet");
        // Holding Space straight from load must still finish the intro, with time scale and
        // monitor pitch back at 1.
        Host.Hold(KeyCode.Space);
        Wait(2.5f);
        Assert.False(Host.Find("StartCanvas").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, Host.Find("MonitorAudio").GetComponent<AudioSource>().pitch);
        Assert.True(Find<ScreenOn>().screenUp);
        NoErrors();
    }

    [Fact]
    public void StarMapGrowsARowPerPressAndOpensTheLevel()
    {
        Load("EscapePod_Puppet");
        Wait(0.1f);
        EPButtonIdentifier start = Assert.Single(Row(0));
        // Hovering the start button shows an InfoBoard describing the station; leaving it removes
        // the board after one frame.
        Host.Enter(start.gameObject);
        Assert.Equal("this is a Small\n spacestation.\n \n Loot: \n Guns", Host.Find("MapCanvas/InfoBoard(Clone)").GetComponentInChildren<TextMeshProUGUI>().text);
        Host.Exit(start.gameObject);
        Host.Frame();
        Assert.Null(Host.Find("MapCanvas/InfoBoard(Clone)"));

        Assert.True(Host.Press(start.gameObject));
        Assert.InRange(Row(1).Length, 2, 3);
        // Row 1 gets two or three new buttons, each interactable, within ±600 of local x, and with
        // a line drawn to the pressed button's Top point.
        Assert.All(Row(1), b => Assert.True(b.GetInteractable() && b.transform.localPosition.x > -600f && b.transform.localPosition.x < 600f));
        Assert.All(Row(1), b => Assert.Equal(start.transform.Find("Top").position, b.GetComponent<LineRenderer>().GetPosition(1)));
        Assert.False(Open(start));
        // The saved map data copies the pressed button's filth and density.
        Assert.Equal("{\"mapSize\":0,\"mapBiome\":2,\"mapReward\":0,\"mapFilth\":" + start.GetFilth() + ",\"mapDensity\":" + start.GetDensity() + "}", File.ReadAllText(SavePath("MapData.json")));
        Assert.Equal("{\"mapCompletion\":0}", File.ReadAllText(SavePath("CompletionCheck.json")));
        Assert.True(File.Exists(SavePath("EPSaveFile")));
        Host.Frame();
        Assert.Equal("Build1_Puppet", ActiveScene);

        for (int row = 2; row <= 7; row++)
        {
            Load("EscapePod_Puppet");
            Wait(1f);
            Host.Press(Row(row - 1).First(Open).gameObject);
            EPButtonIdentifier[] added = Row(row);
            // Row 3 and row 6 always hold one button, at local y 0 and 480, and row 7 never gets
            // any.
            if (row == 3 || row == 6)
            {
                Assert.Equal(new Vector3(0f, row == 3 ? 0f : 480f, 0f), Assert.Single(added).transform.localPosition);
            }
            else
            {
                Assert.InRange(added.Length, row == 7 ? 0 : 2, row == 7 ? 0 : 3);
            }
            Host.Frame();
        }
        NoErrors();
    }

    [Fact]
    public void SavedMapIsRebuiltOnTheNextVisit()
    {
        Load("EscapePod_Puppet");
        Wait(0.1f);
        Host.Press(Row(0)[0].gameObject);
        // Captures every field the map save should restore, including both line endpoints, so that
        // a rebuilt button can be compared as a single string.
        string Describe(EPButtonIdentifier b) => string.Join(" ", b.transform.localPosition, b.GetID(), b.GetLineID(), b.GetSize(), b.GetBiome(), b.GetLoot(), b.GetFilth(), b.GetDensity(), b.GetInteractable(), b.GetLineRendPos(0), b.GetLineRendPos(1));
        string[] saved = Row(1).Select(Describe).ToArray();
        Host.Frame();

        Load("EscapePod_Puppet");
        Wait(1f);
        Assert.Equal(saved, Row(1).Select(Describe).ToArray());
        Assert.All(Row(1), b => Assert.True(Open(b) && b.GetComponent<LineRenderer>().enabled && b.GetComponent<LineRenderer>().GetPosition(0) == b.GetLineRendPos(0)));
        Assert.False(Open(Row(0)[0]));
        // After the rebuild the static line ID points at row 1, the row that can be pressed next.
        Assert.Equal(1, EPMapManager.buttonLineID);
        NoErrors();
    }

    [Fact]
    public void PauseMenuInThePod()
    {
        Load("EscapePod_Puppet");
        Wait(0.1f);
        Host.Key(KeyCode.Space);
        Wait(3.5f);
        Host.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        // While paused the screen's collider is turned off.
        Assert.False(Host.Find("Screen").GetComponent<MeshCollider>().enabled);
        Assert.True(Host.ClickUi("SettingsButton"));
        Assert.True(Host.ClickUi("VolumeSettings"));
        // Setting the slider to -30 must reach the mixer's Volume parameter and be written to
        // SoundData.json once the menu is left.
        Assert.True(Host.SetUi("MasterSlider", "-30"));
        Assert.Equal(-30f, Host.Parameter(Mixer, "Volume"));
        Assert.True(Host.ClickUi("Back"));
        Assert.True(Host.ClickUi("BackButton"));
        Assert.True(Host.ClickUi("ResumeButton"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Host.Find("Screen").GetComponent<MeshCollider>().enabled);
        Assert.Contains("\"masterVolume\":-30", File.ReadAllText(SavePath("SoundData.json")));

        Host.Key(KeyCode.Escape);
        Host.ClickUi("SettingsButton");
        Host.ClickUi("VolumeSettings");
        Host.SetUi("MasterSlider", "-40");
        // Escape from inside the volume page closes the whole menu and resumes the game, yet the
        // -40 value is still saved.
        Host.Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Host.ShownElement<VisualElement>("MasterSlider"));
        Assert.Contains("\"masterVolume\":-40", File.ReadAllText(SavePath("SoundData.json")));
        Host.Key(KeyCode.Escape);
        // SaveAndQuit only logs Application.Quit; MainMenuButton records the map as complete, and
        // the main menu scene loads on the next frame.
        Host.ClickUi("SaveAndQuit");
        Assert.True(Logged("Application.Quit"));
        Host.ClickUi("MainMenuButton");
        Assert.Equal("{\"mapCompletion\":1}", File.ReadAllText(SavePath("CompletionCheck.json")));
        Host.Frame();
        Assert.Equal("MainMenu_Puppet", ActiveScene);
        NoErrors();
    }

    [Fact]
    public void SmallScreenShowsStartingHealthAndAmmo()
    {
        Load("EscapePod_Puppet");
        Wait(0.1f);
        SmallScreenInfo info = Find<SmallScreenInfo>();
        Assert.Equal(100f, info.healthBar.value);
        // At the start the light ammo shows 30, while the medium and heavy counts show 0.
        Assert.Equal(new[] { "30", "0", "0" }, new[] { info.lightTMP.text, info.mediumTMP.text, info.heavyTMP.text });
    }
}
