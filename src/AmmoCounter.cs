/*
 * Each frame this gathers the player's health and the total of each ammo type and pushes them to
 * any SmallScreenInfo in the scene. The totals come from the InventoryController's reserve plus
 * the ChangeWeapon magazines. Only one instance is kept, and it survives scene loads. When no
 * inventory exists, the fields keep their last values, so the screen still shows the last known
 * counts.
 */
using UnityEngine;


public class AmmoCounter : MonoBehaviour
{
    public static AmmoCounter instance;
    public SmallScreenInfo smallScreen;
    public InventoryController invController;
    public int health;
    public int lightAmmo;
    public int mediumAmmo;
    public int heavyAmmo;

    // Start is called before the first frame update
    void Start()
    {
        // The first copy claims the static slot and is kept across scene loads; any later copy
        // destroys itself.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (FindObjectOfType<InventoryController>())
        {
            ChangeWeapon weapon = FindObjectOfType<ChangeWeapon>();
            health = FindObjectOfType<InventoryController>().playerHealth;
            // Each total is inventory reserve plus weapon.GetMagazine for slots 0, 1 and 2; e.g.
            // 60 in inventory and 12 from GetMagazine(0) gives lightAmmo 72.
            lightAmmo = FindObjectOfType<InventoryController>().lightAmmoInInv + weapon.GetMagazine(0);
            mediumAmmo = FindObjectOfType<InventoryController>().mediumAmmoInInv + weapon.GetMagazine(1);
            heavyAmmo = FindObjectOfType<InventoryController>().heavyAmmoInInv + weapon.GetMagazine(2);
        }
        if(FindObjectOfType<SmallScreenInfo>())
        {
            // When an EPMapManager exists and buttonLineID is 0, fixed values replace the gathered
            // ones before display.
            if (FindObjectOfType<EPMapManager>() && EPMapManager.buttonLineID == 0)
            {
                health = 100;
                lightAmmo = 30;
                mediumAmmo = 0;
                heavyAmmo = 0;
            }
            FindObjectOfType<SmallScreenInfo>().updateValues(health, lightAmmo, mediumAmmo, heavyAmmo);
        }
    }
}
