/*
 * Watches the player's health each frame and, on the first frame it is at or below zero, locks and
 * hides the inventory, deletes two save files in the persistent data folder, fades in the death
 * overlay and loads the main menu scene four seconds later. Start must run first, because it finds
 * the overlay image, the text backdrop, the text, the player and the inventory controller that
 * Update relies on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;

public class DeathScreenFade : MonoBehaviour
{
    Image img;
    Image textImg;
    TextMeshProUGUI text;
    GameObject player;
    [SerializeField] float speed;
    [SerializeField] InventoryController inventory;

    // Start is called before the first frame update
    void Start()
    {
        // Child 0 holds the full-screen image and its own first child holds the text backdrop, so
        // this depends on the order of the children.
        img = gameObject.transform.GetChild(0).GetComponent<Image>();
        textImg = gameObject.transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>();
        text = gameObject.GetComponentInChildren<TextMeshProUGUI>();
        player = GameObject.FindGameObjectWithTag("Player");
        inventory = FindObjectOfType<InventoryController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once: the script disables itself after death, while its coroutines play on.
        if(player.GetComponent<PlayerHealth>().GetHealth() <= 0)
        {
            inventory.canInteract = false;
            if (inventory.isActive)
            {
                inventory.InventoryHide();
            }

            // Both save files are removed on death, and File.Delete raises no error when a file is
            // already missing.
            if(Path.Combine(Application.persistentDataPath, "EPSaveFile") != null)
            {
                File.Delete(Path.Combine(Application.persistentDataPath, "EPSaveFile"));
            }

            if (Path.Combine(Application.persistentDataPath, "InvSaveFile") != null)
            {
                File.Delete(Path.Combine(Application.persistentDataPath, "InvSaveFile"));
            }

            StartCoroutine(FadeImage(true));
            // The menu timer runs alongside the fade: with speed 0.4 the alpha reaches 0.8 after
            // about two seconds, well before the scene loads at four seconds.
            StartCoroutine(GoToMenuScreen(4f));
            enabled = false;
        }
    }

    IEnumerator FadeImage(bool fade)
    {
        if (fade)
        {
            // Fade image to black
            for (float i = 0; i <= 0.8; i += Time.deltaTime * speed)
            {
                img.color = new Color(0, 0, 0, i);
                textImg.color = new Color(0, 0, 0, i);
                text.color = new Color(255, 0, 0, i);
                yield return null;
            }
        }

    }

    IEnumerator GoToMenuScreen(float time)
    {
        yield return new WaitForSeconds(time);

        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu_Puppet");
    }
}
