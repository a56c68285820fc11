using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks what currently touches this object, whether by collision or by trigger.
/// </summary>
public class CollisionList : MonoBehaviour
{//this script can be added and will keep track of whats colliding with it.
    public List<Collider> colliders = new List<Collider>();
    List<Collider> MarkForRemoval = new List<Collider>();

    public List<Collider> collidingEnemies = new List<Collider>();

    public bool CollidingWithPlayer;

    /// <summary>
    /// Every started instance registers here and unregisters in OnDestroy, so DestroyAll can reach
    /// them.
    /// </summary>
    public  static List<CollisionList> allCollisionLists = new List<CollisionList>();

    // Start is called before the first frame update
    void Start()
    {
        allCollisionLists.Add(this); //put this object in the list of objects
    }

    private void Update()
    {
        // Removal is deferred to a separate pass because removing from colliders while looping
        // over it would throw.
        validate();
        removeMarked();

        // A prop that overlaps a door gets hidden, keeping doorways clear.
        if (CompareTag("prop"))
        {
            foreach (Collider c in colliders)
            {
                if (c.CompareTag("door"))
                {
                    this.gameObject.SetActive(false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A destroyed collider never gets its exit callback, so Unity's null check is used to find and
    /// drop it.
    /// </summary>
    List<Collider> validate()
    {//this is here to remove any collider that gets destroyed before the OnTriggerExit function is run.
        foreach (Collider c in colliders)
        {
            if (c == null)
                MarkForRemoval.Add(c);
        }
        return colliders;
    }

    void removeMarked()
    {//used in conjunacion with validate().
        foreach (Collider c in MarkForRemoval)
        {
            colliders.Remove(c);
        }
        if (MarkForRemoval.Count > 0)
        {
            CollidingWithPlayer = colliders.Exists(other => other != null && other.GetComponentInChildren<PlayerMovement>());
        }
        MarkForRemoval = new List<Collider>();
    }

    public void OnDestroy()
    {
        allCollisionLists.Remove(this);
        if (GetComponent<Rigidbody>())
        {
            Destroy(GetComponent<Rigidbody>());//for when I want to remove them all
        }
    }

    /// <summary>
    /// Only the components tagged wall are destroyed; their OnDestroy then also removes their
    /// Rigidbody.
    /// </summary>
    public static void DestroyAll()
    {
        foreach(CollisionList c in allCollisionLists)
        {
            if (c.CompareTag("wall"))
            { 
                Destroy(c);//destory all collision lists that are tagged as wall
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        colliders.Add(collision.collider);
    }

    private void OnTriggerEnter(Collider other)
    {
        colliders.Add(other);
        // The player may carry PlayerMovement on a child, hence the search through children.
        if (other.GetComponentInChildren<PlayerMovement>())
            CollidingWithPlayer = true;
    }

    private void OnCollisionExit(Collision collision)
    {
        colliders.Remove(collision.collider);
    }

    private void OnTriggerExit(Collider other)
    {
        colliders.Remove(other);
        if (other.GetComponentInChildren<PlayerMovement>())
            CollidingWithPlayer = false;
    }
}
