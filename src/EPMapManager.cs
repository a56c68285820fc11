/*
 * Builds a map of buttons in rows, one row at a time, as the player presses buttons. The static
 * buttonLineID counts rows. SpawnButtons advances it and creates either one fixed button (rows 3
 * and 6), none (row 7), or two to three buttons at a random horizontal spot above the pressed one.
 * Each new button is linked to the pressed button by a line, gets random generation values, and is
 * added to the save manager's list. ButtonDisabler then disables every button from earlier rows.
 * The save manager uses SetLineID, ResetButtonIDs and buttonID to restore or clear this state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class EPMapManager : MonoBehaviour
{
    // References
    [Header("References")]
    [SerializeField] GameObject buttonPrefab;
    [SerializeField] GameObject buttonParent;
    [SerializeField] EPSaveManager saveMan;

    // Trail VFX matcheille:
    [Header("Trail Materials")]

    // Buttonin koordinatit
    [Header("Start Button Coords")]
    [SerializeField] int startButtonYCord;

    [Header("New Button movement")]
    [SerializeField] Vector2 buttonXMovement;
    [SerializeField] float buttonYMovement;
    [SerializeField] float consecutiveButtonXOffset;

    [Header("Bounds")]
    [SerializeField] Vector2 sideBounds;




    // Buttonin identifierit
    Vector3 newButtonPos;
    /// <summary>
    /// Cleared before each row and set only once a base position passes the bounds check, so the
    /// search runs for the first button of a row and later buttons reuse newButtonPos.
    /// </summary>
    bool goodPos;
    public int buttonID { get; set; }
    /// <summary>
    /// Static, so the row count survives scene loads that recreate this component; Start resets any
    /// value above 7 to 0.
    /// </summary>
    public static int buttonLineID { get; set; }

    // Line renderer
    LineRenderer line;
    // Button
    GameObject newButton;

    void Start()
    {
        if (buttonLineID > 7) { buttonLineID = 0; }

        SpawnStartButton();
    }
    public void SpawnStartButton()
    {
        // The start button's lineID is not set here, so the prefab's value decides how the button
        // names and reveals itself in its own Start.
        GameObject startButton = Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity, buttonParent.transform);
        startButton.transform.localPosition = new Vector3(0, startButtonYCord, 0);

        FirstMapIndex(startButton.GetComponent<EPButtonIdentifier>());

        saveMan.objects.Add(startButton);
    }
    public void SpawnButtons(GameObject spawnerObject)
    {
        // Nappienluontifunktio

        buttonLineID++;
        goodPos = false;

        // Row numbers are checked after the increment, e.g. pressing a row-2 button makes
        // buttonLineID 3 and spawns the single button at local (0, 0, 0).
        switch (buttonLineID)
        {
            case 3: SpecificButtonSpawner(new Vector3(0, 0, 0), spawnerObject);
                break;
            case 6: SpecificButtonSpawner(new Vector3(0, 480, 0), spawnerObject);
                break;
            case 7:
                break;

            default:
                // Random.Range with ints excludes the upper bound and is rolled again on each
                // check: i = 0 and i = 1 always pass, and i = 2 passes only when 3 is rolled, so a
                // row gets two or three buttons.
                for (int i = 0; i < Random.Range(2, 4); i++)
                {
                    buttonID++;
                    newButton =
                   Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity, buttonParent.transform);

                    // Adds the object to list so it can be saved
                    saveMan.objects.Add(newButton);

                    // Setting button position in the prefab
                    while (goodPos == false)
                    {
                        newButtonPos = GetNewPos(spawnerObject.transform.localPosition);
                        // The upper bound leaves room for two offsets, e.g. sideBounds (-300, 300)
                        // and offset 100 accept a base x between -300 and 100, so a third button
                        // at base + 200 stays below 300.
                        if (newButtonPos.x > sideBounds.x && newButtonPos.x < sideBounds.y - 2 * consecutiveButtonXOffset) goodPos = true;
                    }
                    // Buttons of one row share the base position and step right by
                    // consecutiveButtonXOffset, at offsets 0, 1 and 2 times that value.
                    switch (i)
                    {
                        case 0:
                            newButton.transform.localPosition = newButtonPos;
                            break;
                        case 1:
                            newButton.transform.localPosition = newButtonPos + new Vector3(consecutiveButtonXOffset, 0, 0);
                            break;
                        case 2:
                            newButton.transform.localPosition = newButtonPos + new Vector3(consecutiveButtonXOffset * 2, 0, 0);
                            break;
                    }

                    EPButtonIdentifier button = newButton.GetComponent<EPButtonIdentifier>();

                    button.SetID(buttonID);
                    button.SetLineID(buttonLineID);
                    RandomizeGenIndex(button);

                    DrawLine(button, spawnerObject);
                    // Marked interactable before ButtonDisabler runs; that pass only disables rows
                    // below the current one, so the new row stays clickable.
                    button.SetInteractable(true);
                }
                break;
        }
        goodPos = false;
        // After a press, every row lower than the new buttonLineID is disabled, e.g. at row 3 the
        // buttons of rows 0 to 2.
        ButtonDisabler();
    }
    /// <summary>
    /// Size is forced to 2 after the random roll. ID and interactable are not set, so they keep the
    /// prefab values.
    /// </summary>
    void SpecificButtonSpawner(Vector3 pos, GameObject spawnerObject)
    {
        newButton =
            Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity, buttonParent.transform);

        // Adds the object to list so it can be saved
        saveMan.objects.Add(newButton);

        newButton.GetComponent<EPButtonIdentifier>().SetLineID(buttonLineID);
        RandomizeGenIndex(newButton.GetComponent<EPButtonIdentifier>());
        newButton.GetComponent<EPButtonIdentifier>().SetSize(2);

        newButton.transform.localPosition = pos;
        DrawLine(newButton.GetComponent<EPButtonIdentifier>(), spawnerObject);
    }
    /// <summary>
    /// Fixed settings for the start button; filth and density are 0 to 4 because the int
    /// Random.Range excludes 5.
    /// </summary>
    void FirstMapIndex(EPButtonIdentifier EPB)
    {
        EPB.SetSize(0);
        EPB.SetBiome(2);
        EPB.SetLoot(0);
        EPB.SetFilth(Random.Range(0, 5));
        EPB.SetDensity(Random.Range(0, 5));
    }
    /// <summary>
    /// Size is 0 to 2, loot 0 to 3, filth and density 0 to 4, and biome is always 2.
    /// </summary>
    void RandomizeGenIndex(EPButtonIdentifier EPB)
    {
        // Täällä noppa heitetään, hajoita tällä arvolla eläinten, hissun kissun, pirujen ja piskuisten tilanteet
        EPB.SetSize(Random.Range(0, 3));
        EPB.SetBiome(2);
        EPB.SetLoot(Random.Range(0, 4));
        EPB.SetFilth(Random.Range(0, 5));
        EPB.SetDensity(Random.Range(0, 5));
    }

    /// <summary>
    /// The line runs from the new button's "Bottom" child to the pressing button's "Top" child,
    /// both in world positions, and the ends are stored on the button so they survive a reveal
    /// delay and a save.
    /// </summary>
    void DrawLine(EPButtonIdentifier EPB, GameObject spawnerObject)
    {
        Vector3[] positions = new Vector3[2];
        line = EPB.gameObject.GetComponent<LineRenderer>();
        positions[0] = EPB.gameObject.transform.Find("Bottom").transform.position;
        positions[1] = spawnerObject.transform.Find("Top").transform.position;

        EPB.SetLineRendPos(positions[0], positions[1]);

        line.SetPositions(positions);
    }

    public void ButtonDisabler()
    {
        for (int i = 0; i < buttonParent.transform.childCount; i++)
        {
            Transform obj = buttonParent.transform.GetChild(i);
            // Children without both a Button and an EPButtonIdentifier, such as other UI under the
            // same parent, are skipped.
            if (obj.GetComponent<Button>() && obj.GetComponent<EPButtonIdentifier>())
            {
                if (obj.GetComponent<EPButtonIdentifier>().GetLineID() < buttonLineID)
                {
                    obj.GetComponent<Button>().interactable = false;
                    obj.GetComponent<EPButtonIdentifier>().SetInteractable(false);
                }
            }
        }
    }

    public void ResetButtonIDs()
    {
        // resets identifiers, used in resetting progress
        buttonID = 0; buttonLineID = 0;
    }

    #region Local Functions
    /// <summary>
    /// x moves by a random float inside buttonXMovement and y by the fixed buttonYMovement, e.g.
    /// from (0, 100) with range (-50, 50) and step 160 to somewhere between (-50, 260) and (50,
    /// 260).
    /// </summary>
    Vector3 GetNewPos(Vector3 pos)
    {
        return new Vector3(pos.x + Random.Range(buttonXMovement.x, buttonXMovement.y),
                    pos.y + buttonYMovement, pos.z);
    }
    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
    #endregion

    #region Externa function for BOSS MOVEMENT!!! YEAAA
    /// <summary>
    /// The save manager restores the row counter through this setter before it rebuilds buttons
    /// from the file.
    /// </summary>
    public void SetLineID(int amount) { buttonLineID = amount; }
    public int GetLineID() { return buttonLineID; }   
    #endregion
}
