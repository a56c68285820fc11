/*
 * Lets the player grab a physics object with the left mouse button, pull it each physics step
 * toward the point under the cursor, and drop it on mouse release, on a wall in between, when
 * power runs out or when disabled. PickUpObject saves the object's angular drag, layers and
 * materials into fields, and ReleaseObject puts each back, so the two must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityGun : MonoBehaviour
{
    GameObject currentObject;
    private bool isUsing;
    [SerializeField] private float maxDistance = 10f;
    [SerializeField] private float maxVelocity = 10f;
    [SerializeField] private Transform beamStart;
    [SerializeField] private Transform beamEnd;
    private LineRenderer lineRenderer;
    [SerializeField] private Material outlineMaterial;
    private Material[] oldMaterials;
    private Material[] newMaterials;
    private int oldLayer;
    private Rigidbody rigid;
    private float oldDrag;
    [SerializeField] private float speed = 5;
    [SerializeField] private LayerMask wallMask;
    public List<int> childLayers = new List<int>();
    private AudioSource aud;
    [SerializeField] private AudioClip[] clips;
    private PlayerHealth playerHealth;

    void Start()
    {
        // Sets the bits of the RoomCollider and Ignore Raycast layers; the click raycast in Update
        // inverts this mask so those layers are skipped.
        layermask = layermask | (1 << LayerMask.NameToLayer("RoomCollider") | 1 << LayerMask.NameToLayer("Ignore Raycast"));

        lineRenderer = GetComponent<LineRenderer>();
        aud = GetComponent<AudioSource>();
        playerHealth = GetComponentInParent<PlayerHealth>();
    }

    void FixedUpdate()
    {
        // rigid is checked as well as isUsing so a held object destroyed mid-hold never reaches
        // Drag.
        if (isUsing && rigid)
        {
            DrawBeam(beamStart, beamEnd);
            Drag();
            
            // Power drains only while something is held. When it reaches exactly zero the object is
            // released at once, since PlayerHealth's Update may refill it before this Update looks.
            playerHealth.RemoveGravityGunPower(Time.deltaTime * playerHealth.gravityGunPowerDecreaseSpeed);
            if (playerHealth.GetGravityGunPower() == 0f)
            {
                ReleaseObject();
            }
        }
        else
        {
            HideBeam();
        }
    }

    private void OnDisable()
    {
        ReleaseObject();
    }

    // Update is called once per frame
    LayerMask layermask;
    Renderer mainRenderer;
    void Update()
    {
        if (isUsing)
        {
            if (rigid == null)
            {
                ReleaseObject();
                return;
            }
            // Caps speed every frame so the force from Drag cannot push the held object past
            // maxVelocity.
            rigid.velocity = Vector3.ClampMagnitude(rigid.velocity, maxVelocity);
            if (Physics.Linecast(transform.position, currentObject.transform.position, wallMask))
            {
                ReleaseObject();
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition / 2f), out RaycastHit hit, Mathf.Infinity, ~layermask))
            {
                if (hit.collider.GetComponent<GravityGunnable>())
                {
                    PickUpObject(hit.collider.gameObject);
                }
                // When the hit collider carries the GravityGunnable itself, both checks pass, but
                // the second PickUpObject returns early because currentObject is already set.
                if (hit.collider.GetComponentInParent<GravityGunnable>())
                {
                    PickUpObject(hit.collider.GetComponentInParent<GravityGunnable>().gameObject);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            ReleaseObject();
        }
        if(playerHealth.GetGravityGunPower() == 0f)
        {
            ReleaseObject();
        }
    }

    void PickUpObject(GameObject obj)
    {
        if (currentObject)
            return;

        if (Vector3.Distance(transform.position, obj.transform.position) > maxDistance)
            return;

        isUsing = true;

        aud.PlayOneShot(clips[0]);
        aud.Play();

        currentObject = obj;
        rigid = obj.GetComponent<Rigidbody>();
        oldDrag = rigid.angularDrag;
        rigid.angularDrag = 5;

        oldLayer = currentObject.layer;
        // Moving it to GravityGunned takes it out of the Drag raycast, so the cursor ray passes
        // through the held object instead of hitting it.
        currentObject.layer = LayerMask.NameToLayer("GravityGunned");

        foreach (Collider col in currentObject.GetComponent<GravityGunnable>().additionalTransformsWithColliders)
        {
            // Saved in the order of the collider array, which ReleaseObject walks again to restore
            // each layer by index.
            childLayers.Add(col.gameObject.layer);
            col.gameObject.layer = LayerMask.NameToLayer("GravityGunned");
        }

        beamEnd = currentObject.GetComponent<GravityGunnable>().beamPos;
        AddOutline();
    }

    void AddOutline()
    {
        mainRenderer = currentObject.GetComponent<GravityGunnable>().MainMaterialRenderer;
        oldMaterials = mainRenderer.materials;
        // Copies the renderer's materials into an array one slot longer with the outline material
        // last, e.g. 2 materials become 3.
        newMaterials = new Material[oldMaterials.Length + 1];
        oldMaterials.CopyTo(newMaterials, 0);
        newMaterials[newMaterials.Length - 1] = outlineMaterial;
        mainRenderer.materials = newMaterials;
    }

    void RemoveOutline()
    {
        mainRenderer.materials = oldMaterials;
    }

    public void ReleaseObject()
    {
        // Update, FixedUpdate and OnDisable can each call this, so extra calls return here at
        // once.
        if (!isUsing)
            return;

        aud.Stop();
        aud.PlayOneShot(clips[1]);
        
        if(rigid != null)
        {
            rigid.velocity = Vector3.ClampMagnitude(rigid.velocity, maxVelocity);
            rigid.angularDrag = oldDrag;
        }
        int i = 0;
        if (currentObject != null && currentObject.GetComponent<GravityGunnable>())
        {
            foreach (Collider col in currentObject.GetComponent<GravityGunnable>().additionalTransformsWithColliders)
            {
                col.gameObject.layer = childLayers[i];
                i++;
            }
        }
        if (currentObject != null)
        {
            currentObject.layer = oldLayer;
        }

        // Cleared even if the object was destroyed, so the next pickup indexes from zero.
        childLayers.Clear();
        isUsing = false;

        if (currentObject != null)
        {
            RemoveOutline();
        }

        currentObject = null;
        HideBeam();
    }

    void DrawBeam(Transform start, Transform end)
    {
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, beamStart.transform.position);
        lineRenderer.SetPosition(1, beamEnd.transform.position);
    }

    void Drag()
    {
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition / 2f);

        RaycastHit hit;
        int layerA = LayerMask.NameToLayer("GravityGunned");
        int layerB = LayerMask.NameToLayer("RoomCollider");
        int layerC = LayerMask.NameToLayer("Ignore Raycast");
        // Every layer except the held object's, room colliders and Ignore Raycast, so the ray
        // lands on the surface behind the cursor.
        int layerMask = ~((1 << layerA) | (1 << layerB) | (1 << layerC));

        if (Physics.Raycast(camRay, out hit, Mathf.Infinity, layerMask))
        {
            Vector3 pos = hit.point;
            // Targets one unit above the hit point, so the object is held over the surface.
            pos.y++;
            // Force that takes velocity from its current value to offset times speed in one
            // physics step; e.g. a target 1 unit away, speed 5, no velocity and fixedDeltaTime
            // 0.02 give 250, which on a mass of 1 yields velocity 5.
            Vector3 forceToAdd = ((((pos - currentObject.transform.position) * speed) - rigid.velocity) / Time.fixedDeltaTime);
            rigid.AddForce(forceToAdd);
        }
    }

    void HideBeam()
    {
        // Zero points makes the LineRenderer draw nothing.
        lineRenderer.positionCount = 0;
    }
}
