/*
 * Forces quality level 3 on wake, then spawns an enemy on X or a leaper on Z at this object's
 * position, and reloads the active scene on F1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemySpawnDemo : MonoBehaviour
{
    public GameObject enemyprefab;

    public GameObject leaperprefab;

    private void Awake()
    {
        // The true argument also applies expensive quality changes immediately.
        QualitySettings.SetQualityLevel(3, true);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            Instantiate(enemyprefab).transform.position = transform.position;
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            Instantiate(leaperprefab).transform.position = transform.position;
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
