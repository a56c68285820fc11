/*
 * Holds four groups of persistent data (map choice, volumes, display settings and a completion
 * value) and saves or loads each one as its own JSON file under Application.persistentDataPath
 * using JsonUtility. Awake builds the four file paths, so saving or loading must come after Awake.
 * Loading sound, settings or completion writes the current in-memory values to disk when the file
 * is missing; loading the map does not. With debug ticked, the L key saves the map data and the O
 * key loads it.
 */
using UnityEngine;
using System.IO;

public class SaveData : MonoBehaviour
{
    [SerializeField] bool debug = false;

    string filePathMap;
    string filePathSound;
    string filePathSettings;
    string filePathCompletion;

    [SerializeField]
    public MapData mapData = new MapData();
    [SerializeField]
    public SoundData soundData = new SoundData();
    [SerializeField]
    public SettingsData settingsData = new SettingsData();
    [SerializeField]
    public CompletionCheck completionCheck = new CompletionCheck();
    /// <summary>
    /// The fields are private but marked SerializeField, so JsonUtility still writes and reads
    /// them, and SetValues is the only way to change them from outside. mapFilth and mapDensity are
    /// saved but have no getter here.
    /// </summary>
    [System.Serializable]
    public class MapData
    {
        [SerializeField]
        private int mapSize;
        [SerializeField]
        private int mapBiome;
        [SerializeField]
        private int mapReward;
        [SerializeField]
        private int mapFilth;
        [SerializeField]
        private int mapDensity;

        public void SetValues(int size, int biome,int reward, int filth, int density)
        {
            mapSize = size;
            mapBiome = biome;
            mapReward = reward;
            mapFilth = filth;
            mapDensity = density;
        }
        public int GetMapSize()
        {
            return mapSize;
        }
        public int GetMapBiome()
        {
            return mapBiome;
        }
        public int GetMapReward()
        {
            return mapReward;
        }
    }

    [System.Serializable]
    public class CompletionCheck
    {
        [SerializeField]
        private int mapCompletion = 0;

        public int GetCompletion()
        {
            return mapCompletion;
        }

        public void SetCompletion(int i)
        {
            mapCompletion = i;
        }
    }

    [System.Serializable]
    public class SoundData
    {
        public float masterVolume;
        public float SFXVolume;
        public float musicVolume;
        
    }

    [System.Serializable]
    public class SettingsData
    {
        public int FPSChoice;
        public int targetFrameRate;
        public int qualityLevel;
        public int vSyncCount;
        public int screenMode;
    }

    void Awake()
    {
       // Unity does not allow persistentDataPath to be read from a MonoBehaviour field
       // initializer, so the paths are built here, before any Start runs.
       filePathMap = Application.persistentDataPath + "/MapData.json";
       filePathSound = Application.persistentDataPath + "/SoundData.json";
       filePathSettings = Application.persistentDataPath + "/SettingsData.json";
       filePathCompletion = Application.persistentDataPath + "/CompletionCheck.json";
    }


    private void Update()
    {
        if (debug)
        {
            if (Input.GetKeyDown(KeyCode.L))
            {
                SaveMapData();
            }
            if (Input.GetKeyDown(KeyCode.O))
            {
                LoadMapData();
            }
        }
    }

    public void SaveMapData()
    {
        // WriteAllText creates the file if it is absent and otherwise replaces its whole content.
        string json = JsonUtility.ToJson(mapData);
        Debug.Log(filePathMap);
        File.WriteAllText(filePathMap, json);
        Debug.Log("Saved Map Data");
    }

    public void LoadMapData()
    {

        // Without a saved map the current values stay.
        if (File.Exists(Path.Combine(Application.persistentDataPath, "MapData.json")))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/MapData.json");
            // FromJson builds a new MapData object, so any reference taken to the old mapData will
            // not see the loaded values.
            mapData = JsonUtility.FromJson<MapData>(json);

            Debug.Log("Loaded Map Data");
        }
        // Logs whatever mapData holds, whether or not a file was loaded.
        Debug.Log("Data: MapSize: "+ mapData.GetMapSize() + " MapBiome: " + mapData.GetMapBiome() + " MapReward: " + mapData.GetMapReward());
    }

    public void SaveSoundData()
    {
        string json = JsonUtility.ToJson(soundData);
        Debug.Log(filePathSound);
        File.WriteAllText(filePathSound, json);
        Debug.Log("Saved volumes");
    }
    public void LoadSoundData()
    {
        // When the file is missing, the current soundData is written out, so later loads find a
        // file.
        if (File.Exists(Path.Combine(Application.persistentDataPath, "SoundData.json")))
        {
            string json = File.ReadAllText(filePathSound);
            soundData = JsonUtility.FromJson<SoundData>(json);
            Debug.Log("Loaded Volumes");
        }
        else
            SaveSoundData();
    }

    public void SaveSettingsData()
    {
        string json = JsonUtility.ToJson(settingsData);
        Debug.Log(filePathSettings);
        File.WriteAllText(filePathSettings, json);
        Debug.Log("Saved settings");
    }
    public void LoadSettingsData()
    {
        // A missing file is created from the current settingsData, as with the sound data.
        if (File.Exists(Path.Combine(Application.persistentDataPath, "SettingsData.json")))
        {
            string json = File.ReadAllText(filePathSettings);
            settingsData = JsonUtility.FromJson<SettingsData>(json);
            Debug.Log("Loaded settings");
        }
        else
            SaveSettingsData();
    }

    public void SaveCompletionCheck()
    {
        string json = JsonUtility.ToJson(completionCheck);
        Debug.Log(filePathCompletion);
        File.WriteAllText(filePathCompletion, json);
        Debug.Log("Saved completion");
    }
    public void LoadCompletionCheck()
    {
        // A missing file is created from the current completionCheck, whose value is 0 unless it
        // was set earlier.
        if (File.Exists(Path.Combine(Application.persistentDataPath, "CompletionCheck.json")))
        {
            string json = File.ReadAllText(filePathCompletion);
            completionCheck = JsonUtility.FromJson<CompletionCheck>(json);
            Debug.Log("Loaded completion");
        }
        else
            SaveCompletionCheck();
    }
}
