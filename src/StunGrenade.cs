/*
 * Acts as a stun grenade on a fuse: Start begins a countdown of timer seconds, after which Explode
 * runs once. Within the radius it damages entities, marks enemy AIs as stunned, and freezes each
 * ragdoll puppet, knocks it off balance, applies electrocution and calls UnFreeze with stunTime.
 * It also pushes every rigidbody in range outward, then hides the grenade, removes its physics
 * components and destroys it after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;

public class StunGrenade : MonoBehaviour
{
    [SerializeField]
    private float damage;

    [SerializeField]
    float timer;

    [SerializeField]
    private float explosionForce;
    [SerializeField]
    private float explosionRadius;

    [SerializeField]
    private float explosionUp;

    [SerializeField]
    private AudioClip explosionSound;

    private AudioSource aud;

    [SerializeField]
    private float stunTime = 3f;

    private PuppetMaster puppet;

    /// <summary>
    /// Puppets already stunned by this blast, so a puppet with many bodies in range is frozen only
    /// once.
    /// </summary>
    private List<PuppetMaster> puppetMasterList = new List<PuppetMaster>();

    private CameraEffects camEffects;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        StartCoroutine(Timer());
        camEffects = FindObjectOfType<CameraEffects>();
    }

    void Explode()
    {
        camEffects.applyRecoil(0.75f, 0.2f);
        aud.spatialBlend = 0.3f;
        aud.PlayOneShot(explosionSound);
        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (Collider hit in colliders)
        {
            if (hit.GetComponent<ImpactMaterial>() && hit.GetComponentInParent<Entity>())
            {
                // Damage has no falloff and is not tracked per object, so it is applied once for
                // each matching collider in range.
                hit.GetComponentInParent<Entity>().TakeDamage(damage);
            }
            if (hit.GetComponentInParent<EnemyAI>())
            {
                hit.GetComponentInParent<EnemyAI>().stunned = true;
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
                    puppet.Freeze();
                    puppet.GetComponentInParent<PuppetMasterFunctions>().OnLoseBalance();
                    puppet.GetComponentInParent<PuppetMasterFunctions>().ApplyElectricution();
                    puppetMasterList.Add(puppet);
                    puppet.GetComponentInParent<PuppetMasterFunctions>().UnFreeze(stunTime);
                }
                var dir = hit.transform.position - transform.position;
                rb.AddExplosionForce(explosionForce, transform.position, explosionRadius, explosionUp);
            }
        }
        if (GetComponentInChildren<UnityEngine.VFX.VisualEffect>())
        {
            GetComponentInChildren<UnityEngine.VFX.VisualEffect>().Play();
        }
        else
        {
            Debug.Log("Visual Effect not found");
        }
        StartCoroutine(KillTimer());
    }

    IEnumerator KillTimer()
    {
        transform.GetChild(0).GetComponent<Renderer>().enabled = false;
        transform.GetChild(0).GetComponent<Collider>().enabled = false;
        Destroy(this.gameObject.GetComponent<GravityGunnable>());
        // Removing Rigidbody and GravityGunnable stops the spent grenade from being moved by
        // physics before it is destroyed.
        Destroy(this.gameObject.GetComponent<Rigidbody>());
        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);
    }

    IEnumerator Timer()
    {
        // Started from Start, so the fuse counts from the moment the grenade spawns.
        yield return new WaitForSeconds(timer);
        Explode();
    }
}
