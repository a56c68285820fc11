/*
 * Drives volume settings through an AudioMixer, with the mixer parameter names, sliders and labels
 * all supplied by the caller. OnStart loads saved sound data through SaveData and pushes each
 * saved level to its mixer parameter, slider and label. OnVolumeChangeEvent and OnVolumeChange
 * push one slider's new value to the mixer and refresh its label.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UIElements;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private SaveData saveData;

    void Awake()
    {

    }

    public void OnVolumeChangeEvent(float evt, Slider slider, Label label, string mixerName)
    {
        OnVolumeChange(evt, slider, label, mixerName);
    }

    public void OnVolumeChange(float evt, Slider slider, Label label, string mixerName)
    {
        SliderVolumeValueToText(slider, label);
        audioMixer.SetFloat(mixerName, evt);
    }

    public void SliderVolumeValueToText(Slider slider, Label label)
    {
        // Shifts the value up by 80 and truncates toward zero, so -80 shows 0 and -20.5 shows 59.
        label.text = ((int)(slider.value + 80)).ToString();
    }

    public void OnStart(Slider masterSlider, Slider musicSlider, Slider SFXSlider, string mixerMaster, string mixerMusic,
        string mixerSFX, Label master, Label music, Label SFX)
    {
        saveData.LoadSoundData();
        audioMixer.SetFloat(mixerMaster, saveData.soundData.masterVolume);
        audioMixer.SetFloat(mixerMusic, saveData.soundData.musicVolume);
        audioMixer.SetFloat(mixerSFX, saveData.soundData.SFXVolume); 
        masterSlider.value = saveData.soundData.masterVolume;
        musicSlider.value = saveData.soundData.musicVolume;
        SFXSlider.value = saveData.soundData.SFXVolume;
        // Runs after the slider assignments because each label's text is read back from its
        // slider's value.
        SliderVolumeValueToText(masterSlider, master);
        SliderVolumeValueToText(musicSlider, music);
        SliderVolumeValueToText(SFXSlider, SFX);
    }
}
