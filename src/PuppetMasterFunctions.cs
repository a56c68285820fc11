/*
 * Helpers around a PuppetMaster ragdoll for a player or an AI. UnFreeze waits, resurrects the
 * puppet and calls RegainPin, which after 1.5 s sets the pin weight to 0.906 and then calls
 * OnLoseBalance. An AI with hp at or below 0 skips both. OnLoseBalance, for players only, turns
 * off the rig, movement, laser ray and grenade trajectory and turns on internal collisions.
 * ApplyElectricution adds a material to the mesh for 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.Dynamics;
using DG.Tweening;

public class PuppetMasterFunctions : MonoBehaviour
{

    [SerializeField] private Renderer baseMesh;
    [SerializeField] private Material electricMaterial;


    private RigControl rigControl;
    private PlayerHealth playerHealth;

    private GunLaser gunLaser;
    private GrenadeThrowing grenadeThrowing;
    private Entity entity;


    private PuppetMaster puppet;

    public bool isAI;

    private bool isElectrocuted;
    

    void Start()
    {
        entity = GetComponentInChildren<Entity>();
        puppet = GetComponentInChildren<PuppetMaster>();
        rigControl = GetComponentInChildren<RigControl>();
        playerHealth = GetComponentInChildren<PlayerHealth>();
        gunLaser = GetComponentInChildren<GunLaser>();
        grenadeThrowing = GetComponentInChildren<GrenadeThrowing>();
        
    }

    void Update()
    {

    }

    public void UnFreeze(float time)
    {
        // Same as !isAI || entity.hp > 0.
        if (!isAI || (isAI && entity.hp > 0))
        {
            StartCoroutine(UnFreezeTimer(time));
        }
   
        
    }

    public void RegainPin()
    {
        if (!isAI || (isAI && entity.hp > 0))
        {
            // A zero-length tween, so the weight jumps to 0.906 when the 1.5 s delay ends, and
            // OnComplete then runs.
            DOTween.To(() => puppet.pinWeight, x => puppet.pinWeight = x, 0.906F, 0).SetDelay(1.5f).OnComplete(OnLoseBalance);
        }
       
    }

    public void InternalCollisions(bool set)
    {
        puppet.internalCollisions = set;
    }

    public void OnLoseBalance()
    {
        if (isAI)
        {
            return;
        }
        rigControl.RigOffInstant();
        rigControl.enabled = false;
        playerHealth.TogglePlayerMovement(false);
        gunLaser.hideRay();
        grenadeThrowing.hideTrajectory();
        InternalCollisions(true);
    }

    public void ApplyElectricution()
    {
        // A second call within the 3 s is ignored rather than extending the effect.
        if (isElectrocuted)
        {
            return;
        }
        isElectrocuted = true;
        // Kept so StunTimer can put back the materials read before the extra one was added.
        Material[] originalMaterials = baseMesh.materials;
        Material[] materialArray = new Material[originalMaterials.Length + 1];
        originalMaterials.CopyTo(materialArray,0);
        // The electric material goes last, after every existing material.
        materialArray[materialArray.Length - 1] = electricMaterial;
        baseMesh.materials = materialArray;
        StartCoroutine(StunTimer(originalMaterials));
    }

    IEnumerator StunTimer(Material[] mat)
    {
        yield return new WaitForSeconds(3f);
        baseMesh.materials = mat;
        isElectrocuted = false;
    }

    IEnumerator UnFreezeTimer(float time)
    {
        yield return new WaitForSeconds(time);
        puppet.Resurrect();
        RegainPin();
    }

}
