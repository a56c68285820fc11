using UnityEngine;

/// <summary>
/// The sounds and effect of a bullet hitting one kind of material.
/// </summary>
[CreateAssetMenu(fileName = "ImpactSounds", menuName = "ScriptableObjects/ImpactSounds", order = 1)]
public class ImpactSounds : ScriptableObject
{
    public AudioClip[] sounds;
    public GameObject VFX;
}
