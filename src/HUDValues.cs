/*
 * Drives the player HUD. Each frame it copies health and gravity-gun power to sliders and writes
 * the three ammo counts, showing magazine/reserve for the equipped gun's ammo type. ShowCurrentMag
 * maps the equipped gun's type to index and highlights the matching ammo panel. HudUpdate does
 * this after a 0.8 second delay, with the ammo text frozen meanwhile, while InstaHudUpdate does it
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDValues : MonoBehaviour
{
    [SerializeField]
    Slider hpSlider;
    [SerializeField]
    Slider GravSlider;
    [SerializeField]
    List<GameObject> ammoInMag;
    [SerializeField]
    List<TextMeshProUGUI> ammoInMagText;
    [SerializeField]
    List<GameObject> ammoHighlight;
    PlayerHealth playerHealth;
    PlayerShooting playerShooting;
    InventoryController invControl;
    [SerializeField]
    HUDWeaponShow weapon;
    /// <summary>
    /// Chooses which ammo line shows magazine/reserve: 1 is light, 2 is medium, 3 is heavy. Any
    /// other value, such as 4 for no gun or the initial 0, shows plain reserve counts.
    /// </summary>
    int index;

    bool updateAmmo = true;

    void Start()
    {
        playerHealth = FindObjectOfType<PlayerHealth>();
        playerShooting = FindObjectOfType<PlayerShooting>();
        // Read from this same GameObject, so the InventoryController must sit next to this
        // component.
        invControl = GetComponent<InventoryController>();
    }

    void Update()
    {
        hpSlider.value = playerHealth.GetHealth();
        GravSlider.value = playerHealth.GetGravityGunPower();
        if (updateAmmo)
        {
            switch (index)
            {
                case 1:
                    // With a pistol, the light ammo line shows magazine over reserve, e.g. "12/40"
                    // for 12 rounds in the magazine and 40 in the inventory.
                    ammoInMagText[0].text = playerShooting.currentInMagazine + "/" + invControl.lightAmmoInInv;
                    ammoInMagText[1].text = invControl.mediumAmmoInInv.ToString();
                    ammoInMagText[2].text = invControl.heavyAmmoInInv.ToString();
                    break;
                case 2:
                    ammoInMagText[0].text = invControl.lightAmmoInInv.ToString();
                    ammoInMagText[1].text = playerShooting.currentInMagazine + "/" + invControl.mediumAmmoInInv;
                    ammoInMagText[2].text = invControl.heavyAmmoInInv.ToString();
                    break;
                case 3:
                    ammoInMagText[0].text = invControl.lightAmmoInInv.ToString();
                    ammoInMagText[1].text = invControl.mediumAmmoInInv.ToString();
                    ammoInMagText[2].text = playerShooting.currentInMagazine + "/" + invControl.heavyAmmoInInv;
                    break;
                default:
                    ammoInMagText[0].text = invControl.lightAmmoInInv.ToString();
                    ammoInMagText[1].text = invControl.mediumAmmoInInv.ToString();
                    ammoInMagText[2].text = invControl.heavyAmmoInInv.ToString();

                    break;
            }
        }
    }

    IEnumerator UpdateRoutine(float time)
    {
        // Ammo text stops updating during the wait, so the old values stay on screen until the new
        // gun image and highlight are applied.
        updateAmmo = false;
        yield return new WaitForSeconds(time);
        weapon.CheckGunImage();
        ShowCurrentMag();
        updateAmmo = true;
    }

    public void HudUpdate()
    {
        StartCoroutine(UpdateRoutine(0.8f));
    }

    public void InstaHudUpdate()
    {
        weapon.CheckGunImage();
        ShowCurrentMag();
    }

    private void ShowCurrentMag()
    {
        // With no equipped gun, or a gun of type None, every highlight is hidden and index 4 falls
        // through to Update's default branch.
        if (invControl.equippedGun != null)
        {
            switch (invControl.equippedGun.itemData.gunType)
            {
                case ItemData.GunType.None:
                    index = 4;
                    foreach (GameObject go in ammoHighlight)
                    {
                        go.SetActive(false);
                    }

                    break;
                // Each gun type lights only its own ammo panel, so ammoHighlight needs at least
                // three entries in light, medium, heavy order.
                case ItemData.GunType.Pistol:
                    index = 1;
                    ammoHighlight[0].SetActive(true);
                    ammoHighlight[1].SetActive(false);
                    ammoHighlight[2].SetActive(false);
                    break;
                case ItemData.GunType.Rifle:
                    index = 2;
                    ammoHighlight[0].SetActive(false);
                    ammoHighlight[1].SetActive(true);
                    ammoHighlight[2].SetActive(false);
                    break;
                case ItemData.GunType.Shotgun:
                    index = 3;
                    ammoHighlight[0].SetActive(false);
                    ammoHighlight[1].SetActive(false);
                    ammoHighlight[2].SetActive(true);
                    break;
            }
        }
        else
        {
            index = 4;
            foreach (GameObject go in ammoHighlight)
            {
                go.SetActive(false);
            }
        }
    }
}
