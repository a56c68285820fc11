/*
 * Displays health on a slider and the three ammo counts as text. AmmoCounter feeds it through
 * updateValues each frame while one exists in the scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SmallScreenInfo : MonoBehaviour
{
    public GameObject healthText;
    public GameObject lightAmmoText;
    public GameObject mediumAmmoText;
    public GameObject heavyAmmoText;

    public Slider healthBar;


    public TextMeshProUGUI healthTMP;
    public TextMeshProUGUI lightTMP;
    public TextMeshProUGUI mediumTMP;
    public TextMeshProUGUI heavyTMP;

    public int health;
    public int lightAmmo;
    public int mediumAmmo;
    public int heavyAmmo;

    // Start is called before the first frame update
    void Start()
    {
        // The text components are cached from the assigned objects, so these public fields are
        // overwritten at start, and updateValues needs Start to have run first.
        healthTMP = healthText.GetComponent<TextMeshProUGUI>();
        lightTMP = lightAmmoText.GetComponent<TextMeshProUGUI>();
        mediumTMP = mediumAmmoText.GetComponent<TextMeshProUGUI>();
        heavyTMP = heavyAmmoText.GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Stores the four values, then shows health on healthBar and writes the three ammo counts as
    /// text.
    /// </summary>
    public void updateValues(int health1, int lightAmmo1, int mediumAmmo1, int heavyAmmo1)
    {
        health = health1;
        lightAmmo = lightAmmo1;
        mediumAmmo = mediumAmmo1;
        heavyAmmo = heavyAmmo1;

        // Slider clamps the value to its range; e.g. AmmoCounter's fixed 100 fills the bar when
        // its maximum is 100.
        healthBar.value = health;
        lightTMP.text = lightAmmo.ToString();
        mediumTMP.text = mediumAmmo.ToString();
        heavyTMP.text = heavyAmmo.ToString();
    }
}
