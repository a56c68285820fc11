/*
 * Applies simulationScale to the sibling VisualEffect's play rate once at Start; later changes are
 * not picked up.
 */
using UnityEngine;
using UnityEngine.VFX;

public class ChangeSimulationSpeed : MonoBehaviour
{
    public float simulationScale = 1f;

    private VisualEffect effect;

    private void Start()
    {
        effect = GetComponent<VisualEffect>();
        effect.playRate = simulationScale;
    }
}
