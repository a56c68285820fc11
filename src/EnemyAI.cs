using UnityEngine;

/// <summary>
/// The enemy's behaviour state that grenades act on.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    public bool stunned;
}
