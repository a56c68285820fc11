/*
 * An asset that pairs a grenade kind with the ItemSlot it is equipped to.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ActiveItem", menuName = "ScriptableObjects/ActiveItem", order = 1)]
public class ActiveItem : ScriptableObject
{
    public enum Item { fragGrenade, laserGrenade }
    public Item item;
    public ItemSlot equippedSlot;
}
