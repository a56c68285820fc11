/*
 * Sticks to the first non-player surface it touches and then fires a laser along that surface's
 * normal; it explodes when the beam starts hitting a different object from the one it first hit.
 * On that collision it removes its Rigidbody and GravityGunnable, turns its forward axis to the
 * contact normal and parents itself to the struck collider. FixedUpdate keeps a two-point line
 * from the grenade to the beam's hit point, or to 100 units ahead on a miss. Explode damages the
 * player and entities with distance falloff, unpins ragdolls and pushes rigidbodies, then hides
 * the grenade and destroys it after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;

public class StickableLaserGrenade : MonoBehaviour
{
    [SerializeField]
    private float damage;

    [SerializeField]
    private float explosionForce;
    [SerializeField]
    private float explosionRadius;

    [SerializeField]
    private float explosionUp;

    [SerializeField]
    private AudioClip explosionSound;

    private AudioSource aud;

    /// <summary>
    /// Puppets already unpinned by this blast, so each one is handled once even if several of its
    /// bodies are in range.
    /// </summary>
    private List<PuppetMaster> puppetMasterList = new List<PuppetMaster>();

    /// <summary>
    /// Objects already damaged by this blast; CalculateDamage skips any object listed here.
    /// </summary>
    public List<GameObject> takenDamage = new List<GameObject>();

    bool showLaser;

    LineRenderer lineRenderer;

    CameraEffects cameraEffects;

    /// <summary>
    /// Only the first accepted collision sticks the grenade; later contacts are ignored.
    /// </summary>
    private bool firstCollision = true;

    /// <summary>
    /// Transform that the beam hit first after sticking; a hit on any other transform sets off the
    /// explosion.
    /// </summary>
    private Transform currentTarget;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        lineRenderer = GetComponent<LineRenderer>();
        cameraEffects = FindObjectOfType<CameraEffects>();
    }
    void FixedUpdate()
    {
        if (showLaser && !exploded)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity))
            {
                lineRenderer.SetPosition(0, transform.position);
                lineRenderer.SetPosition(1, hit.point);
                // The first hit only records the target, so the grenade does not explode on
                // whatever the beam meets when it switches on.
                if (currentTarget == null)
                {
                    currentTarget = hit.collider.transform;
                    return;
                }
                if (currentTarget != hit.collider.transform)
                {
                    Explode();
                    return;
                }
            }
            else
            {
                lineRenderer.SetPosition(0, transform.position);
                var tar = Vector3.zero;
                // On a miss the line is drawn 100 units along local forward so the beam still
                // shows.
                tar.z += 100f;
                Vector3 targetPosition = transform.position + transform.TransformDirection(tar);
                lineRenderer.SetPosition(1, targetPosition);
            }
        }
    }

    private PuppetMaster puppet;
    bool exploded;
    void Explode()
    {
        cameraEffects.applyRecoil(1f, 0.2f);
        // Guard against a second blast; a repeat call only applies the camera shake again.
        if (exploded)
        {
            return;
        }
        exploded = true;
        lineRenderer.positionCount = 0;
        aud.spatialBlend = 0.3f;
        aud.PlayOneShot(explosionSound);
        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (Collider hit in colliders)
        {
            // The player is found through a PuppetMasterFunctions parent that holds a PlayerHealth
            // child; passing a null entity sends CalculateDamage down the player path.
            if (hit.GetComponentInParent<PuppetMasterFunctions>() && hit.GetComponentInParent<PuppetMasterFunctions>().GetComponentInChildren<PlayerHealth>())
            {
                CalculateDamage(hit.GetComponentInParent<PuppetMasterFunctions>().GetComponentInChildren<PlayerHealth>().gameObject, null);
            }
            // Entities are damaged only through colliders that carry an ImpactMaterial, and
            // distance is measured from the entity's first child Rigidbody.
            if (hit.GetComponent<ImpactMaterial>() && hit.GetComponentInParent<Entity>())
            {
                CalculateDamage(hit.GetComponentInParent<Entity>().GetComponentInChildren<Rigidbody>().gameObject, hit.GetComponentInParent<Entity>());
            }

            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
            {
                if (rb.GetComponentInParent<PuppetMaster>())
                {
                    puppet = rb.GetComponentInParent<PuppetMaster>();
                }
                if (puppet && !puppetMasterList.Contains(puppet))
                {
                    // Setting pin weight to zero lets the ragdoll go limp so the explosion force
                    // can throw it; RegainPin is then called on its functions component.
                    puppet.pinWeight = 0f;
                    puppet.GetComponentInParent<PuppetMasterFunctions>().RegainPin();
                    puppetMasterList.Add(puppet);
                }
                var dir = hit.transform.position - transform.position;
                rb.AddExplosionForce(explosionForce, transform.position, explosionRadius, explosionUp);
            }
        }
        if (GetComponentInChildren<UnityEngine.VFX.VisualEffect>())
        {
            GetComponentInChildren<UnityEngine.VFX.VisualEffect>().Play();
        }
        StartCoroutine(KillTimer());
    }

    /// <summary>
    /// Each object is damaged once per blast. Proximity falls linearly from 1 at the centre to 0 at
    /// the radius and stays 0 beyond it. For example, radius 5, distance 2 and damage 50 give 0.6,
    /// so an entity takes 60 and the player 15.
    /// </summary>
    void CalculateDamage(GameObject gameobject, Entity entity)
    {
        if (takenDamage.Contains(gameobject))
            return;

        float Proximity = Mathf.Max(0f, explosionRadius - Vector3.Distance(gameobject.transform.position, transform.position)) / (explosionRadius - 0);
        takenDamage.Add(gameobject);
        // The integer cast comes before scaling: damage 50 at proximity 0.5 gives 25, so an entity
        // takes 50 and the player takes 12 after integer division.
        if (entity != null)
        {
            entity.TakeDamage((int)(damage * Proximity) * 2);
        }
        else
        {
            FindObjectOfType<PlayerHealth>().RemoveHealth((int)(damage * Proximity) / 2);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (!firstCollision)
        {
            return;
        }
        if (collision.collider.gameObject.CompareTag("Player"))
        {
            return;
        }
        firstCollision = false;
        // Made kinematic first so the grenade stops reacting at once, because Destroy only removes
        // the Rigidbody at the end of the frame.
        GetComponent<Rigidbody>().isKinematic = true;
        showLaser = true;
        lineRenderer.positionCount = 2;
        Destroy(gameObject.GetComponent<GravityGunnable>());
        Destroy(gameObject.GetComponent<Rigidbody>());
        // Forward is turned to the first contact's normal, so the laser points straight out of the
        // surface.
        Vector3 newRot = collision.contacts[0].normal;
        Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, newRot);
        transform.rotation = rotation;
        // Parenting makes the grenade follow the struck object when that object moves.
        transform.parent = collision.collider.transform;
    }

    IEnumerator KillTimer()
    {
        // Hides the visible child and its collider at once; the object itself lives three more
        // seconds, so its AudioSource and visual effect still exist while they play.
        transform.GetChild(0).GetComponent<Renderer>().enabled = false;
        if (transform.GetChild(0).GetComponent<Collider>())
        {
            transform.GetChild(0).GetComponent<Collider>().enabled = false;
        }
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }
}
