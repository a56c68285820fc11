/*
 * Keeps a static registry of every started PropUtility, which each one leaves when destroyed;
 * subclasses supply PreGeneration and PostGeneration hooks, and removeComponentsPostGeneration
 * destroys its listed components in the latter.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PropUtility : MonoBehaviour
{
    public static List<PropUtility> props = new List<PropUtility>();
    public abstract void PreGeneration();
    public abstract void PostGeneration();
    /// <summary>
    /// A subclass that overrides Start must call this base version to be registered.
    /// </summary>
    protected virtual void Start()
    {
        props.Add(this);
    }

    void OnDestroy()
    {
        props.Remove(this);
    }
}

public class removeComponentsPostGeneration : PropUtility
{
    public Component[] components;
    public override void PostGeneration()
    {
        foreach (Component component in components)
        {
            Destroy(component);
        }
    }

    public override void PreGeneration()
    {
    }
}
