/*
 * Animates a blink on blend shape 0: a random roll may start a blink, the weight eases toward 100
 * until above 99, then back toward 0 until below 1.
 */
using UnityEngine;

public class EyeBlink : MonoBehaviour
{

    public SkinnedMeshRenderer skinnedMeshRenderer;
    Mesh mesh;
    float blend0 = 0f;
    float blend1 = 100f;
    public float newBlend;
    public float blinkSpeed;
    public float currentBlend;
    public float randomness;
    public bool open;
    public bool closed;
    public bool blink;


    void Start()
    {
        skinnedMeshRenderer = this.gameObject.GetComponent<SkinnedMeshRenderer>();

        mesh = skinnedMeshRenderer.sharedMesh;
    }

    
    void Update()
    {
        currentBlend = skinnedMeshRenderer.GetBlendShapeWeight(0);

        if (currentBlend == 0)
        {
            open = true;
        }

        // Random.Range with ints excludes 1000, so a randomness of 5 matches rolls 0 to 4, a 5 in
        // 1000 chance per frame.
        if(Random.Range(0, 1000) < randomness)
        {
            if(blink == false)
            {
                blink = true;
            }
            
        }


        if (blink == true) 
        {
            if (open == true)
            {
                // With blinkSpeed 10 and a 0.02 s frame, each step covers 0.2 of the remaining
                // gap: 20, then 36, then 48.8.
                newBlend = Mathf.Lerp(currentBlend, blend1, blinkSpeed * Time.deltaTime);

                if (currentBlend > 99)
                {
                    closed = true;
                    open = false;
                }
            }

            // Not an else, so on the frame the closing switch is made this block also runs and
            // overwrites newBlend with a step back toward 0.
            if (closed == true)
            {
                newBlend = Mathf.Lerp(currentBlend, blend0, blinkSpeed * Time.deltaTime);

                if (currentBlend < 1)
                {
                    blink = false;
                    open = true;
                    closed = false;
                }
            }
        }

        

        skinnedMeshRenderer.SetBlendShapeWeight(0, newBlend);
    }
}
