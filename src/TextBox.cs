/*
 * Shows and removes an info popup for a map button. ShowText marks text as on for the main camera
 * and, if the button is interactable, spawns the popup under the canvas beside the button. It
 * moves the popup when it crosses the configured bounds, then fills it with text built from the
 * button's size, biome and loot indices. CloseText clears the camera flag and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextBox : MonoBehaviour
{
    [SerializeField]
    GameObject infoBoard;
    GameObject infoBox;
    GameObject startButton;
    [SerializeField]
    GameObject canvas;
    [SerializeField]
    Vector2 SideBounds;
    [SerializeField]
    Vector2 heightBounds;
    Vector3 boxPos;
    public bool boxOn = false;
    InfoToBox infoToBox;
    EPButtonIdentifier buttonID;

    int sizeIndex;
    int biomeIndex;
    int lootIndex;

    string sizeText;
    string biomeText;
    string lootText;
    string descText;

    private void Start()
    {
        canvas = GameObject.FindGameObjectWithTag("Canvas");
        startButton = GameObject.Find("StartButton");
    }

    public void ShowText()
    {
        // The camera flag is set before the interactable check, so a non-interactable button still
        // marks text as on while spawning nothing.
        GameObject.Find("Main_Camera").GetComponent<MainCamera>().SetTextOn(true);
        if (!gameObject.GetComponent<Button>().interactable)
        {
            return;
        }


        infoBox = Instantiate(infoBoard, Vector3.zero, Quaternion.identity, canvas.transform);
        // The default spot is 250 to the right of and 150 above the button, in canvas-local units.
        // SideBounds holds min x then max x, and heightBounds uses only its y, as the top limit.
        boxPos = (gameObject.transform.localPosition + new Vector3(250, 150, 0));
        infoBox.transform.localPosition = boxPos;
        // Past either side bound, the box flips to 250 left of the button; otherwise, past the
        // top, it drops to 200 below with no sideways shift. For example, a button at x 900 with
        // SideBounds (-800, 1000) gives 1150, which is past 1000, so the box moves to x 650.
        if (boxPos.x < SideBounds.x || boxPos.x > SideBounds.y)
        {
            infoBox.transform.localPosition = gameObject.transform.localPosition + new Vector3(-250, 150, 0);
        }
        else if (boxPos.y > heightBounds.y)
        {
            infoBox.transform.localPosition = gameObject.transform.localPosition + new Vector3(0, -200 , 0);
        }
        buttonID = gameObject.GetComponent<EPButtonIdentifier>();
        GetTextFromIndex(buttonID.GetSize(), buttonID.GetBiome(), buttonID.GetLoot());


        infoBox.GetComponentInChildren<TextMeshProUGUI>().text = descText;
    }

    public void CloseText()
    {
        GameObject.Find("Main_Camera").GetComponent<MainCamera>().SetTextOn(false);
        Destroy(infoBox);
    }

    /// <summary>
    /// Unknown indices fall back to placeholder labels; biomeText is set but descText uses only the
    /// size and loot labels.
    /// </summary>
    private void GetTextFromIndex(int sizeIndex, int biomeIndex, int lootIndex)
    {
        switch (sizeIndex)
        {
            case 0: sizeText = "Small";
                break;

            case 1: sizeText = "medium";
                break;

            case 2: sizeText = "large";
                break;
            default:
                sizeText = "----Size----";
                break;
        }
        switch (biomeIndex)
        {
            case 0: biomeText = "normal";
                break;

            case 1: biomeText = "Cargo";
                break;

            case 2: biomeText = "Medical";
                break;

            case 3: biomeText = "Military";
                break;

            default:
                biomeText = "----Biome----";
                break;
        }
        switch (lootIndex)
        {
            case 0: lootText = "Guns";
                break;

            case 1: lootText = "Ammo";
                break;

            case 2: lootText = "Grenades";
                break;

            case 3: lootText = "Health";
                break;

            default:
                lootText = "----Loot----";

                break;
        }

        // For example, size 1 and loot 2 produce "this is a medium", then " spacestation.", a
        // blank line, " Loot: " and " Grenades" on separate lines.
        descText = "this is a " + sizeText + "\n spacestation.\n \n Loot: \n "  +lootText;
    }
}
