using UnityEngine;

public class loadingScreenDisable : MonoBehaviour
{

    public GeneratorV2 generator;
    public GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        generator = FindObjectOfType<GeneratorV2>();
    }

    // Update is called once per frame
    void Update()
    {
        // Hides the loading screen as soon as an object tagged Player exists, or when generation
        // reports done.
        if(player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            gameObject.SetActive(false);
        }




        if(generator.GenerationDone)
        {
            gameObject.SetActive(false);
        }
    }
}
