/*
 * Aims and throws the equipped grenade from the release point. Each frame, if the pointer is not
 * over UI, the arc is not hidden and no throw is in progress, it works out a throw strength from
 * where the mouse ray meets a plane below the release point. It then draws the resulting ballistic
 * arc on the release point's LineRenderer and stops the line at the first surface the grenade
 * would collide with. A left click while the inventory is closed removes the equipped item and
 * starts a coroutine. That coroutine hides the arc, plays the throw animation and, after 0.25
 * seconds, spawns the prefab with the same impulse the arc assumed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GrenadeThrowing : MonoBehaviour
{
    /// <summary>
    /// Despite the name, this is the total simulated flight time in seconds; the number of arc
    /// samples is this value divided by timeBetweenPoints.
    /// </summary>
    [SerializeField]
    [Range(10, 100)]
    private int linePoints = 25;
    /// <summary>
    /// Time step between arc samples; smaller values give more, denser points.
    /// </summary>
    [SerializeField]
    [Range(0.01f, 0.25f)]
    private float timeBetweenPoints = 0.1f;
    private InventoryController inventoryController;

    /// <summary>
    /// Overwritten by getThrowStrength on every drawn frame, so Throw uses the strength of the last
    /// drawn arc.
    /// </summary>
    [SerializeField]
    private float throwStrength = 10;
    public GameObject grenadePrefab;
    /// <summary>
    /// Indexed by SetPrefab: slot 0 for frag grenades and for no item, slot 1 for laser grenades.
    /// </summary>
    public GameObject[] grenadePrefabs;
    private LineRenderer lineRenderer;
    private Animator anim;
    [SerializeField]
    private Transform releasePosition;
    private RigControl rigControl;
    /// <summary>
    /// Layers the grenade collides with, built once in Awake; the arc stops where it would hit one
    /// of them.
    /// </summary>
    private LayerMask GrenadeCollisionMask;


    private bool hide;

    GraphicRaycaster m_Raycaster;
    PointerEventData m_PointerEventData;
    EventSystem m_EventSystem;
    ChangeWeapon changeWeapon;
    

    void Awake()
    {
        // Reads the project's layer collision matrix so the mask matches the physics settings;
        // grenadePrefab must already be assigned here, because Awake runs before Start.
        int grenadeLayer = grenadePrefab.gameObject.layer;
        for (int i = 0; i < 32; i++)
        {
            if (!Physics.GetIgnoreLayerCollision(grenadeLayer, i))
            {
                GrenadeCollisionMask = GrenadeCollisionMask | (1 << i);
            }
        }
    }

    private void OnDisable()
    {
        // Clears the drawn arc so no old line stays visible while the thrower is inactive.
        lineRenderer.positionCount = 0;
    }
    void Start()
    {
        //Fetch the Raycaster in the scene (the Canvas)
        inventoryController = FindObjectOfType<InventoryController>();
        changeWeapon = GetComponentInParent<ChangeWeapon>();
        m_Raycaster = FindObjectOfType<GraphicRaycaster>();
        //Fetch the Event System from the Scene
        m_EventSystem = EventSystem.current;

        anim = GetComponentInParent<Animator>();
        rigControl = GetComponentInParent<RigControl>();

        print("set lineRenderer to " + releasePosition.GetComponent<LineRenderer>());
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so the renderer is ready for the first Update, and Update
        // fetches it again if it has been destroyed.
        lineRenderer = releasePosition.GetComponent<LineRenderer>();
    }

    void SetPrefab(ActiveItem item)
    {
        // Any item other than a frag or laser grenade leaves the current prefab unchanged.
        if (item == null)
        {
            grenadePrefab = grenadePrefabs[0];
            return;
        }
        if (item.item == ActiveItem.Item.fragGrenade)
        {
            grenadePrefab = grenadePrefabs[0];
        }
        else if (item.item == ActiveItem.Item.laserGrenade)
        {
            grenadePrefab = grenadePrefabs[1];
        }
    }

    void Update()
    {
        if (!lineRenderer)
        {
            lineRenderer = releasePosition.GetComponent<LineRenderer>();
        }
        // When the pointer is over UI the whole frame is skipped, so UI clicks never throw, and
        // the arc keeps the positions it last had.
        if (!CheckUIRaycast())
            return;
        if (!hide && !cooldown)
        {
            DrawProjection();
            if (Input.GetMouseButtonDown(0) && !inventoryController.isActive)
            {
                ThrowGrenade();
            }
        }

    }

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

        //If any UI element is under the mouse, report it as blocked
        foreach (RaycastResult result in results)
        {
            return false;
        }
        return true;
    }

    float getThrowStrength()
    {
        // Horizontal plane 2 units below the release point; strength is the distance from the
        // release point to where the camera ray meets this plane, so aiming farther away throws
        // harder.
        Plane dragPlane = new Plane(Vector3.up, new Vector3(releasePosition.position.x, releasePosition.position.y - 2, releasePosition.position.z));
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition / 2);

        float distance;
        if (dragPlane.Raycast(camRay, out distance))
        {
            Vector3 rayOrigin = camRay.GetPoint(distance);
            return Vector3.Distance(releasePosition.position, rayOrigin);
        }
        // Fallback used when the ray never meets the plane, for example when it points upward or
        // runs parallel to it.
        return 10f;
    }

    void DrawProjection()
    {
        if (grenadePrefab == null)
            return;
        throwStrength = getThrowStrength();
        lineRenderer.enabled = true;
        // One point per time step plus the start point: with 25 and 0.1 this gives 250 + 1 = 251
        // positions, and a hit below trims the count.
        lineRenderer.positionCount = Mathf.CeilToInt(linePoints / timeBetweenPoints) + 1;
        Vector3 startPosition = releasePosition.position;
        // Dividing the impulse by mass gives the launch velocity that Throw's ForceMode.Impulse
        // produces; for example, strength 10 on a mass of 2 gives 5 units per second along
        // forward.
        Vector3 startVel = throwStrength * releasePosition.transform.forward / grenadePrefab.GetComponent<Rigidbody>().mass;
        int i = 0;
        lineRenderer.SetPosition(i, startPosition);
        for (float time = 0; time < linePoints; time += timeBetweenPoints)
        {
            ++i;
            Vector3 point = startPosition + time * startVel;
            // Horizontal components move linearly, while height follows y0 + vy·t + g·t²/2 under
            // the project's gravity.
            point.y = startPosition.y + startVel.y * time + (Physics.gravity.y / 2f * time * time);
            lineRenderer.SetPosition(i, point);
            Vector3 lastPosition = lineRenderer.GetPosition(i - 1);

            // Casting from the previous sample to this one tests each segment against the mask;
            // the first hit becomes the last point and the rest of the line is dropped.
            if (Physics.Raycast(lastPosition,
            (point - lastPosition).normalized,
            out RaycastHit hit,
            (point - lastPosition).magnitude,
            GrenadeCollisionMask))
            {
                lineRenderer.SetPosition(i, hit.point);
                lineRenderer.positionCount = i + 1;
                return;
            }
        }
    }



    void ThrowGrenade()
    {
        // The item is removed at once, before the animation, so the inventory already shows the
        // throw during the 0.25 second delay.
        inventoryController.RemoveItem(null, inventoryController.equippedGun.itemID);
        StartCoroutine(animationSteps());
    }
    void Throw()
    {
        GameObject grenade = Instantiate(grenadePrefab);

        Rigidbody r = grenade.GetComponent<Rigidbody>();
        grenade.transform.position = releasePosition.position;
        // Clears any motion the new instance may carry so the throw follows the drawn arc.
        r.velocity = Vector3.zero;
        r.angularVelocity = Vector3.zero;
        r.AddForce(releasePosition.transform.forward * throwStrength, ForceMode.Impulse);
    }

    public void hideTrajectory()
    {
        // Also empties the line; showTrajectory only clears the flag, and the next Update redraws
        // the arc.
        hide = true;
        lineRenderer.positionCount = 0;
    }

    public void showTrajectory()
    {
        hide = false;
    }

    bool cooldown;
    IEnumerator animationSteps()
    {
        // cooldown stops Update from drawing or starting another throw until the grenade has been
        // spawned and the weapon switched away.
        cooldown = true;
        rigControl.RigOff();
        hideTrajectory();
        anim.SetTrigger("ThrowGrenade");
        hideTrajectory();
        yield return new WaitForSeconds(0.25f);
        Throw();
        rigControl.RigOn();
        changeWeapon.ChangeToEmpty(true);
        cooldown = false;
        // In the roguelike inventory mode the held item is also destroyed after use.
        if (changeWeapon.inventorySystem == ChangeWeapon.InventorySystem.RoguelikeInventory)
        {
            changeWeapon.DestroyAfterUse();
        }
    }
}
