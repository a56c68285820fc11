using System.Collections.Generic;
using UnityEngine;
using System.IO;
/// <summary>
/// Writes and reads the map as a flat binary list of buttons; Save and Load must keep exactly the
/// same field order.
/// </summary>
public class EPSaveManager : MonoBehaviour
{
    [SerializeField] KeyCode newKey = KeyCode.A;
    [SerializeField] KeyCode saveKey = KeyCode.S;
    [SerializeField] KeyCode loadKey = KeyCode.D;
    [SerializeField] KeyCode exitKey = KeyCode.Escape;

    [Header("References")]
    [SerializeField] EPMapManager mapMan;
    [SerializeField] SaveData saveData;
    [SerializeField] GameObject buttonPrefab;
    [SerializeField] Transform buttonParent;

    [Header("Debug Button Binds")]
    [SerializeField] bool debug;

    [Header("List of the objects that need saving")]
    public List<GameObject> objects;

    string savePath; // binary tiedosto
    private void Start()
    {
        objects = new List<GameObject>();
        // Stored under persistentDataPath so it survives scene loads and restarts.
        savePath = Path.Combine(Application.persistentDataPath, "EPSaveFile");
        // Load runs in Start, so a saved map is rebuilt on top of whatever start button the map
        // manager already spawned.
        Load();
    }
    void Update()
    {
        if (debug)
        {
            if (Input.GetKeyDown(newKey)) { BeginNewGame(true); return; }
            if (Input.GetKeyDown(saveKey)) { Save(); return; }
            if (Input.GetKeyDown(loadKey)) { Load(); return; }
            if (Input.GetKeyDown(exitKey)) { Application.Quit(); } // Clean exit muuten unity pysyy background
        }
    }
    public void Save()
    {
        // FileMode.Create truncates, so each save replaces the whole file.
        using (var writer = new BinaryWriter(File.Open(savePath, FileMode.Create)))
        {
            // Write the current map id
            writer.Write(mapMan.GetLineID());

            // Write the number of objects we're saving
            writer.Write(objects.Count);

            for (int i = 0; i < objects.Count; i++)
            {
                // Write the transform's position
                GameObject buttonObject = objects[i];
                EPButtonIdentifier button = buttonObject.GetComponent<EPButtonIdentifier>();

                // Position
                writer.Write(buttonObject.transform.localPosition.x);
                writer.Write(buttonObject.transform.localPosition.y);
                writer.Write(buttonObject.transform.localPosition.z);
                // Buttonin IDt, 7 variablea
                writer.Write(button.GetID());
                writer.Write(button.GetLineID());
                writer.Write(button.GetSize());
                writer.Write(button.GetBiome());
                writer.Write(button.GetLoot());
                writer.Write(button.GetFilth());
                writer.Write(button.GetDensity());

                // Buttonin Interactable:iksi ja pois:iksi muuttuva variable
                writer.Write(button.GetInteractable());

                // LineRenderer positions, 6 floats total

                Vector3 pos = button.GetLineRendPos(0);
                writer.Write(pos.x);
                writer.Write(pos.y);
                writer.Write(pos.z);

                Vector3 pos2 = button.GetLineRendPos(1);
                writer.Write(pos2.x);
                writer.Write(pos2.y);
                writer.Write(pos2.z);
            }
        }
        print("Button Stuff Saved");
        saveData.SaveMapData();
    }

    public void Load()
    {
        // bail out if there's no file to load from
        if (!File.Exists(savePath))
            return;

        // hävitä vanha kartta, mutta ei luo uutta aloittavana nappia, mutta resettaa aina ennenkuin loadaa
        BeginNewGame(false);

        using (var reader = new BinaryReader(File.Open(savePath, FileMode.Open)))
        {
            // Read the line id
            mapMan.SetLineID(reader.ReadInt32());

            // Read the number of pooled objects
            int numberOfObjects = reader.ReadInt32();

            for (int i = 0; i < numberOfObjects; i++)
            {
                // Spawn a new object
                GameObject newButton = Instantiate(buttonPrefab, buttonParent);
                EPButtonIdentifier button = newButton.GetComponent<EPButtonIdentifier>();

                // Read the position from the save and teleport the object
                Vector3 pos;
                pos.x = reader.ReadSingle();
                pos.y = reader.ReadSingle();
                pos.z = reader.ReadSingle();
                newButton.transform.localPosition = pos;

                // Read buttonin IDt, 7 variablea
                button.SetID(reader.ReadInt32());
                mapMan.buttonID = Mathf.Max(mapMan.buttonID, button.GetID());
                button.SetLineID(reader.ReadInt32());
                button.SetSize(reader.ReadInt32());
                button.SetBiome(reader.ReadInt32());
                button.SetLoot(reader.ReadInt32());
                button.SetFilth(reader.ReadInt32());
                button.SetDensity(reader.ReadInt32());

                // Buttonin Interactable:iksi ja pois:iksi muuttuva variable
                button.SetInteractable(reader.ReadBoolean());

                // Read linerenders pos (6 float)
                Vector3 pos2;
                pos2.x = reader.ReadSingle();
                pos2.y = reader.ReadSingle();
                pos2.z = reader.ReadSingle();

                Vector3 pos3;
                pos3.x = reader.ReadSingle();
                pos3.y = reader.ReadSingle();
                pos3.z = reader.ReadSingle();

                button.SetLineRendPos(pos2, pos3);

                // And finally, add the object to the pool
                objects.Add(newButton);
            }
        }
        print("Button Stuff Loaded");
        // Applies the restored row to every child of the button parent.
        mapMan.ButtonDisabler();
    }

    void BeginNewGame(bool spawnStartButton)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            Destroy(objects[i].gameObject);
        }
        objects.Clear();

        mapMan.ResetButtonIDs();
        if (spawnStartButton) { mapMan.SpawnStartButton(); }
    }
}
