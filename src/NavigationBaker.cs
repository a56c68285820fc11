/*
 * Rebuilds the navigation mesh of the first NavMeshSurface found, replacing whatever surfaces
 * array was set before.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavigationBaker : MonoBehaviour
{
    public NavMeshSurface[] surfaces;

    public void Bake()
    {
        surfaces = new NavMeshSurface[1];
        surfaces[0] = FindObjectOfType<NavMeshSurface>();


        for(int i = 0; i < surfaces.Length; ++i)
        {
            surfaces[i].BuildNavMesh();
        }
    }
}
