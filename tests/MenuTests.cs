/*
 * Drives the main menu's UI Toolkit buttons and settings pages through the host, and checks which
 * elements are shown, what gets saved and which scene loads. Shown looks up a displayed element by
 * name. The settings test calls Restart on the same save folder to check that saved values come
 * back at the next launch.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Hosting;
using UnityEngine.UIElements;
using Xunit;

public class MenuTests : GameTest
{
    private static bool Shown(string name) => Host.ShownElement<VisualElement>(name) != null;

    [Fact]
    public void MenuPagesQuitAndPlay()
    {
        // Old save files and nonzero map state exist, but no completion file has been written, so
        // Continue stays hidden.
        File.WriteAllText(SavePath("EPSaveFile"), "map");
        File.WriteAllText(SavePath("InvSaveFile"), "items");
        EPMapManager.buttonLineID = 5;
        StartAndEndCanvas.mapLoadCount = 3;
        Load("MainMenu_Puppet");
        Wait(0.1f);
        Assert.False(Shown("ContinueButton"));

        Assert.True(Host.ClickUi("OptionsButton"));
        Assert.True(Shown("VolumeSettings"));
        // The options page replaces the main page, so the logo is hidden; Back brings every main
        // button back.
        Assert.False(Shown("Logo"));
        Assert.True(Host.ClickUi("BackButton"));
        foreach (string button in new[] { "PlayButton", "HowToPlayButton", "OptionsButton", "CreditsButton", "QuitButton", "Logo" })
        {
            Assert.True(Shown(button), button);
        }

        Host.ClickUi("HowToPlayButton");
        Assert.True(Host.Find("HowToPlayCanvas").activeSelf);
        // Escape closes the how-to-play canvas and shows the menu again.
        Host.Key(KeyCode.Escape);
        Assert.False(Host.Find("HowToPlayCanvas").activeSelf);
        Assert.True(Shown("PlayButton"));

        Host.ClickUi("QuitButton");
        Assert.True(Host.QuitCalled);

        // Play deletes both save files and resets the line ID and load count before loading the
        // escape pod on the next frame.
        Host.ClickUi("PlayButton");
        Assert.False(File.Exists(SavePath("EPSaveFile")));
        Assert.False(File.Exists(SavePath("InvSaveFile")));
        Assert.Equal(0, EPMapManager.buttonLineID);
        Assert.Equal(0, StartAndEndCanvas.mapLoadCount);
        Host.Frame();
        Assert.Equal("EscapePod_Puppet", ActiveScene);
    }

    [Fact]
    public void ContinueShowsOnlyAfterACompletedLevel()
    {
        // A completion of 1 makes Continue available, and pressing it loads the escape pod.
        File.WriteAllText(SavePath("CompletionCheck.json"), "{\"mapCompletion\":1}");
        Load("MainMenu_Puppet");
        Wait(0.1f);

        Assert.True(Host.ClickUi("ContinueButton"));
        Host.Frame();
        Assert.Equal("EscapePod_Puppet", ActiveScene);
    }

    [Fact]
    public void CreditsButtonLoadsTheCredits()
    {
        Load("MainMenu_Puppet");
        Wait(0.1f);
        Host.ClickUi("CreditsButton");
        Host.Frame();
        Assert.Equal("Credits_Puppet", ActiveScene);
    }

    [Fact]
    public void SettingsAreAppliedSavedAndRestored()
    {
        Load("MainMenu_Puppet");
        Wait(0.1f);
        Host.ClickUi("OptionsButton");
        Host.ClickUi("VolumeSettings");
        // A slider value of -20 is written to the mixer's Volume parameter and shown as 60. It is
        // saved as masterVolume when Back is pressed.
        Host.SetUi("MasterSlider", "-20");
        AudioMixer mixer = Resources.Load<AudioMixerGroup>("AudioMixer").audioMixer;
        Assert.Equal(-20f, Host.Parameter(mixer, "Volume"));
        Assert.Equal("60", Host.ShownElement<Label>("MasterVolumeValue").text);
        Host.ClickUi("Back");
        Assert.Contains("\"masterVolume\":-20", File.ReadAllText(SavePath("SoundData.json")));

        Host.ClickUi("GraphicSettings");
        Host.SetUi("QualityOptions", "Potato");
        Host.SetUi("FPSOptions", "30");
        Host.SetUi("Vsync", "On");
        Host.SetUi("Screen", "Windowed");
        // Potato is quality level 0; the other choices give 30 frames per second, a vsync count of
        // 1 and windowed mode.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Host.ClickUi("Back");
        // Leaving the page writes all graphics choices to SettingsData.json in exactly this form.
        Assert.Equal("{\"FPSChoice\":1,\"targetFrameRate\":30,\"qualityLevel\":0,\"vSyncCount\":1,\"screenMode\":3}", File.ReadAllText(SavePath("SettingsData.json")));

        // Restart resets the host but keeps the save folder, so the menu reapplies the saved
        // values when it loads.
        Restart();
        Load("MainMenu_Puppet");
        Wait(0.1f);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        mixer = Resources.Load<AudioMixerGroup>("AudioMixer").audioMixer;
        Assert.Equal(-20f, Host.Parameter(mixer, "Volume"));
        Host.ClickUi("OptionsButton");
        Host.ClickUi("VolumeSettings");
        // The controls also show the restored values.
        Assert.Equal(-20f, Host.ShownElement<Slider>("MasterSlider").value);
        Assert.Equal("60", Host.ShownElement<Label>("MasterVolumeValue").text);
        Host.ClickUi("Back");
        Host.ClickUi("GraphicSettings");
        Assert.Equal("Potato", Host.ShownElement<DropdownField>("QualityOptions").value);
        Assert.Equal("Windowed", Host.ShownElement<DropdownField>("Screen").value);
        NoErrors();
    }
}
