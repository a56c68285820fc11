using UnityEngine;

public enum ObjectMaterial
{
    Default,
    Flesh,
    Glass
}

/// <summary>
/// What a collider is made of, for impact sounds and damage; a weak spot takes headshot damage.
/// </summary>
public class ImpactMaterial : MonoBehaviour
{
    public ObjectMaterial material;
    public bool isWeakSpot;

    public ObjectMaterial getMaterial()
    {
        return material;
    }
}
