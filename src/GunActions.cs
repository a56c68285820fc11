using UnityEngine;

/// <summary>
/// Effects on a gun model: the empty state after its last round and the reload.
/// </summary>
public class GunActions : MonoBehaviour
{
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void NoAmmo()
    {
        anim.SetBool("NoAmmo", true);
    }

    public void ReloadEffect()
    {
        anim.SetBool("NoAmmo", false);
        anim.SetTrigger("Reload");
    }
}
