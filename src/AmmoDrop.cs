/*
 * On start, finds the scene's InventoryController and spawns one ammo pickup at this object's
 * position. The pickup type is picked at random, with extra weight on the ammo type the player
 * holds least of.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmmoDrop : MonoBehaviour
{
    [SerializeField]
    GameObject LightAmmo;
    [SerializeField]
    GameObject MediumAmmo;
    [SerializeField]
    GameObject HeavyAmmo;

    InventoryController PlayerInventory;

    private void Start()
    {
        PlayerInventory = FindObjectOfType<InventoryController>();
        DropAmmo();
    }

    public void DropAmmo()
    {
        List<GameObject> differentTypesOfAmmoToDrop = new List<GameObject>();
        differentTypesOfAmmoToDrop.Add(LightAmmo);
        differentTypesOfAmmoToDrop.Add(MediumAmmo);
        differentTypesOfAmmoToDrop.Add(HeavyAmmo);

        // A type that is strictly the lowest of the three and under 50 gets two extra entries, so
        // it fills 3 of 5 slots. For example, light 10, medium 20 and heavy 30 gives light a 3/5
        // chance. On a tie for lowest, no type is boosted and each type has a 1/3 chance.
        if (PlayerInventory.lightAmmoInInv < PlayerInventory.mediumAmmoInInv &&
            PlayerInventory.lightAmmoInInv < PlayerInventory.heavyAmmoInInv &&
            PlayerInventory.lightAmmoInInv < 50)
        {
            differentTypesOfAmmoToDrop.Add(LightAmmo);
            differentTypesOfAmmoToDrop.Add(LightAmmo);
        }
        if (PlayerInventory.mediumAmmoInInv < PlayerInventory.lightAmmoInInv &&
            PlayerInventory.mediumAmmoInInv < PlayerInventory.heavyAmmoInInv &&
            PlayerInventory.mediumAmmoInInv < 50)
        {
            differentTypesOfAmmoToDrop.Add(MediumAmmo);
            differentTypesOfAmmoToDrop.Add(MediumAmmo);
        }
        if (PlayerInventory.heavyAmmoInInv < PlayerInventory.mediumAmmoInInv &&
            PlayerInventory.heavyAmmoInInv < PlayerInventory.lightAmmoInInv &&
            PlayerInventory.heavyAmmoInInv < 50)
        {
            differentTypesOfAmmoToDrop.Add(HeavyAmmo);
            differentTypesOfAmmoToDrop.Add(HeavyAmmo);
        }

        // Integer Random.Range excludes its upper bound, so the index always falls inside the
        // list: 0..2, or 0..4 when a type was boosted.
        int i = Random.Range(0, differentTypesOfAmmoToDrop.Count);
        Instantiate(differentTypesOfAmmoToDrop[i], this.transform.position, Quaternion.identity); 
    }

}
