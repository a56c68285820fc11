/*
 * Asset holding one weapon's tuning values, created from the ScriptableObjects/Gun create menu; it
 * has no behaviour of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Gun", menuName = "ScriptableObjects/Gun", order = 1)]
public class Gun : ScriptableObject
{
    public string gunName;
    public int magazineSize;
    public float fireRate;
    public bool isAutomatic;
    public bool isShotgun;

    public int pellets;
    public float shotgunSpread;

    public AudioClip[] gunShots;

    public float headshotDamage;
    public float bodyDamage;

    public float force;

    public Color muzzleLight;

    /// <summary>
    /// Names the weapon kind, kept apart from the ammo type it uses.
    /// </summary>
    public enum Weapon
    {
        pistol, assaultrifle, shotgun
    }

    public SlotInventory.AmmoType ammoType;
    public Weapon weapon;
}
