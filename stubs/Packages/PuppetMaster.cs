// Stand-in for PuppetMaster (RootMotion.Dynamics): the ragdoll controller's state as the game sets
// and reads it (pin weight, state, internal collisions, angular limits, Freeze, Resurrect). No
// ragdoll is simulated.
using UnityEngine;

namespace RootMotion.Dynamics
{
    public class PuppetMaster : MonoBehaviour
    {
        public enum State
        {
            Alive,
            Dead,
            Frozen
        }

        [Range(0f, 1f)] public float pinWeight = 1f;
        public State state;
        public bool internalCollisions;
        public bool angularLimits;

        public void Freeze() => state = State.Frozen;

        public void Resurrect() => state = State.Alive;
    }
}
