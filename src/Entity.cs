using RootMotion.Dynamics;
using UnityEngine;

/// <summary>
/// An enemy's health. At 0 its puppet dies and it plays its death sound.
/// </summary>
public class Entity : MonoBehaviour
{
    public float hp = 100f;

    public void TakeDamage(float damage)
    {
        if (hp <= 0)
        {
            return;
        }
        hp = Mathf.Max(0, hp - damage);
        if (hp <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        PuppetMaster puppet = GetComponentInChildren<PuppetMaster>();
        if (puppet)
        {
            puppet.state = PuppetMaster.State.Dead;
        }
        EnemySounds sounds = GetComponentInChildren<EnemySounds>();
        if (sounds)
        {
            sounds.DeathSound();
        }
    }
}
