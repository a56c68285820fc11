using UnityEngine;

/// <summary>
/// The menu's slider reference; the menu keeps it and reads nothing from it.
/// </summary>
public class CustomSlider : MonoBehaviour
{
}
