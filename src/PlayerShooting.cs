/*
 * Runs the player's firing loop. Update reads input each frame and fires only when canShoot,
 * reloading, the magazine count and the weapon swap flag allow it. Shoot spends one round and
 * casts either one ray or one ray per shotgun pellet. Each hit spawns a bullet hole and goes
 * through playImpactSound for damage, sound, VFX and blood, through BloodFlowStart, and then has
 * force applied. The fireRate coroutine restores canShoot afterwards. Reload starts reloadAnim,
 * which toggles the weapon rig, moves rounds from currentGunAmmo into currentInMagazine, and then
 * updates the UI text and the inventory.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using RootMotion.Dynamics;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PlayerShooting : MonoBehaviour
{
    public Gun currentWeapon;

    //Player Fire Inputs
    private PlayerControls playerControls;

    //Audio
    private AudioSource aud;
    [SerializeField] private AudioClip pistolReloadSound;
    [SerializeField] private AudioClip noAmmoSound;

    //Inventory
    private SlotInventory inventory;

    //Ammo Canvas
    public int currentGunAmmo;
    public int currentInMagazine;
    [SerializeField] private TextMeshProUGUI ammoInMagazine;
    [SerializeField] private TextMeshProUGUI ammoCount;

    //Fire Variables
    [SerializeField] private GameObject bulletHole;
    private Transform gunLaser;
    /// <summary>
    /// Every layer except layer 15; only ApplyBloodSplatter's raycast uses this mask.
    /// </summary>
    private int layerMask = ~(1 << 15);
    /// <summary>
    /// Cleared at the start of Shoot and set back by the fireRate coroutine, so it paces every kind
    /// of weapon.
    /// </summary>
    private bool canShoot = true;

    //Blood Splatter on the floor
    [SerializeField] private ImpactSounds[] impactProfiles;
    [SerializeField] private GameObject[] bloodSplatter;

    //Rigging
    private RigControl rigControl;
    private Animator anim;
    private ChangeWeapon changeWeapon;

    [SerializeField] private Light pointLight;

    /// <summary>
    /// While true, Update neither reloads nor fires.
    /// </summary>
    [HideInInspector] public bool otherWeapon = false;

    /// <summary>
    /// Fetched lazily in Shoot from the current scene gun whenever it is null.
    /// </summary>
    [HideInInspector] public UnityEngine.VFX.VisualEffect muzzleFlash;
    [SerializeField] private Rigidbody[] recoilPosition;

    [SerializeField] private Transform aimTarget;

    [SerializeField] private CameraEffects cameraEffects;

    private GraphicRaycaster m_Raycaster;
    //Creating a pointer event data object
    private PointerEventData m_PointerEventData;
    //Creating an event sytem object
    private EventSystem m_EventSystem;

    private InventoryController inventoryController;

    /// <summary>
    /// Set by Reload and cleared two seconds later in reloadAnim; while set, it blocks firing and
    /// further reloads.
    /// </summary>
    [HideInInspector] public bool reloading = false;

    private void Awake()
    {
        playerControls = new PlayerControls();
    }

    private void OnEnable()
    {
        playerControls.Enable();
    }

    private void OnDisable()
    {
        playerControls.Disable();
    }
    private void Start()
    {
        // Takes the first GraphicRaycaster found in the scene; CheckUIRaycast depends on it.
        m_Raycaster = FindObjectOfType<GraphicRaycaster>();
        //Fetch the Event System from the Scene
        m_EventSystem = EventSystem.current;
        inventory = FindAnyObjectByType<SlotInventory>();
        inventoryController = FindAnyObjectByType<InventoryController>();
        pointLight.enabled = false;
        rigControl = GetComponentInChildren<RigControl>();
        anim = GetComponentInChildren<Animator>();
        changeWeapon = GetComponent<ChangeWeapon>();
        // A GunLaser component must exist in the children, or reading .transform on the null
        // result throws.
        gunLaser = GetComponentInChildren<GunLaser>().transform;
        cameraEffects = FindObjectOfType<CameraEffects>();
        RefreshAmmo();
        aud = GetComponent<AudioSource>();
    }

   
    public void RefreshAmmo() 
    {
        // Only the reserve is clamped at zero; the magazine value is shown as it is.
        if (currentGunAmmo < 0)
            currentGunAmmo = 0;
        if (ammoInMagazine != null)
            ammoInMagazine.text = currentInMagazine.ToString();
        if (ammoCount != null)
            ammoCount.text = currentGunAmmo.ToString();
    }

    //Plays a Flash Effect after each shot
    IEnumerator Flash()
    {
        pointLight.color = currentWeapon.muzzleLight;
        pointLight.enabled = true;
        yield return new WaitForSeconds(.05f);
        pointLight.enabled = false;
    }

    void BloodFlowStart(RaycastHit hit, GameObject bulletholeObj)
    {
        // The int Random.Range(0, 3) yields 0, 1 or 2, so only one qualifying hit in three tries
        // to bleed, and BloodFlow then adds its own 1 in 32 mega chance.
        if (Random.Range(0, 3) != 1) return;

        // Bleeding needs a Flesh ImpactMaterial on the hit collider and a PuppetMaster above it;
        // the bullet hole prefab must carry a BloodFlow component.
        if (hit.collider.GetComponent<ImpactMaterial>() && hit.collider.GetComponent<ImpactMaterial>().material == ObjectMaterial.Flesh && hit.collider.GetComponentInParent<PuppetMaster>())
        {
            bulletholeObj.GetComponent<BloodFlow>().StartFlow(hit.collider.GetComponentInParent<PuppetMaster>());
        }
    }

    void Shoot()
    {
        if (!muzzleFlash)
        {
            muzzleFlash = changeWeapon.currentSceneGun.GetComponentInChildren<UnityEngine.VFX.VisualEffect>();
        }
        
        // Cleared before anything else so Update cannot fire again until the fireRate wait ends.
        canShoot = false;
        
        // The int Random.Range excludes the array length, so any index is valid when gunShots is
        // not empty.
        aud.PlayOneShot(currentWeapon.gunShots[Random.Range(0, currentWeapon.gunShots.Length)]);

        // Only the magazine drops here; the reserve changes only when reloading.
        currentInMagazine--;
        if (ammoInMagazine != null)
            ammoInMagazine.text = currentInMagazine.ToString();

        //Muzzle Flash
        muzzleFlash.Play();
        StartCoroutine(Flash());

        //Firing Bullets
        if (!currentWeapon.isShotgun)
        {
            cameraEffects.applyRecoil(.1f, .1f);
            
            Vector3 targetDirection = (aimTarget.position - gunLaser.position).normalized;
            Ray ray;
            // An unpinned laser fires straight along the gun's forward; otherwise the shot aims
            // from the laser toward aimTarget.
            if(gunLaser.GetComponent<GunLaser>().unPinned)
                ray = new Ray(gunLaser.position, gunLaser.forward);
            else
                ray = new Ray(gunLaser.position, targetDirection);

            RaycastHit hit;

            // Hits are only handled within 100 units; a miss still costs the round and plays the
            // shot and flash.
            if (Physics.Raycast(ray, out hit, 100f))
            {
                // The hole is parented to the hit collider so that it follows moving objects.
                GameObject newBulletHole = Instantiate(bulletHole, hit.point, gunLaser.rotation);
                //Settings Parents for Bullet Holes
                newBulletHole.transform.parent = hit.collider.transform;
                //Sound based on material
                playImpactSound(hit.collider.transform, newBulletHole, hit.point);
                BloodFlowStart(hit, newBulletHole);
                //Force
                if (hit.collider.GetComponentInParent<Rigidbody>())
                {
                    Vector3 direction = gunLaser.forward;
                    // Rigidbodies belonging to a PuppetMaster get 100 times the weapon force,
                    // which makes ragdolls react visibly.
                    if(hit.collider.GetComponentInParent<PuppetMaster>())
                    hit.collider.GetComponentInParent<Rigidbody>().AddForce(direction * currentWeapon.force * 100);
                    else
                        hit.collider.GetComponentInParent<Rigidbody>().AddForce(direction * currentWeapon.force);  
                    }
            }
        }
        else
        {
            // Each pellet below gets its own random direction and the full hit handling, so damage
            // and force are applied once per pellet that lands.
            cameraEffects.applyRecoil(.5f, .1f);
            //Shotgun Spread
            for (int i = 0; i < currentWeapon.pellets; i++)
            {
                Vector3 direction = CalculateSpreadDirection();

                RaycastHit hit;

                if (Physics.Raycast(new Ray(gunLaser.position, direction), out hit, 100f))
                {
                    GameObject newBulletHole = Instantiate(bulletHole, hit.point, gunLaser.rotation);
                    //Settings Parents for Bullet Holes
                    newBulletHole.transform.parent = hit.collider.transform;
                    //Sound based on material
                    playImpactSound(hit.collider.transform, newBulletHole, hit.point);
                    BloodFlowStart(hit, newBulletHole);
                    //Force
                    if (hit.collider.GetComponentInParent<Rigidbody>() && !hit.collider.CompareTag("PlayerPuppet"))
                    {
                        Vector3 dir = gunLaser.forward;
                        if (hit.collider.GetComponentInParent<PuppetMaster>())
                            hit.collider.GetComponentInParent<Rigidbody>().AddForce(dir * currentWeapon.force * 100);
                        else
                            hit.collider.GetComponentInParent<Rigidbody>().AddForce(dir * currentWeapon.force);
                    }
                }
            }
        }

        //Firerate
        StartCoroutine(fireRate());
        //Subtract Ammo based on the type of ammo used.
        if(changeWeapon.inventorySystem == ChangeWeapon.InventorySystem.RoguelikeInventory)
            inventory.SetAmmo(currentWeapon.ammoType, currentGunAmmo + currentInMagazine);
        //Change magazine state
        if(changeWeapon.inventorySystem == ChangeWeapon.InventorySystem.SurvivalInventory)
            changeWeapon.SetMagazine(currentWeapon);
        // Once the last round is fired, the scene gun's GunActions is told it has no ammo.
        if (changeWeapon.currentSceneGun && changeWeapon.currentSceneGun.GetComponentInChildren<GunActions>() && currentInMagazine <= 0)
            changeWeapon.currentSceneGun.GetComponentInChildren<GunActions>().NoAmmo();
    }

    /// <summary>
    /// Maps the weapon to inventory item slots 0, 1 and 2 for pistol, assault rifle and shotgun;
    /// any other weapon removes nothing.
    /// </summary>
    void RemoveAmmo(int amount)
    {
        if (currentWeapon.weapon == Gun.Weapon.pistol)
        {
            inventoryController.RemoveMultipleItems(inventoryController.itemDataRefs[0], amount);
        }
        else if (currentWeapon.weapon == Gun.Weapon.assaultrifle)
        {
            inventoryController.RemoveMultipleItems(inventoryController.itemDataRefs[1], amount);
        }
        else if (currentWeapon.weapon == Gun.Weapon.shotgun)
        {
            inventoryController.RemoveMultipleItems(inventoryController.itemDataRefs[2], amount);
        }
    }

    /// <summary>
    /// Starts from the same base direction a single shot would use, then adds a random yaw around
    /// world up and a random pitch around the gun's right axis, each in degrees within plus or
    /// minus shotgunSpread. For example, a spread of 5 lets a pellet stray up to 5 degrees on each
    /// axis.
    /// </summary>
    Vector3 CalculateSpreadDirection()
    {
        //Shotgun Spread
        Vector3 targetDirection = (aimTarget.position - gunLaser.position).normalized;
        //Get the original direction of firing
        Vector3 originalDirection = gunLaser.forward;
        if (!gunLaser.GetComponent<GunLaser>().unPinned)
            originalDirection = targetDirection;

        // Calculate the perpendicular vector to the original direction
        Vector3 perpendicular = gunLaser.right;

        // Rotate the original direction randomly around the two perpendicular vectors to create the spread effect
        float randomAngleX = Random.Range(-currentWeapon.shotgunSpread, currentWeapon.shotgunSpread);
        float randomAngleY = Random.Range(-currentWeapon.shotgunSpread, currentWeapon.shotgunSpread);
        Vector3 spreadDirection = Quaternion.AngleAxis(randomAngleX, Vector3.up) * originalDirection;
        spreadDirection = Quaternion.AngleAxis(randomAngleY, perpendicular) * spreadDirection;

        return spreadDirection;
    }

    /// <summary>
    /// Casts up to 2 units onward from the bullet's hit point along the gun's forward to find a
    /// surface behind the target. Hits on colliders with a Rigidbody get no splatter.
    /// </summary>
    private void ApplyBloodSplatter(Vector3 prevHitPoint)
    {
        RaycastHit hit;

        if (Physics.Raycast(new Ray(prevHitPoint, gunLaser.forward), out hit, 2, layerMask))
        {
           if (hit.collider.GetComponent<Rigidbody>())
                return;

           if (hit.collider.CompareTag("floor"))
            {
                // Floor splatters are rotated 90 degrees about X to lie flat and are lifted 0.01
                // units so that they sit just above the floor surface.
                GameObject bloodSp = Instantiate(bloodSplatter[Random.Range(0, bloodSplatter.Length)], hit.point, Quaternion.Euler(new Vector3(90, 0, 0)));
                bloodSp.transform.position = new Vector3(bloodSp.transform.position.x, bloodSp.transform.position.y + .01f, bloodSp.transform.position.z);
                bloodSp.transform.parent = hit.collider.transform;
            }
            else
            {
                GameObject bloodSp = Instantiate(bloodSplatter[Random.Range(0, bloodSplatter.Length)], hit.point, gunLaser.rotation);
                bloodSp.transform.parent = hit.collider.transform;
            }
        }
    }

    void playImpactSound(Transform obj, GameObject bullethole, Vector3 hitPoint)
    {
        // Profile 0 is the fallback for missing or other materials, 1 is flesh and 2 is glass, so
        // impactProfiles needs at least three entries.
        ImpactSounds profile = impactProfiles[0];

        if (obj.GetComponent<ImpactMaterial>())
        {
            ObjectMaterial material = obj.GetComponent<ImpactMaterial>().getMaterial();

            if (material == ObjectMaterial.Flesh)
            {
                // Damage is only dealt when an Entity sits above the collider; weak spots take
                // headshotDamage and trigger the EnemySounds headshot through
                // PuppetMasterFunctions.
                if (obj.GetComponentInParent<Entity>())
                {
                    //if weak spot, take headshot damage
                    if (obj.GetComponent<ImpactMaterial>().isWeakSpot)
                    {
                        obj.GetComponentInParent<Entity>().TakeDamage(currentWeapon.headshotDamage);
                        obj.GetComponentInParent<PuppetMasterFunctions>().GetComponentInChildren<EnemySounds>().HeadShot();
                    }
                    else
                        obj.GetComponentInParent<Entity>().TakeDamage(currentWeapon.bodyDamage);
                }

                profile = impactProfiles[1]; //flesh

                ApplyBloodSplatter(hitPoint);
            }
            else if (material == ObjectMaterial.Glass)
                profile = impactProfiles[2]; //glass
        }

        //Impact VFX
        DoVFX(profile, hitPoint);

        // The bullet hole prefab must carry an AudioSource, and DestroyAudioSource removes it one
        // second later.
        bullethole.GetComponent<AudioSource>().PlayOneShot(profile.sounds[Random.Range(0, profile.sounds.Length)]);
        
        StartCoroutine(DestroyAudioSource(bullethole));
    }

    void DoVFX(ImpactSounds profile, Vector3 hitPoint)
    {
        if (profile.VFX != null)
            GameObject.Instantiate(profile.VFX, hitPoint, gunLaser.rotation);
    }

    void Reload()
    {

        // With an empty reserve, the reload request is ignored with no sound.
        if (reloading || currentGunAmmo <= 0)
            return;

        aud.PlayOneShot(pistolReloadSound);
        reloading = true;
        StartCoroutine(reloadAnim());
    }

    IEnumerator fireRate()
    {
        // The only cooldown between shots, for automatic and single fire alike.
        yield return new WaitForSeconds(1 / (currentWeapon.fireRate));
        canShoot = true;
    }

    IEnumerator reloadAnim()
    {
        
        //mag out
        changeWeapon.currentSceneGun.GetComponentInChildren<GunActions>().ReloadEffect();
        rigControl.RigOff();
        anim.SetTrigger("Reload");
        
        yield return new WaitForSeconds(1.5f);
        //mag in
        rigControl.RigOn();
        yield return new WaitForSeconds(.5f);
        reloading = false;
        // Fills the magazine from the reserve, capped at what is left. Example: magazineSize 12,
        // currentInMagazine 3 and currentGunAmmo 5 give ammoToRefill 9 and leftOver -4, so 5
        // rounds move and the result is a reserve of 0 and a magazine of 8.
        var ammoToRefill = currentWeapon.magazineSize - currentInMagazine;
        var leftOver = currentGunAmmo - ammoToRefill;
        if (leftOver < 0)
            ammoToRefill = ammoToRefill + leftOver;
        currentGunAmmo -= ammoToRefill;
        currentInMagazine += ammoToRefill ;
        if (ammoInMagazine != null)
            ammoInMagazine.text = currentInMagazine.ToString();
        if (ammoCount != null)
            ammoCount.text = currentGunAmmo.ToString();
        // The same count is taken from the inventory items so the stock matches the reserve.
        RemoveAmmo(ammoToRefill);
        if(changeWeapon.inventorySystem == ChangeWeapon.InventorySystem.SurvivalInventory)
        changeWeapon.SetMagazine(currentWeapon);
    }

    IEnumerator DestroyAudioSource(GameObject obj)
    {
        yield return new WaitForSeconds(1f);
        // The bullet hole may already be gone, for example with a destroyed parent, so its
        // existence is checked first.
        if (obj && obj.GetComponent<AudioSource>()) 
            Destroy(obj.GetComponent<AudioSource>());
    }

    void Update()
    {
        if (!otherWeapon && !reloading)
        {
            //Reloading
            if (playerControls.Player.Reload.WasPressedThisFrame() && !changeWeapon.swapInProgress)
            {
                Reload();
            }
        }
        
        // In the slot inventory, shooting stops while the mouse is over a UI graphic.
        if(changeWeapon.inventorySystem == ChangeWeapon.InventorySystem.RoguelikeInventory && !CheckUIRaycast())
            return;

        // The reload check above runs before the UI check, so reloading still works while the
        // pointer is over UI.
        if (!otherWeapon)
        {
            // Can Shoot
            if (canShoot && !reloading && currentInMagazine > 0 && !changeWeapon.swapInProgress)
            {
                // Automatic weapons fire on every frame the button is held, limited by canShoot;
                // other weapons fire once per press.
                if ((playerControls.Player.Shoot.IsPressed() && currentWeapon.isAutomatic) || (playerControls.Player.Shoot.WasPressedThisFrame() && !currentWeapon.isAutomatic))
                {
                    Shoot();
                }
            }
            else if (currentInMagazine <= 0 && canShoot && !reloading)
            {
                // The empty click only plays when no cooldown or reload is running.
                if (playerControls.Player.Shoot.WasPressedThisFrame())
                {
                    //Play Empty Sound
                    aud.PlayOneShot(noAmmoSound);
                }
            }
        }
       
    }

    //Returns 'false' if we touched or hovering on Unity UI element.
    private bool CheckUIRaycast()
    {
        //Set up the new Pointer Event
        m_PointerEventData = new PointerEventData(m_EventSystem);
        //Set the Pointer Event Position to that of the mouse position
        m_PointerEventData.position = Input.mousePosition;

        //Create a list of Raycast Results
        List<RaycastResult> results = new List<RaycastResult>();

        //Raycast using the Graphics Raycaster and mouse click position
        m_Raycaster.Raycast(m_PointerEventData, results);

        // The first result returns at once, so any UI graphic under the pointer makes this false.
        foreach (RaycastResult result in results)
        {
            //If colliding with UI panel then false
            return false;
        }
        return true;
    }
}
