// EndScreen_Puppet and Credits_Puppet: the intro/end canvas with its animated panel, and the
// sound object that plays the escape clip on the way back to the menu.
using UnityEngine;

public static partial class Scenes
{
    private static void EndScreen() => EndCanvas("EndCanvas");

    private static void Credits() => EndCanvas("CreditsCanvas");

    private static void EndCanvas(string name)
    {
        Obj("SoundFX", typeof(AudioSource));
        GameObject canvas = Obj(name, typeof(RectTransform), typeof(Canvas), typeof(StartAndEndCanvas));
        GameObject panel = Obj(canvas, "Panel", typeof(RectTransform), typeof(Animator));
        panel.SetActive(false);
        StartAndEndCanvas end = Get<StartAndEndCanvas>(canvas);
        end.objAnim = panel;
        end.esc = Clip("Escape", 0.5f);
    }
}
