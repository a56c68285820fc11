/*
 * Switches what the player holds between the three guns, the gravity gun, the glow stick and four
 * grenades, with either a slot inventory or a survival inventory supplying ammo. Each ChangeTo
 * method returns early if the target scene object is already shown, a swap is running, or
 * PlayerShooting is reloading. Otherwise it saves the outgoing gun's magazine into savedMagazines,
 * points PlayerShooting at the new weapon and sets swapInProgress. It then runs swappingAnimation
 * or swapInstant, which hide the laser, rig and grenade aim, change the rig, swap the visible
 * objects, and restore them before clearing swapInProgress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ChangeWeapon : MonoBehaviour
{

    /// <summary>
    /// Chooses which inventory component Start looks up and whether gun changes read ammo from
    /// SlotInventory through AmmoFind.
    /// </summary>
    public enum InventorySystem
    {
        RoguelikeInventory,
        SurvivalInventory
    }


    public InventorySystem inventorySystem;

    private Animator anim;
    [HideInInspector] public PlayerShooting shooting;
    private RigControl rigControl;
    private GunLaser gunLaser;

    private SlotInventory inventory;

    private InventoryController inventoryController;
    private PlayerHealth playerHealth;

    /// <summary>
    /// Rounds left in each gun's magazine, kept so a gun keeps its count when swapped away and
    /// back: index 0 pistol, 1 assault rifle, 2 shotgun.
    /// </summary>
    [HideInInspector] public int[] savedMagazines = new int[3];

    /// <summary>
    /// Grenade prefabs, paired by index with inSceneGrenades: 0 frag, 1 stickable, 2 knockback, 3
    /// stun, as SurvivalInventoryEquip uses them.
    /// </summary>
    public GameObject[] grenades;

    /// <summary>
    /// Membership in this list is how the swap routines decide whether grenade throwing is turned
    /// off for the outgoing item and on for the incoming one.
    /// </summary>
    public List<GameObject> inSceneGrenades;

    [SerializeField] private Gun pistol;
    [SerializeField] private Gun assaultRifle;
    [SerializeField] private Gun shotgun;


    /// <summary>
    /// Set when a swap starts and cleared only at the end of swappingAnimation or swapInstant;
    /// while it is true every ChangeTo call returns without doing anything.
    /// </summary>
    [HideInInspector] public bool swapInProgress;

    /// <summary>
    /// The scene object now shown; compared against to reject re-selecting the same item, and
    /// hidden by the next swap.
    /// </summary>
    public GameObject currentSceneGun;

    [SerializeField] private GameObject inScenePistol;
    [SerializeField] private GameObject inSceneAssaultRifle;
    [SerializeField] private GameObject inSceneShotgun;
    [SerializeField] private GameObject inSceneGravityGun;
    [SerializeField] private GameObject inSceneGlowStick;


    private GrenadeThrowing grenadeThrowing;

    public ActiveItem currentItem;

    private HUDValues hudValues;

    /// <summary>
    /// Components must be found before any ammo is set, and ChangeToEmpty runs last so the player
    /// starts holding the glow stick.
    /// </summary>
    void Start()
    {
        playerHealth = GetComponentInParent<PlayerHealth>();

        if (inventorySystem == InventorySystem.RoguelikeInventory) 
        {
            inventory = FindObjectOfType<SlotInventory>();
        }

        if (inventorySystem == InventorySystem.SurvivalInventory)
        {
            inventoryController = FindObjectOfType<InventoryController>();
        }
        gunLaser = gameObject.GetComponentInChildren<GunLaser>();
        rigControl = gameObject.GetComponentInChildren<RigControl>();
        shooting = gameObject.GetComponentInChildren<PlayerShooting>();
        anim = gameObject.GetComponentInChildren<Animator>();
        grenadeThrowing = gameObject.GetComponentInChildren<GrenadeThrowing>();
        hudValues = FindObjectOfType<HUDValues>();

        grenadeThrowing.enabled = false;

        currentSceneGun = null;

        if (inventorySystem == InventorySystem.RoguelikeInventory)
        {
            inventory.SetAmmo(SlotInventory.AmmoType.pistol, 30);
            inventory.SetAmmo(SlotInventory.AmmoType.rifle, 50);
            inventory.SetAmmo(SlotInventory.AmmoType.shotgun, 15);
            // Reads shooting.currentWeapon.magazineSize, so PlayerShooting must already have a
            // weapon assigned; with a magazine of 12 the reserve would be 30 − 12 = 18.
            shooting.currentGunAmmo = inventory.GetAmmo(SlotInventory.AmmoType.pistol) - shooting.currentWeapon.magazineSize;

        }
        else
        {
            // Unlike the roguelike path, the survival reserve is the whole light ammo count, not
            // reduced by the magazine.
            shooting.currentGunAmmo = inventoryController.lightAmmoInInv;

        }

        savedMagazines[0] = shooting.currentInMagazine;

        shooting.RefreshAmmo();

       
        // The instant swap finishes within this call, so swapInProgress is false again before
        // Start returns.
        ChangeToEmpty(true);
        
    }

    /// <summary>
    /// Must run while shooting.currentInMagazine still belongs to the outgoing gun, which is why
    /// Change calls it before replacing currentWeapon; any other weapon type only logs an error.
    /// </summary>
    public void SetMagazine(Gun gun)
    {
        if (gun.weapon == Gun.Weapon.pistol)
        {
            savedMagazines[0] = shooting.currentInMagazine;
        }
        else if (gun.weapon == Gun.Weapon.assaultrifle)
        {
            savedMagazines[1] = shooting.currentInMagazine;
        }
        else if (gun.weapon == Gun.Weapon.shotgun)
        {
            savedMagazines[2] = shooting.currentInMagazine;
        }
        else
        {
            Debug.LogError("Magazine Error");
        }
    }

    /// <summary>
    /// A null gun or a weapon type outside the three guns reads as 0 rounds.
    /// </summary>
    public int GetMagazine(Gun gun)
    {
        if (gun)
        {
            if (gun.weapon == Gun.Weapon.pistol)
            {
                return savedMagazines[0];
            }
            if (gun.weapon == Gun.Weapon.assaultrifle)
            {
                return savedMagazines[1];
            }
            if (gun.weapon == Gun.Weapon.shotgun)
            {
                return savedMagazines[2];
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// The index must be 0 to 2; anything else throws from the array access.
    /// </summary>
    public int GetMagazine(int index)
    {
        return savedMagazines[index];
    }

    public void SetMagazine(int index, int ammoInMag)
    {
        savedMagazines[index] = ammoInMag;
    }

    /// <summary>
    /// Weapon types other than the three guns are ignored.
    /// </summary>
    public void ChangeGun(Gun gun)
    {
        if (gun.weapon == Gun.Weapon.pistol)
        {
            ChangeToPistol(gun);
        }

        else if (gun.weapon == Gun.Weapon.assaultrifle)
        {
            ChangeToAssaultRifle(gun);
        }
        else if (gun.weapon == Gun.Weapon.shotgun)
        {
            ChangeToShotgun(gun);
        }
    }

  

    private void Update()
    {
        Controls();
    }

    void AmmoFind(SlotInventory.AmmoType ammoType)
    {

        // The inventory total includes the loaded rounds, so the reserve is total minus the saved
        // magazine: 50 rifle rounds with 20 saved gives a reserve of 30 and 20 loaded.
        shooting.currentGunAmmo = inventory.GetAmmo(ammoType) - GetMagazine(shooting.currentWeapon);
        shooting.currentInMagazine = GetMagazine(shooting.currentWeapon);
        shooting.RefreshAmmo();
    }

    /// <summary>
    /// Survival counterpart of AmmoFind: the reserve is the full count for the gun's ammo type, and
    /// any other type leaves it at 0.
    /// </summary>
    public void AmmoFind2(ItemData.GunType weaponType)
    {
        int ammoOfType = 0;
        if (weaponType == ItemData.GunType.Pistol)
        {
            ammoOfType = inventoryController.lightAmmoInInv;
        }
        else if (weaponType == ItemData.GunType.Rifle)
        {
            ammoOfType = inventoryController.mediumAmmoInInv;
        }
        else if (weaponType == ItemData.GunType.Shotgun)
        {
            ammoOfType = inventoryController.heavyAmmoInInv;
        }
        shooting.currentGunAmmo = ammoOfType;
        shooting.currentInMagazine = GetMagazine(shooting.currentWeapon);
        shooting.RefreshAmmo();

    }

    /// <summary>
    /// G selects the gravity gun and F the glow stick with animation; both obey the same
    /// early-return checks.
    /// </summary>
    void Controls()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            ChangeToGravitygun();
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            ChangeToEmpty(false);
        }
    }

    /// <summary>
    /// Gun type and grenade type are checked separately; if a gun swap starts, swapInProgress is
    /// already true, so a grenade change for the same item returns early.
    /// </summary>
    public void SurvivalInventoryEquip(ItemData itemData)
    {
        if (itemData.gunType == ItemData.GunType.Pistol)
        {
            ChangeToPistol(pistol);
        }
        else if (itemData.gunType == ItemData.GunType.Rifle)
        {
            ChangeToAssaultRifle(assaultRifle);
        }
        else if (itemData.gunType == ItemData.GunType.Shotgun)
        {
            ChangeToShotgun(shotgun);
        }

        if (itemData.grenadeType == ItemData.GrenadeType.FragGrenade)
        {
            ChangeToGrenade(grenades[0],inSceneGrenades[0]);
        }
        else if(itemData.grenadeType == ItemData.GrenadeType.StickableGrenade) 
        {
            ChangeToGrenade(grenades[1], inSceneGrenades[1]);
        }
        else if (itemData.grenadeType == ItemData.GrenadeType.KnockbackGrenade)
        {
            ChangeToGrenade(grenades[2], inSceneGrenades[2]);
        }
        else if (itemData.grenadeType == ItemData.GrenadeType.StunGrenade)
        {
            ChangeToGrenade(grenades[3], inSceneGrenades[3]);
        }

    }

    public void DestroyAfterUse()
    {
        // Roguelike only, since inventory is not looked up in survival mode.
        inventory.DeleteItem(currentItem.equippedSlot);
        // Every non-null gun is tried in turn, but the first one whose swap actually starts sets
        // swapInProgress and the rest return early, so the player ends up with the first gun that
        // is not already shown.
        foreach (Gun gun in inventory.GetGuns())
        {
            if(gun != null)
            {
                ChangeGun(gun);
            }
        }
    }

    /// <summary>
    /// Shows the glow stick, rig index 4 and no laser ray; instant is only used at startup.
    /// </summary>
    public void ChangeToEmpty(bool instant)
    {
        if (inSceneGlowStick == currentSceneGun || swapInProgress || shooting.reloading)
        {
            return;
        }

        if (shooting.currentWeapon)
        {
            SetMagazine(shooting.currentWeapon);
        }
        // With currentWeapon null, the current magazine has to be saved first, or the count would
        // be lost.
        shooting.otherWeapon = true;
        shooting.muzzleFlash = null;
        shooting.currentWeapon = null;
        swapInProgress = true;
        // In survival mode the equipped gun is unmarked so the inventory no longer shows it as
        // held.
        if(inventoryController != null && inventoryController.equippedGun != null)
        {
            inventoryController.equippedGun.isEquippedgun = false;
            inventoryController.equippedGun = null;
        }

        if(!instant)
        {
            StartCoroutine(swappingAnimation(inSceneGlowStick, 4, false, null));
        }
        else
        {
            swapInstant(inSceneGlowStick, 4, false, null);
        }          
        hudValues.HudUpdate();
    }

    /// <summary>
    /// Order matters: Change saves the old magazine and sets the new gun, then the swap starts,
    /// then AmmoFind loads the new gun's saved magazine; in survival mode ammo is not touched here.
    /// </summary>
    public void ChangeToPistol(Gun gun)
    {
        if (inScenePistol == currentSceneGun || swapInProgress || shooting.reloading)
        {
            return;
        }

        Change(gun);
        StartCoroutine(swappingAnimation(inScenePistol, 0, true, null));
        if(inventorySystem == InventorySystem.RoguelikeInventory)
        {
            AmmoFind(SlotInventory.AmmoType.pistol);
        }
        hudValues.HudUpdate();
    }

    /// <summary>
    /// Rig index 5, no laser ray, and always the animated swap.
    /// </summary>
    public void ChangeToGravitygun()
    {
        if (inSceneGravityGun == currentSceneGun || swapInProgress || shooting.reloading)
        {
            return;
        }

        if (shooting.currentWeapon)
        {
            SetMagazine(shooting.currentWeapon);
        }

        shooting.otherWeapon = true;
        shooting.muzzleFlash = null;
        shooting.currentWeapon = null;
        swapInProgress = true;
        if (inventoryController != null && inventoryController.equippedGun != null)
        {
            inventoryController.equippedGun.isEquippedgun = false;
            inventoryController.equippedGun = null;

        }

        StartCoroutine(swappingAnimation(inSceneGravityGun, 5, false, null));


        hudValues.HudUpdate();
    }

    public void ChangeToAssaultRifle(Gun gun)
    {
        if (inSceneAssaultRifle == currentSceneGun || swapInProgress || shooting.reloading)
        {
            return;
        }
        Change(gun);
        StartCoroutine(swappingAnimation(inSceneAssaultRifle, 1, true, null));


        if (inventorySystem == InventorySystem.RoguelikeInventory)
        {
            AmmoFind(SlotInventory.AmmoType.rifle);
        }

        hudValues.HudUpdate();
    }

    public void ChangeToShotgun(Gun gun)
    {
        if (inSceneShotgun == currentSceneGun || swapInProgress || shooting.reloading)
        {
            return;
        }
        
        Change(gun);
        StartCoroutine(swappingAnimation(inSceneShotgun, 2, true, null));
     

        if (inventorySystem == InventorySystem.RoguelikeInventory)
        {
            AmmoFind(SlotInventory.AmmoType.shotgun);
        }

        hudValues.HudUpdate();
    }
    /// <summary>
    /// Rig index 3; the prefab is handed to the swap so GrenadeThrowing gets it once the grenade is
    /// shown. Unlike ChangeToEmpty, the survival equipped gun is left as it is.
    /// </summary>
    public void ChangeToGrenade(GameObject grenadePrefab, GameObject inSceneGrenade)
    {
        if (inSceneGrenade == currentSceneGun || swapInProgress || shooting.reloading)
        {
            return;
        }

        if (shooting.currentWeapon)
        {
            SetMagazine(shooting.currentWeapon);
        }
        shooting.otherWeapon = true;
        shooting.muzzleFlash = null;
        shooting.currentWeapon = null;
        swapInProgress = true;

        StartCoroutine(swappingAnimation(inSceneGrenade, 3, false, grenadePrefab));
        hudValues.HudUpdate();
    }

    /// <summary>
    /// Shared first step of the three gun changes; otherWeapon false marks a real gun as held.
    /// </summary>
    void Change(Gun gun)
    {
        if (shooting.currentWeapon)
        {
            SetMagazine(shooting.currentWeapon);
        }
        shooting.muzzleFlash = null;
        shooting.currentWeapon = gun;
        swapInProgress = true;
        shooting.otherWeapon = false;
    }

    /// <summary>
    /// Runs for 0.7 s in total: the rig changes at 0.2 s, the visible objects swap at 0.5 s, and
    /// the rig, aim, ray and swapInProgress are restored at 0.7 s. rigN picks the rig layout,
    /// hasRay whether the laser returns, itemPrefab the grenade to throw.
    /// </summary>
    IEnumerator swappingAnimation(GameObject gunInScene, int rigN, bool hasRay, GameObject itemPrefab)
    {
        // currentSceneGun is still the outgoing item here, so this clears the grenade aim only
        // when leaving a grenade.
        if (inSceneGrenades.Contains(currentSceneGun))
        {
            grenadeThrowing.hideTrajectory();
            grenadeThrowing.grenadePrefab = null;



        }
        grenadeThrowing.enabled = false;

        gunLaser.DisableRay();
        gunLaser.ResetAim();
        // Keeps the rig forced off for the whole swap; it is released only after the new object is
        // shown.
        rigControl.forceDisableRig = true;
        anim.SetTrigger("WeaponSwap");
        rigControl.RigOff();
        rigControl.AimOff();
        yield return new WaitForSeconds(0.2f);

        rigControl.ChangeRig(rigN);
        


        yield return new WaitForSeconds(0.3f);
        
        if (gunInScene != null)
        {
            // The new object is shown before the old one is hidden; the ChangeTo guards keep them
            // from being the same object.
            gunInScene.SetActive(true);
        }
        if (currentSceneGun != null)
        {
            currentSceneGun.SetActive(false);
        }
        

        yield return new WaitForSeconds(0.2f);
        rigControl.forceDisableRig = false;

        rigControl.RigOn();
        rigControl.AimOn();

        // currentSceneGun changes only here, after the old object was hidden.
        currentSceneGun = gunInScene;
        swapInProgress = false;

        if (hasRay)
        {
            gunLaser.EnableRay();
            gunLaser.showRay();
        }

        // Now tests the incoming item, turning grenade throwing back on with the given prefab.
        if (inSceneGrenades.Contains(currentSceneGun))
        {
            grenadeThrowing.enabled = true;
            grenadeThrowing.showTrajectory();
            grenadeThrowing.grenadePrefab = itemPrefab;
            
            

        }


        // By now AmmoFind has set currentInMagazine for the new gun, since it ran right after the
        // coroutine started, so an empty magazine triggers the gun's NoAmmo.
        if (currentSceneGun && currentSceneGun.GetComponentInChildren<GunActions>() && shooting.currentInMagazine <= 0)
        {
            currentSceneGun.GetComponentInChildren<GunActions>().NoAmmo();
        }

    }

    /// <summary>
    /// Same steps as swappingAnimation within one call: no animation trigger, no waits and no
    /// empty-magazine check.
    /// </summary>
    void swapInstant(GameObject gunInScene, int rigN, bool hasRay, GameObject itemPrefab)
    {
        if (inSceneGrenades.Contains(currentSceneGun))
        {
            grenadeThrowing.hideTrajectory();
            grenadeThrowing.grenadePrefab = null;



        }
        grenadeThrowing.enabled = false;

        gunLaser.DisableRay();
        gunLaser.ResetAim();
        rigControl.forceDisableRig = true;
 
        rigControl.RigOff();
        rigControl.AimOff();

        rigControl.ChangeRig(rigN);



        if (gunInScene != null)
        {
            gunInScene.SetActive(true);
        }
        if (currentSceneGun != null)
        {
            currentSceneGun.SetActive(false);
        }

        rigControl.forceDisableRig = false;

        rigControl.RigOn();
        rigControl.AimOn();

        currentSceneGun = gunInScene;
        swapInProgress = false;

        if (hasRay)
        {
            gunLaser.EnableRay();
            gunLaser.showRay();
        }

        if (inSceneGrenades.Contains(currentSceneGun))
        {
            grenadeThrowing.enabled = true;
            grenadeThrowing.showTrajectory();
            grenadeThrowing.grenadePrefab = itemPrefab;
        }

    }

}
