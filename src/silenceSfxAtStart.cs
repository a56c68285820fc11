using UnityEngine;

/// <summary>
/// This class silences the soundFX of a gameObject. Since sounds will be played on instantiate.
/// This class sets the volume to 0 to prevent this. And resets it later
/// </summary>
public class silenceSfxAtStart : PropUtility
{
    public AudioSource ass;
    public float volumeBeforeZero;

    private void Start()
    {
        // Base setup runs first.
        base.Start();

        // The configured volume is saved before muting, and PostGeneration puts it back.
        volumeBeforeZero = ass.volume;
        ass.volume = 0;
    }

    override public void PostGeneration()
    {
        ass.volume = volumeBeforeZero;
    }

    override public void PreGeneration()
    {
    }
}
