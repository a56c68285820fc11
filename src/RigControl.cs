/*
 * Blends Animation Rigging rig weights with DOTween tweens of 0.3 seconds. ChangeRig fades all six
 * weapon or hand rigs to zero, makes the chosen rig current and fades it to full. RigOff and RigOn
 * are also called on their own, as reloads do. The aim rig is tweened separately by AimOn and
 * AimOff. currentRig decides which rig RigOn raises, and forceDisableRig stops RigOn from raising
 * any rig.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;
using DG.Tweening;
public class RigControl : MonoBehaviour
{
    [SerializeField] private Rig currentRig;
    [HideInInspector] public bool forceDisableRig;

    [SerializeField] private Rig pistolRig;
    [SerializeField] private Rig assaultRifleRig;
    [SerializeField] private Rig shotgunRig;
    [SerializeField] private Rig itemRig;
    [SerializeField] private Rig emptyRig;
    [SerializeField] private Rig gravityGunRig;

    [SerializeField] private Rig aimRig;

    // Start is called before the first frame update
    void Start()
    {
        // Start zeroes the weapon rigs but leaves emptyRig and aimRig at their serialized weights.
        assaultRifleRig.weight = 0;
        shotgunRig.weight = 0;
        itemRig.weight = 0;
        gravityGunRig.weight = 0;
        pistolRig.weight = 0;

    }

    public void RigOff()
    {
        DOTween.To(() => pistolRig.weight, x => pistolRig.weight = x, 0, .3f);
        DOTween.To(() => assaultRifleRig.weight, x => assaultRifleRig.weight = x, 0, .3f);
        DOTween.To(() => shotgunRig.weight, x => shotgunRig.weight = x, 0, .3f);
        DOTween.To(() => itemRig.weight, x => itemRig.weight = x, 0, .3f);
        DOTween.To(() => emptyRig.weight, x => emptyRig.weight = x, 0, .3f);
        DOTween.To(() => gravityGunRig.weight, x => gravityGunRig.weight = x, 0, .3f);
    }

    public void RigOffInstant()
    {
        pistolRig.weight = 0;
        assaultRifleRig.weight = 0;
        shotgunRig.weight = 0;
        itemRig.weight = 0;
        emptyRig.weight = 0;
        gravityGunRig.weight = 0;
        // Of the off methods, only the instant one also clears the aim rig.
        aimRig.weight = 0;
    }

    public void AimOff()
    {
        DOTween.To(() => aimRig.weight, x => aimRig.weight = x, 0, .3f);
    }

    public void AimOn()
    {
        DOTween.To(() => aimRig.weight, x => aimRig.weight = x, 1, .3f);
    }

    public void RigOn()
    {
        // While forceDisableRig is set, the current rig stays at whatever weight it has, and
        // RigOff can still lower it.
        if(!forceDisableRig)
            DOTween.To(() => currentRig.weight, x => currentRig.weight = x, 1, .3f);
    }

    //switch rigs
    public void ChangeRig(int n)
    {
        // Indices 0 to 5 select the pistol, assault rifle, shotgun, item, empty and gravity gun
        // rigs; any other value changes nothing.
        if(n == 0)
        {
            RigOff();
            currentRig = pistolRig;
            RigOn();
        }
        else if (n == 1)
        {
            RigOff();
            currentRig = assaultRifleRig;
            RigOn();
        }
        else if (n == 2)
        {
            RigOff();
            currentRig = shotgunRig;
            RigOn();
        }
        else if (n == 3)
        {
            RigOff();
            currentRig = itemRig;
            RigOn();
        }

        else if (n == 4)
        {
            RigOff();
            currentRig = emptyRig;
            RigOn();
        }
        else if (n == 5)
        {
            RigOff();
            currentRig = gravityGunRig;
            RigOn();
        }
    }

}
