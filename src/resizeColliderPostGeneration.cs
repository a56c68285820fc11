/*
 * After generation this sets the object's BoxCollider, if it has one, to the serialized size; the
 * pre-generation step does nothing.
 */
using UnityEngine;

public class resizeColliderPostGeneration : PropUtility
{
    [SerializeField]
    private Vector3 PostGenerationSize;
    public override void PreGeneration()
    {
    }

    public override void PostGeneration()
    {
        if (GetComponent<BoxCollider>())
        {
            GetComponent<BoxCollider>().size = PostGenerationSize;
        }
    }
}
