/*
 * Ends the level when the player enters this trigger: it saves the inventory, marks completion in
 * SaveData, then loads the end screen or the escape pod scene depending on
 * EPMapManager.buttonLineID. SaveData is read from the scene object named RoomgeneratorV2, looked
 * up in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadSceneOnTouch : MonoBehaviour
{
    private GameObject Player;

    [SerializeField] private string Scene;

    [SerializeField] private GameObject saveData;

    // Start is called before the first frame update
    void Start()
    {
        if(FindObjectOfType<PlayerMovement>())
        {
            Player = FindObjectOfType<PlayerMovement>().gameObject;
        }

        // Overrides any inspector value with the object found by name.
        saveData = GameObject.Find("RoomgeneratorV2");
       
    }

    // Update is called once per frame
    void Update()
    {
        // The player may spawn after Start, so the lookup repeats every frame until a
        // PlayerMovement exists, keeping its root object.
        if(!Player)
        {   
            if(FindObjectOfType<PlayerMovement>())
            {
                Player = FindObjectOfType<PlayerMovement>().transform.root.gameObject;
            }
            
        }

    }

    void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {

            // A buttonLineID of 7 or more sends the player to the end screen instead of the escape
            // pod.
            if(EPMapManager.buttonLineID >= 7)
            {
                FindObjectOfType<InvSaveManager>().Save();
                saveData.GetComponent<SaveData>().completionCheck.SetCompletion(1);
                saveData.GetComponent<SaveData>().SaveCompletionCheck();
                SceneManager.LoadScene("EndScreen_Puppet");
            }
            else
            {
                FindObjectOfType<InvSaveManager>().Save();
                saveData.GetComponent<SaveData>().completionCheck.SetCompletion(1);
                saveData.GetComponent<SaveData>().SaveCompletionCheck();
                SceneManager.LoadScene("EscapePod_Puppet");
            }

        }
    }
}
