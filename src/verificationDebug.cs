using System.Collections.Generic;
using UnityEngine;

//This script (should) allow output of disconnected rooms
public class verificationDebug : MonoBehaviour
{
    /// <summary>
    /// Serialized so the rooms passed to SetDebug show up in the Inspector.
    /// </summary>
    [SerializeField] List<RoomV2> Verified;

    public void SetDebug(List<RoomV2> verified)
    {
        Verified = verified;
    }
}
