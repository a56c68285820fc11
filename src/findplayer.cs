/*
 * Each frame, looks up the Player-tagged object until it is found. Once it is, and if it has a
 * CapsuleCollider and this object has a Cloth, that capsule becomes the cloth's only capsule
 * collider, so the cloth collides with the player. The array is reassigned on every frame.
 */
using UnityEngine;

public class findplayer : MonoBehaviour
{
    public Cloth cloth;
    public GameObject player;
    public CapsuleCollider capsuleCollider;

    void Start()
    {
        
    }

    void Update()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
        else if (player != null && player.GetComponent<CapsuleCollider>() != null)
        {
            capsuleCollider =  player.GetComponent<CapsuleCollider>();

            if (gameObject.GetComponent<Cloth>() != null)
            {
                cloth = gameObject.GetComponent<Cloth>();

                if (player.GetComponent<CapsuleCollider>() != null)
                {
                    cloth.capsuleColliders = new CapsuleCollider[] { capsuleCollider };
                }
            }

        }
    }
}
