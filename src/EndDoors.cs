    using UnityEngine;

public class EndDoors : MonoBehaviour
{
    public Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Inspector-assigned Animator with this object's own.
        animator = GetComponent<Animator>();    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Player entering clears Open; leaving sets it (see OnTriggerExit).
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            animator.SetBool("Open", false);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            animator.SetBool("Open", true);
        }
    }
}
