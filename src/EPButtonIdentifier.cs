/*
 * Turns one map node into a clickable button that starts a level with its own generation settings.
 * The map manager or save manager fills its fields right after Instantiate, and Start then renames
 * the button and reveals it, immediately for row 0 and after hideTime seconds for other rows.
 * PressButton asks the map manager to spawn the next row, saves the map settings and button
 * layout, resets completion and loads the level scene. Update swaps the line to the inactive
 * material once the button becomes non-interactable. The setters and getters exist for the map
 * manager and the save file code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EPButtonIdentifier : MonoBehaviour
{
    // References
    [Header("References")]
    [SerializeField] EPMapManager mapMan;
    [SerializeField] SaveData saveData;
    [SerializeField] EPSaveManager saveMan;
    [Header("Linerenderer materials")]
    [SerializeField] List<Material> lineMat;
    /// <summary>
    /// Set once the line has been given the inactive material, so Update swaps it only once; it is
    /// never cleared, so a button made interactable again keeps that material.
    /// </summary>
    bool matChanged = false;

    // Buttoni identifierit
    [Header("Button Identifiers")]
    [SerializeField] int ID;
    /// <summary>
    /// Row number set by the map manager; rows 0, 4 and 8 get fixed names in Start, and only row 0
    /// is revealed without the hideTime delay.
    /// </summary>
    [SerializeField] int lineID;

    // karttatiedot
    [Header("Map Identifiers")]
    [SerializeField] int sizeIndex;
    [SerializeField] int biomeIndex;
    [SerializeField] int lootIndex;
    [SerializeField] int filthIndex;
    [SerializeField] int densityIndex;

    // onko nappi käytettävissä?
    [Header("Interactable?")]
    [SerializeField] bool interactable;

    // Könttää
    [Header("Other")]
    [SerializeField] Button thisButton;
    [SerializeField] LineRenderer line;
    [SerializeField] float hideTime;
    /// <summary>
    /// Ends of the connector line, kept so HideRoutine can apply them and the save manager can
    /// write them; a zero line0 means no line is shown.
    /// </summary>
    Vector3 line0, line1;
    /// <summary>
    /// Unity calls Start only before the first Update, after the spawning code has already called
    /// the setters, so lineID and ID are already final when the switch runs.
    /// </summary>
    void Start()
    {
        Image buttonImage = GetComponent<Image>();
        if (buttonImage.enabled == true)
        {
            buttonImage.enabled = false;
        }
        thisButton.interactable = false;

        // The managers are found by hierarchy path, so renaming or moving those scene objects
        // leaves these references null.
        mapMan = GameObject.Find("------Manager------/MapManager").GetComponent<EPMapManager>();
        saveData = GameObject.Find("------Manager------/SaveManager").GetComponent<SaveData>();
        saveMan = GameObject.Find("------Manager------/SaveManager").GetComponent<EPSaveManager>();

        switch (lineID)
        {
            case 0:
                ButtonStartFunc("Start_Button");
                break;
            case 4:
                ButtonStartFunc("Boss_Button");
                break;
            case 8:
                ButtonStartFunc("Final_Button");
                break;
            default:
                ButtonStartFunc("Button_" + this.ID.ToString());
                break;
        }
    }
    void Update()
    {
        if (interactable == false && matChanged == false)
        {
            matChanged = true;
            line.material = lineMat[1];
            // The texture x scale is the inverse of the line width, e.g. a start width of 0.25
            // gives a scale of (4, 1).
            line.material.mainTextureScale = new Vector2(1 / line.startWidth, 1);
        }
    }
    public void PressButton()
    {
        // The next row is spawned and added to the save list before Save writes it, so the saved
        // layout already contains the new buttons; the completion check is reset before the scene
        // changes.
        mapMan.SpawnButtons(gameObject);
        // Seuraa karttatietoja

        saveData.mapData.SetValues(sizeIndex, biomeIndex, lootIndex, filthIndex, densityIndex);
        saveMan.Save();

        saveData.completionCheck.SetCompletion(0);
        saveData.GetComponent<SaveData>().SaveCompletionCheck();

        mapMan.LoadLevel("Build1_Puppet");
    }

    /// <summary>
    /// Row 0 is shown and made clickable at once with material 0; every other row waits hideTime
    /// seconds in HideRoutine.
    /// </summary>
    public void ButtonStartFunc(string name)
    {
        gameObject.name = name;
        if(lineID == 0)
        {
        gameObject.GetComponent<Image>().enabled = true;
        thisButton.interactable = interactable;
            // The start button spawned by the map manager never receives line ends, so line0 stays
            // zero and no line is drawn for it.
            if (line0 != Vector3.zero)
            {
                line.material = lineMat[0];
                line.material.mainTextureScale = new Vector2(1 / line.startWidth, 1);
                line.SetPosition(0, line0);
                line.SetPosition(1, line1);
                line.enabled = true;
            }
        }
        else StartCoroutine(HideRoutine(hideTime));
    }
    /// <summary>
    /// No material is assigned here, so the line keeps the prefab material or the inactive one
    /// Update put in.
    /// </summary>
    IEnumerator HideRoutine(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.GetComponent<Image>().enabled = true;
        thisButton.interactable = interactable;
        if (line0 != Vector3.zero)
        {
            float scale = line.startWidth;
            line.material.mainTextureScale = new Vector2(1 / scale, 1);
            line.SetPosition(0, line0);
            line.SetPosition(1, line1);
            line.enabled = true;
        }
    }

    #region button identifier functions
    public void SetID(int amount) { ID = amount; }
    public void SetLineID(int amount) { lineID = amount; }
    public void SetSize(int amount) { sizeIndex = amount; }
    public void SetBiome(int amount) { biomeIndex = amount; }
    public void SetLoot(int amount) { lootIndex = amount; }
    public void SetFilth(int amount) { filthIndex = amount; }
    public void SetDensity(int amount) { densityIndex = amount; }
    public void SetLineRendPos(Vector3 vec1, Vector3 vec2) { line0 = vec1; line1 = vec2; }
    public void SetInteractable(bool b) { interactable = b; }
    #endregion
    #region Return Value Function Area
    public int GetID() { return ID; }
    public int GetLineID() { return lineID; }
    public int GetSize() { return sizeIndex; }
    public int GetBiome() { return biomeIndex; }
    public int GetLoot() { return lootIndex; }
    public int GetFilth() { return filthIndex; }
    public int GetDensity() { return densityIndex; }
    public bool GetInteractable() { return interactable; }
    /// <summary>
    /// Index 0 returns the end at this button's bottom and 1 the end at the spawning button's top;
    /// any other index prints a message and returns Vector3.zero.
    /// </summary>
    public Vector3 GetLineRendPos(int index)
    {
        switch (index)
        {
            case 0: return line0;
            case 1: return line1;
            default: print("EPButtonIdentifier: GetLineRendPos Index päin vittua!"); return Vector3.zero;
        }
    }
    #endregion
}
