/*
 * Updates the weapon HUD from the gun that ChangeWeapon reports as current in the scene.
 * CheckGunImage compares that gun's name with fixed strings. It first brightens or dims the F and
 * G icons by alpha, then picks a slot sprite and, for most names, a light sprite and color from
 * three parallel lists by one shared index. Start must run before CheckGunImage, since it looks up
 * the ChangeWeapon that CheckGunImage reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HUDWeaponShow : MonoBehaviour
{
    public Image F_icon;
    public Image G_icon;

    [SerializeField] private InventoryController invControl;
    [SerializeField] private Image slotImage;
    [SerializeField] private Image lightImage;
    [SerializeField] private List<Sprite> gunImages;
    [SerializeField] private List<Sprite> lightImages;
    [SerializeField] private List<Color32> lightColors;

    private ChangeWeapon changeWeapon;

    private void Start()
    {
        changeWeapon = FindObjectOfType<ChangeWeapon>();
    }

    //This is used for finding and setting weapon item's icon
    public void CheckGunImage()
    {
        // Both icons share one RGB and differ only in alpha: 255 marks the active one and 100 the
        // dimmed one. GlowStick lights F, GravityGun lights G, and any other gun dims both.
        if (changeWeapon.currentSceneGun.name == "GlowStick"){
            F_icon.GetComponent<Image>().color = new Color32(16, 149, 180, 255);
            G_icon.GetComponent<Image>().color = new Color32(16, 149, 180, 100);

        }
        else if(changeWeapon.currentSceneGun.name == "GravityGun"){
            F_icon.GetComponent<Image>().color = new Color32(16, 149, 180, 100);
            G_icon.GetComponent<Image>().color = new Color32(16, 149, 180, 255);
        }
        else{
            G_icon.GetComponent<Image>().color = new Color32(16, 149, 180, 100);
            F_icon.GetComponent<Image>().color = new Color32(16, 149, 180, 100);
        }

        // Each index must match the order of gunImages, lightImages and lightColors. GlowStick
        // uses index 0 with the light off, so it reads only gunImages[0]. A name not listed
        // reaches default and keeps the previous sprites.
        switch (changeWeapon.currentSceneGun.name)
        {
            case "Pistol":
                LightImageStuff(1, true);
                break;
            case "Rifle":
                LightImageStuff(2, true);
                break;
            case "Shotgun":
                LightImageStuff(3, true);
                break;
            case "GrenadeFrag":
                LightImageStuff(4, true);
                break;
            case "GrenadeSticky":
                LightImageStuff(5, true);
                break;
            case "KnockbackGrenade":
                LightImageStuff(6, true);
                break;
            case "StunGrenade":
                LightImageStuff(7, true);
                break;
            case "GravityGun":
                LightImageStuff(8, true);
                break;
            case "GlowStick":
                LightImageStuff(0, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Always sets the slot sprite. The light's sprite and color change only when it is enabled, so
    /// a disabled light keeps its old look. Each list must hold more than imgIndex entries:
    /// GravityGun at 8 needs nine.
    /// </summary>
    private void LightImageStuff(int imgIndex, bool enabled)
    {
        slotImage.sprite = gunImages[imgIndex];
        lightImage.enabled = enabled;
        if (enabled)
        {
            lightImage.sprite = lightImages[imgIndex];
            lightImage.color = lightColors[imgIndex];
        }
    }
}
