/*
 * Counts down a fuse, then explodes: it shakes the camera, plays a sound, damages players and
 * entities in the radius by distance, unpins ragdoll puppets and pushes each rigidbody in the
 * sphere. Start launches Timer, Timer calls Explode, and Explode starts KillTimer, which hides and
 * strips the grenade before destroying it three seconds later. takenDamage and puppetMasterList
 * are shared across all colliders of the explosion, so a target reached through several colliders
 * is handled once.
 */
using RootMotion.Dynamics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FragGrenade : MonoBehaviour
{
    private AudioSource aud;

    [SerializeField]
    private float damage;
    [SerializeField]
    private float timer;
    [SerializeField]
    private float explosionForce;
    [SerializeField]
    private float explosionRadius;
    [SerializeField]
    private float explosionUp;
    [SerializeField]
    private AudioClip explosionSound;

    private CameraEffects cameraEffects;

    private PuppetMaster puppet;

    private List<PuppetMaster> puppetMasterList = new List<PuppetMaster>();

    /// <summary>
    /// Targets this grenade has already damaged; CalculateDamage skips any object in it, so a body
    /// with many colliders takes one hit.
    /// </summary>
    public List<GameObject> takenDamage = new List<GameObject>();

    private void Start()
    {
        aud = GetComponent<AudioSource>();
        StartCoroutine(Timer());
        cameraEffects = FindObjectOfType<CameraEffects>();
    }

    private void Explode()
    {
        cameraEffects.applyRecoil(1.0f, 0.2f);
        aud.spatialBlend = 0.3f;
        aud.PlayOneShot(explosionSound);
        Collider[] affected = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (Collider c in affected)
        {
            // For a player, the PlayerHealth object under the PuppetMasterFunctions root is the
            // key, and a null entity selects the player branch.
            if (c.GetComponentInParent<PuppetMasterFunctions>() && c.GetComponentInParent<PuppetMasterFunctions>().GetComponentInChildren<PlayerHealth>())
            {
                CalculateDamage(c.GetComponentInParent<PuppetMasterFunctions>().GetComponentInChildren<PlayerHealth>().gameObject, null);
            }
            if (c.GetComponent<ImpactMaterial>() && c.GetComponentInParent<Entity>())
            {
                CalculateDamage(c.GetComponentInParent<Entity>().GetComponentInChildren<Rigidbody>().gameObject, c.GetComponentInParent<Entity>());
            }
            Rigidbody r = c.GetComponent<Rigidbody>();
            if(r != null)
            {
                // puppet keeps the last PuppetMaster found, even for later rigidbodies outside
                // one; the list makes each puppet lose its pin only once.
                if(r.GetComponentInParent<PuppetMaster>())
                {
                    puppet = r.GetComponentInParent<PuppetMaster>();
                }
                
                    if (puppet && !puppetMasterList.Contains(puppet))
                    {
                        puppet.pinWeight = 0.0f;
                        puppet.GetComponentInParent<PuppetMasterFunctions>().RegainPin();
                        puppetMasterList.Add(puppet);
                    }
                    r.AddExplosionForce(explosionForce, transform.position, explosionRadius, explosionUp);
            }
        }
        if (GetComponentInChildren<UnityEngine.VFX.VisualEffect>())
            GetComponentInChildren<UnityEngine.VFX.VisualEffect>().Play();
        else
            Debug.Log("Visual Effect not found");
        StartCoroutine(KillTimer());
    }

    private void CalculateDamage(GameObject gameobject, Entity entity)
    {
        if (takenDamage.Contains(gameobject))
        {
            return;
        }
        else
        {
            float min = 0f;
            // Damage falls off linearly with distance: with radius 10 and distance 4, final is
            // 6/10 = 0.6, so damage 50 gives 30 before scaling; at the radius and beyond it is 0.
            float calc = Mathf.Max(min, explosionRadius - Vector3.Distance(gameobject.transform.position, transform.position));
            float final = (calc) / (explosionRadius - min);

            takenDamage.Add(gameobject);
            if (entity != null)
            {
                // The cast truncates before scaling: damage 50 at final 0.6 gives 30, so an entity
                // takes 60 while the player below takes 15.
                entity.TakeDamage((int)(damage * final) * 2);
            }
            else
            {
                // Health is removed from the first PlayerHealth found in the scene, not from the
                // passed object.
                FindObjectOfType<PlayerHealth>().RemoveHealth((int)(damage * final) / 2);
            }
        }
    }

    private IEnumerator KillTimer()
    {
        // Hides the visible child and removes its physics so the grenade stops acting, yet stays
        // alive three seconds while its sound and effect play.
        transform.GetChild(0).GetComponent<Renderer>().enabled = false;
        transform.GetChild(0).GetComponent<Collider>().enabled = false;

        Destroy(gameObject.GetComponent<GravityGunnable>());
        Destroy(gameObject.GetComponent<Rigidbody>());
        yield return new WaitForSeconds(3);

        Destroy(gameObject);
    }

    private IEnumerator Timer()
    {
        yield return new WaitForSeconds(timer);
        Explode();
    }
}
