/*
 * Plays a blood stream at a bullet hole, either a normal flow or a rare larger "mega" flow, each
 * with its own sound, and then removes its effect and audio components. StartFlow is called from
 * outside with the puppet that was hit and sets entered. The didWeEnter coroutine, started in
 * Start, removes the components after three seconds if StartFlow has not run by then.
 */
using UnityEngine;
using System.Collections;

public class BloodFlow : MonoBehaviour
{
    [SerializeField] private UnityEngine.VFX.VisualEffect bloodflow;
    [SerializeField] private UnityEngine.VFX.VisualEffect megaflow;
    private bool megaFlow;
    [SerializeField] private AudioSource aud;
    [SerializeField] private AudioClip bloodFlowSound;
    [SerializeField] private AudioClip megaBloodFlowSound;
    
    private bool entered;

    private void Start()
    {
        StartCoroutine(didWeEnter());
    }

    private bool checkIfAlive(RootMotion.Dynamics.PuppetMaster puppet)
    {
            return puppet.state == RootMotion.Dynamics.PuppetMaster.State.Alive;
    }

    public void StartFlow(RootMotion.Dynamics.PuppetMaster puppet)
    {
        entered = true;
        // The int overload of Random.Range excludes its maximum, so it returns 1 to 32 and 25
        // comes up one time in 32; a puppet that is not Alive always gets the normal flow.
        if (checkIfAlive(puppet) && Random.Range(1, 33) == 25)
        {
            megaFlow = true;
        }
        if (!megaFlow)
        {
            bloodflow.Play();
            StartCoroutine(flowTime());
        }
        else
        {
           
            megaflow.Play();
            StartCoroutine(flowTimeMega());
        }
    }

    void DestroyAll()
    {
        // Only the components are destroyed, so the bullet hole GameObject itself stays.
        Destroy(bloodflow);
        Destroy(megaflow);
        Destroy(aud);
    }

    IEnumerator flowTime()
    {
        aud.PlayOneShot(bloodFlowSound);
        // The normal flow lasts a random 1 to 3 seconds, and its sound is cut off when it stops.
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        aud.Stop();
        bloodflow.Stop();
        yield return new WaitForSeconds(3);
        DestroyAll();
    }

    IEnumerator flowTimeMega()
    {
        aud.PlayOneShot(megaBloodFlowSound);
        yield return new WaitForSeconds(12f);
        megaflow.Stop();
        yield return new WaitForSeconds(3);
        DestroyAll();
    }

    IEnumerator didWeEnter()
    {
        // entered stays false unless StartFlow ran within this wait.
        yield return new WaitForSeconds(3);
        if (!entered)
            DestroyAll();
    }

}
