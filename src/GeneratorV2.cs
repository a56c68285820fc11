/*
 * Builds a level procedurally: it picks room counts and a tile set from saved map data, then
 * places rooms one at a time, each hung on a free door marker of an earlier room and retried until
 * it no longer overlaps another room. Room placement is a chain of coroutines that step through
 * numbered generation modes while sharing allDoors, allRooms and CurrentRoom as working state.
 * After a flood fill from the last room reaches as many rooms as were built, it bakes navigation,
 * adds walls, props and decals, waits for props, then enables the player objects, enemies and
 * loot. A failed check or a seven-second timeout reloads the scene and starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorV2 : MonoBehaviour
{

    /// <summary>
    /// Three biome tile sets; loadDataAndUpdateSettings copies one into tileSet by the saved biome
    /// index 0, 1 or 2.
    /// </summary>
    [SerializeField] private TileSet tileSet1;
    [SerializeField] private TileSet tileSet2;
    [SerializeField] private TileSet tileSet3;
    /// <summary>
    /// Active tile set for this level; stays unassigned when no SaveData component is present or
    /// the biome index is out of range.
    /// </summary>
    private TileSet tileSet;


    /// <summary>
    /// Prefab instantiated by GenerateDoors for every door marker of a procedural room.
    /// </summary>
    [SerializeField]  private GameObject DoorMarker;

    /// <summary>
    /// Starts as the scene object set here and is later pointed at each room being built;
    /// StartGenerationPoint keeps the original so ClearRooms can return to it.
    /// </summary>
    [SerializeField] private GameObject GenerationPoint;
    private GameObject StartGenerationPoint;

    /// <summary>
    /// Free door markers a new room may attach to; entrance doors are never added, and a door
    /// leaves the list once a room has been placed on it.
    /// </summary>
    public List<Transform> allDoors = new List<Transform>();
    /// <summary>
    /// Scratch list for cleanUpAllDoorsList, replaced with an empty list after each use.
    /// </summary>
    private List<Transform> markedForRemoval = new List<Transform>();
    private List<GameObject> allWalls = new List<GameObject>();
    /// <summary>
    /// Every placed room; the wall, prop, decal, enemy and verification passes all iterate this
    /// list.
    /// </summary>
    private List<RoomV2> allRooms = new List<RoomV2>();

    /// <summary>
    /// Floor size in tiles for procedural rooms; overwritten per room when randomSize is on.
    /// </summary>
    [SerializeField][Range(1,7)] private int SizeX;

    [SerializeField][Range(1,7)] private int SizeY;
    [SerializeField]private bool randomSize;

    /// <summary>
    /// Inclusive bounds for random sizes; GenerateRoom adds 1 to the max because Random.Range with
    /// ints excludes its upper bound.
    /// </summary>
    [SerializeField][Range(1,7)] private int RandomMinSize;
    [SerializeField][Range(1,7)] private int RandomMaxSize;


    /// <summary>
    /// Objects hidden in Start and shown by SpawnPlayer once the level is built.
    /// </summary>
    [SerializeField] private GameObject[] enableAfterGeneration;


    /// <summary>
    /// Room counts for the stages of RoomChainPrototype1, set from the saved map size; they stay 0
    /// if no size is loaded.
    /// </summary>
    private int InitialRoomCount;
    private int TunnelRoomCount;
    private int ExtraRoomCount;
    private int SideRoomCount;
    private int ExtraSideRoomCount;

    /// <summary>
    /// Room being built or retried; once placement ends it is the last room placed, which is where
    /// verification starts.
    /// </summary>
    private RoomV2 CurrentRoom;

    /// <summary>
    /// Set by verifyAllRooms; Update reloads the scene while it is still false after seven seconds.
    /// </summary>
    private bool roomsVerified = false;

    /// <summary>
    /// Entrance marker made by the latest GenerateDoors call, read by RecenterToEntranceDoor.
    /// </summary>
    private Transform EntranceDoor;

    /// <summary>
    /// Seconds this component has been updating, for the restart timeout.
    /// </summary>
    private float lifeTime;

    [SerializeField] private GameObject StartState;

    /// <summary>
    /// Raised only at the very end of RoomChainPrototype1; loadingScreenDisable hides itself when
    /// it sees it.
    /// </summary>
    public bool GenerationDone = false;

    // Start is called before the first frame update
    void Start()
    {
        // Hide the player-side objects until generation finishes.
        foreach(GameObject g in enableAfterGeneration)
        {
            g.SetActive(false);
        }
        // Remember the original anchor before GenerationPoint is reassigned to rooms.
        StartGenerationPoint = GenerationPoint;
        // VerifiedRooms is static and still holds the previous level's rooms, so each level starts
        // it empty.
        RoomV2.VerifiedRooms = new List<RoomV2>();

        StartCoroutine(RoomChainPrototype1());
    }

    // Update is called once per frame
    void Update()
    {
        // Ctrl+Alt+Space forces a fresh level by reloading the scene.
        if(Input.GetKeyDown(KeyCode.Space) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl))
        {
            RestartGeneration();
        }

        // H reruns the connectivity check on demand.
        if(Input.GetKeyDown(KeyCode.H))
        {
            StartCoroutine(verifyAllRooms());
        }

        lifeTime += Time.deltaTime;
        // Watchdog: a level not verified within seven seconds is discarded and regenerated.
        if(lifeTime > 7.0f && roomsVerified == false)
        {
            RestartGeneration();
        }

    }

    

    /// <summary>
    /// Drives the whole level build in a fixed order; each stage waits for the previous one because
    /// generateXRooms yields until every room of the stage has been placed without overlap.
    /// </summary>
    IEnumerator RoomChainPrototype1()
    {



        yield return new WaitForSeconds(0.02f);

        loadDataAndUpdateSettings();

        PropUtilityPreGeneration();
        


        // Mode 4 places the tile set's starting room as the first room.
        yield return StartCoroutine(generateXRooms(1,4));

        yield return new WaitForSeconds(0.02f);

        yield return StartCoroutine(generateXRooms(1));

        yield return new WaitForSeconds(0.02f);

        // Each room here is a coin flip between mode 0 and mode 6; together with the room before,
        // this stage gives InitialRoomCount rooms.
        yield return StartCoroutine(generateXRandomRooms(InitialRoomCount -1));

        yield return new WaitForSeconds(0.02f);

        // Mode 1 rooms always attach to the door with the highest world Z, so this stage stretches
        // the layout along Z.
        yield return StartCoroutine(generateXRooms(TunnelRoomCount,1));

        yield return new WaitForSeconds(0.02f);

        yield return StartCoroutine(generateXRandomRooms(ExtraRoomCount));

        yield return new WaitForSeconds(0.02f);

        // The end room (mode 2) also takes the highest-Z door, putting it beyond the tunnel rooms.
        yield return StartCoroutine(generateXRooms(1,2));

        yield return new WaitForSeconds(0.02f);

        // Side rooms attach to random free doors; their count may be zero.
        yield return StartCoroutine(generateXRooms(SideRoomCount,3));
        yield return new WaitForSeconds(0.02f);

        yield return StartCoroutine(generateXRooms(ExtraSideRoomCount,5));
        yield return new WaitForSeconds(0.02f);


        // Verification runs before any decoration; a failed run reloads the scene.
        yield return StartCoroutine(verifyAllRooms());

        if(roomsVerified == false)
        {
            RestartGeneration();
        }






        // Navigation is baked only if a NavigationBaker sits on this object.
        if(GetComponent<NavigationBaker>()) GetComponent<NavigationBaker>().Bake();


        yield return new WaitForSeconds(0.1f);

        GenerateWalls();

        yield return new WaitForSeconds(0.1f);

        GenerateProps();
        GenerateDecals();

         yield return new WaitForSeconds(0.1f);

        // Props are spawned by each room's own coroutine, so this polls every 0.2 s until every
        // room reports propsGenerated.
        bool AllPropsSpawned = false;

        while(AllPropsSpawned == false)
        {

            AllPropsSpawned = true;
            yield return new WaitForSeconds(0.2f);
            foreach(RoomV2 r in allRooms)
            {
                if(r.propsGenerated == false)
                {
                    AllPropsSpawned = false;
                }
            }
            
        }



        yield return new WaitForSeconds(0.02f);

        SpawnPlayer();
        SpawnEnemies();
        // Clears the static registries of the helper types once spawning is done.
        FinishGeneration();
        // SpawnLoot finds the LootSpawn components present at this moment, so it runs after rooms
        // and props are in place.
        SpawnLoot();


        PropUtilityPostGeneration();

        FindObjectOfType<InvSaveManager>().Load();



        GenerationDone = true;
    }

    private void FinishGeneration()
    {
        CollisionList.DestroyAll();
        Wall.DestroyAll();
        RoomV2.DestroyAll();
    }

    /// <summary>
    /// Enables every object in enableAfterGeneration, undoing the hiding done in Start.
    /// </summary>
    private void SpawnPlayer()
    {
        foreach(GameObject g in enableAfterGeneration)
        {
            g.SetActive(true);
        }
    }

    /// <summary>
    /// Mode 0 by default: procedural rooms at random doors.
    /// </summary>
    IEnumerator generateXRooms(int X)
    {
        yield return StartCoroutine(generateXRooms(X,0));
    }

    /// <summary>
    /// Builds X rooms one after another; each GenerateRoom finishes, overlap retries included,
    /// before the next starts, so allDoors is current for every pick.
    /// </summary>
    IEnumerator generateXRooms(int X, int generationMode)
    {

        for(int i = 0; i < X;i++)
        {
            yield return StartCoroutine(GenerateRoom(generationMode));
        }

    }
    /// <summary>
    /// Example: X = 3 might give modes 0, 6, 6, since each room is an even chance between the two.
    /// </summary>
    IEnumerator generateXRandomRooms(int X)
    {

        for(int i = 0; i < X; i++)
        {
            if(Random.Range(0f,1f) < 0.5f)
            {
                yield return StartCoroutine(GenerateRoom(0));
            }
            else
            {
                yield return StartCoroutine(GenerateRoom(6));
            }

        }

    }

    /// <summary>
    /// Reads the saved map size and biome and sets the room counts and tileSet; with no SaveData on
    /// this object nothing changes.
    /// </summary>
    private void loadDataAndUpdateSettings()
    {
        if(GetComponent<SaveData>())
        {
           SaveData data = GetComponent<SaveData>();

           data.LoadMapData();


           
            // Random.Range with ints excludes the max: size 0 gets 0 or 1 side rooms and always 0
            // extra side rooms; size 2 gets 0 to 3 side rooms and 0 to 2 extras.
            switch(data.mapData.GetMapSize())
            {
                case 0:
                    InitialRoomCount = 3;
                    TunnelRoomCount = 2;
                    ExtraRoomCount = 2;
                    SideRoomCount = Random.Range(0,2);
                    ExtraSideRoomCount = Random.Range(0,1);
                    break;
                case 1:
                    InitialRoomCount = 4;
                    TunnelRoomCount = 4;
                    ExtraRoomCount = 4;
                    SideRoomCount = Random.Range(0,3);
                    ExtraSideRoomCount = Random.Range(0,2);
                    break;
                case 2:
                    InitialRoomCount = 7;
                    TunnelRoomCount = 5;
                    ExtraRoomCount = 7;
                    SideRoomCount = Random.Range(0,4);
                    ExtraSideRoomCount = Random.Range(0,3);
                    break;
                // An unknown size leaves the counts at 0, so only the single-room stages (start,
                // one procedural, end) run.
                default:
                    Debug.LogWarning("invalid map size: " + data.mapData.GetMapSize());
                    break;
            }


            // A missing tile set is only logged, and tileSet keeps its previous value.
            switch(data.mapData.GetMapBiome())
            {
                case 0:
                    if(tileSet1 != null) 
                    {
                        tileSet = tileSet1;
                    }
                    else
                    {
                        Debug.LogError("tileset not set");
                    }
                    break;
                case 1:
                    if(tileSet2 != null) 
                    {
                        tileSet = tileSet2;
                    }
                    else
                    {
                        Debug.LogError("tileset not set");
                    }
                    break;
                case 2:
                    if(tileSet3 != null) 
                    {
                        tileSet = tileSet3;
                    }
                    else
                    {
                        Debug.LogError("tileset not set");
                    }
                    break;
                default:
                    Debug.LogWarning("invalid map biome: " + data.mapData.GetMapBiome());
                    break;
            }
        }

    }


    IEnumerator GenerateRoom()
    {
        yield return StartCoroutine(GenerateRoom(0));
    }

    /// <summary>
    /// Builds one room for the given mode: 0 procedural at a random door, 1 procedural at the
    /// highest-Z door, 2 end room at the highest-Z door, 3 side room, 4 starting room, 5 random
    /// extra room, 6 random custom middle room.
    /// </summary>
    IEnumerator GenerateRoom(int generationMode)
    {
        // When randomSize is off, modes 0 and 1 build their room at the set SizeX and SizeY.
        if(generationMode == 0 || generationMode == 1)
        {
            // SizeX and SizeY are overwritten here so GenerateFloors and GenerateDoors read the
            // same size. Example: min 2, max 4 gives each side 2, 3 or 4.
            if(randomSize)
            {
                SizeX = Random.Range(RandomMinSize, RandomMaxSize+1);
                SizeY = Random.Range(RandomMinSize, RandomMaxSize+1);
            }
            CurrentRoom = NewRoom();
            // Procedural rooms are registered here; custom rooms are registered inside
            // CreateCustomRoom.
            allRooms.Add(CurrentRoom);
        }
        else
        {
            if(generationMode == 2)
            {
                CurrentRoom = CreateCustomRoom(tileSet.EndRoom);
            }
            else if(generationMode == 3)
            {
                CurrentRoom = CreateCustomRoom(tileSet.SideRoom);
            }
            else if(generationMode == 4)
            {
                CurrentRoom = CreateCustomRoom(tileSet.StartingRoom);
            }
            else if(generationMode == 5)
            {
                CurrentRoom = CreateCustomRoom(tileSet.getRandomIndex(tileSet.ExtraRooms));
            }
            else if(generationMode == 6)
            {
                CurrentRoom = CreateCustomRoom(tileSet.getRandomIndex(tileSet.CustomMiddleRooms));
            }
        }

        // if first room
        if (allDoors.Count <= 0)
        {
            // With no free doors the room becomes the layout root: leftovers under the original
            // anchor are destroyed and the room is parented to the generator.
            ClearRooms();

            GameObject g = CurrentRoom.gameObject;

            GenerationPoint = g;

            GenerationPoint.transform.parent = this.transform;
            

            // A starting room comes from a prefab, so it gets no procedural doors, floor or
            // recentring.
            if(generationMode != 4)   // not starting room
            {
            GenerateDoors();
            GenerateFloors();
            
            RecenterToEntranceDoor();
            }

        }
        else
        {

            Transform ChosenDoor;


            // Place-and-test loop: attach the room to a door, wait for physics, and repeat while
            // it overlaps another room.
            do
            {
                // Any recorded contact, on any layer, from the previous attempt discards that
                // room: its doors are unregistered, it is destroyed and a fresh room of the same
                // mode is built.
                if(CurrentRoom.roomCollider && CurrentRoom.roomCollider.GetComponent<CollisionList>().colliders.Count != 0)
                {
                    allDoors.Remove(CurrentRoom.entranceDoor);

                    foreach(Transform t in CurrentRoom.outGoingDoors)
                    {
                        allDoors.Remove(t);
                    }
                    CurrentRoom.outGoingDoors = new List<Transform>();

                    DeleteRoom(CurrentRoom);

                    if(generationMode == 0 || generationMode == 1)
                    {
                        CurrentRoom = NewRoom();
                    }
                    else if(generationMode == 2)
                    {
                        CurrentRoom = CreateCustomRoom(tileSet.EndRoom);
                    }
                    else if(generationMode == 3)
                    {
                        CurrentRoom = CreateCustomRoom(tileSet.SideRoom);
                    }
                    else if(generationMode == 5)
                    {
                        CurrentRoom = CreateCustomRoom(tileSet.getRandomIndex(tileSet.ExtraRooms));
                    }
                    else if(generationMode == 6)
                    {
                        CurrentRoom = CreateCustomRoom(tileSet.getRandomIndex(tileSet.CustomMiddleRooms));
                    }
                    
                }


                // Modes 1 and 2 grow toward +Z; other modes pick any free door, possibly the same
                // one a failed attempt used.
                if(generationMode == 1 || generationMode == 2)
                {
                    ChosenDoor = GetHighestZDoor();
                }
                else
                {
                    ChosenDoor = allDoors[Random.Range(0, allDoors.Count)];
                }
                

                GameObject g = CurrentRoom.gameObject;

                GenerationPoint = g;

                // Parenting to the door first lets the zero local position and 180° yaw below put
                // the room's origin on the door, turned relative to it, before it returns under
                // the generator with its world pose kept.
                g.transform.parent = ChosenDoor;
                CurrentRoom.gameObject.transform.parent = g.transform;

                // Procedural rooms get doors, floor and recentring on their entrance; custom rooms
                // only register the doors their prefab already lists.
                if(generationMode == 0 || generationMode == 1)
                {
                    GenerateDoors();
                    GenerateFloors();
                    
                    RecenterToEntranceDoor();
                }
                else
                {
                    CustomRoomDoors();
                }

                g.transform.localPosition = Vector3.zero;
                g.transform.localRotation = Quaternion.Euler(0,180,0);
                g.transform.parent = this.transform;

                // The wait lets physics fill the room's CollisionList before the overlap test in
                // the while condition.
                yield return new WaitForSeconds(0.02f);

                // Guards against double entries: custom rooms and first-attempt procedural rooms
                // are already listed, rebuilt procedural rooms are not.
                if(!allRooms.Contains(CurrentRoom))
                {
                    allRooms.Add(CurrentRoom);
                }
                

                
            } while (RoomCollidingWithOtherRoom(CurrentRoom));


            // Only after a placement without overlap is the used door taken out of the pool.
            allDoors.Remove(ChosenDoor);

        }

    }

    /// <summary>
    /// Creates an empty object with a RoomV2 sized by the current SizeX and SizeY; Time.time in the
    /// name tells rooms apart in the hierarchy.
    /// </summary>
    private RoomV2 NewRoom()
    {
        GameObject g = new GameObject();
        CurrentRoom = g.AddComponent<RoomV2>();
        CurrentRoom.initializeRoom(SizeX, SizeY, tileSet);
        CurrentRoom.gameObject.name = "RoomGameObject " + Time.time;


        return CurrentRoom;
    }

    /// <summary>
    /// The prefab's own transform serves as its entrance, so its pivot is the point that meets the
    /// chosen door.
    /// </summary>
    private RoomV2 CreateCustomRoom(GameObject roomPrefab)
    {

        CurrentRoom =  Instantiate(roomPrefab).GetComponent<RoomV2>();

        CurrentRoom.entranceDoor = CurrentRoom.transform;

        allRooms.Add(CurrentRoom);

        return CurrentRoom;

    }

    /// <summary>
    /// True as soon as one recorded collider is on layer 7; other layers are ignored here.
    /// </summary>
    private bool RoomCollidingWithOtherRoom(RoomV2 room)
    {
        List<Collider> colliders = room.roomCollider.GetComponent<CollisionList>().colliders;
        foreach(Collider collider in colliders)
        {
            if(collider.gameObject.layer == 7) //roomObject
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unregisters the room and its doors from the working lists, then destroys it at the end of
    /// the frame.
    /// </summary>
    private void DeleteRoom(RoomV2 room)
    {
        allRooms.Remove(room);
        
        allDoors.Remove(room.entranceDoor);

        foreach(Transform t in room.outGoingDoors)
        {
            allDoors.Remove(t);
        }

        Destroy(room.gameObject);

    }


    /// <summary>
    /// Lays out a SizeX by SizeY grid of random floor tiles, column i at x = (i+1) * TileSize.x,
    /// row j at z = j * TileSize.y. Example: SizeX 3 and TileSize.x 2 give columns at x 2, 4, 6.
    /// </summary>
    private void GenerateFloors()
    {
        CurrentRoom.floorTiles = new List<GameObject>();
        for(int i = 0; i < SizeX; i++)
        {
            for(int j = 0; j < SizeY; j++)
            {
                GameObject g = Instantiate(tileSet.getRandomIndex(tileSet.floorTiles),GenerationPoint.transform);
                g.transform.localPosition = new Vector3((i+1) * tileSet.TileSize.x,0,j * tileSet.TileSize.y);
                CurrentRoom.floorTiles.Add(g);
            }
        }
        CurrentRoom.FindCenterPosition();
        CurrentRoom.RoomCollider();
    }


    /// <summary>
    /// Places the entrance on row 0 and outgoing doors on the last row, first column and last
    /// column. Random.Range(1, n-1) yields 1 to n-2, keeping doors off the end rows and columns;
    /// SizeX 5 gives Entrance 1, 2 or 3.
    /// </summary>
    private void GenerateDoors()
    {
        

        int Entrance = Random.Range(1, SizeX-1);

        GameObject g = Instantiate(DoorMarker,GenerationPoint.transform);

        g.transform.localPosition = new Vector3((Entrance+1) * tileSet.TileSize.x, 0, 0);
        g.transform.localRotation = Quaternion.Euler(0,0,0);


        EntranceDoor = g.transform;

        // Keeps the entrance column index on the room.
        CurrentRoom.entranceOffset = Entrance;
        CurrentRoom.entranceDoor = EntranceDoor;

        int Up = Random.Range(1, SizeX-1);
        g = Instantiate(DoorMarker, GenerationPoint.transform);
        g.transform.localPosition = new Vector3((Up+1) * tileSet.TileSize.x, 0,(SizeY-1)* tileSet.TileSize.y);
        g.transform.localRotation = Quaternion.Euler(0,180,0);
        

        Transform upDoor = g.transform;



        allDoors.Add(upDoor);
        CurrentRoom.outGoingDoors.Add(upDoor);

        
       
        int Right = Random.Range(1,SizeY-1);
        g = Instantiate(DoorMarker, GenerationPoint.transform);
        // x of one tile is the first column, since columns start at i+1.
        g.transform.localPosition = new Vector3(1*tileSet.TileSize.x, 0, Right* tileSet.TileSize.y);
        g.transform.localRotation = Quaternion.Euler(0,90,0);


        Transform rightDoor = g.transform;

        allDoors.Add(rightDoor);
        CurrentRoom.outGoingDoors.Add(rightDoor);

        int left = Random.Range(1,SizeY-1);
        g = Instantiate(DoorMarker, GenerationPoint.transform);
        // x of SizeX tiles is the last column.
        g.transform.localPosition = new Vector3(SizeX*tileSet.TileSize.x, 0, left* tileSet.TileSize.y);
        g.transform.localRotation = Quaternion.Euler(0,270,0);

        Transform leftDoor = g.transform;

        allDoors.Add(leftDoor);
        CurrentRoom.outGoingDoors.Add(leftDoor);

    }

    /// <summary>
    /// Registers a custom room's prefab-defined outgoing doors as free doors.
    /// </summary>
    private void CustomRoomDoors()
    {
        foreach(Transform t in CurrentRoom.outGoingDoors)
        {
            allDoors.Add(t);
        }
    }

    /// <summary>
    /// Reparents every other child under the entrance marker, then shifts that marker by the offset
    /// from the entrance to the room origin plus one tile along the room's forward axis, moving the
    /// whole room with it.
    /// </summary>
    private void RecenterToEntranceDoor()
    {
        Vector3 Offset = GenerationPoint.transform.position; 
        Offset -= EntranceDoor.transform.position;

        Offset += GenerationPoint.transform.forward * tileSet.TileSize.y;

        // Runs backwards because reparenting removes children from GenerationPoint and shifts the
        // indices.
        for(int i = GenerationPoint.transform.childCount - 1; i >= 0 ; i--)
        {
            Transform child = GenerationPoint.transform.GetChild(i);

            if(child != EntranceDoor.transform)
            {
                child.parent = EntranceDoor.transform;
            }
        }

        EntranceDoor.transform.localPosition += Offset; 

    }


    /// <summary>
    /// Returns the free door with the largest world Z; needs a non-empty allDoors since it seeds
    /// with the first entry, and destroyed entries are skipped.
    /// </summary>
    private Transform GetHighestZDoor()
    {
        List<Transform> doors = allDoors;

        Transform outdoor = allDoors[0];
        


        foreach(Transform t in doors)
        {
            if(t && t.transform.position.z > outdoor.transform.position.z)
            {
                outdoor = t;
            }
        }

        return outdoor;
    }



    /// <summary>
    /// Asks each room for its walls and collects them in allWalls.
    /// </summary>
    private void GenerateWalls()
    {
        foreach(RoomV2 r in allRooms)
        {
            List<GameObject> spawnedWalls = r.GenerateWalls();
            foreach(GameObject g in spawnedWalls)
            {
                allWalls.Add(g);
            }
        }
    }
    

    /// <summary>
    /// Starts each room's prop coroutine on that room, so they run side by side.
    /// </summary>
    private void GenerateProps()
    {
        foreach(RoomV2 r in allRooms)
        {
            r.StartCoroutine(r.generateProps());
        }
    }

    /// <summary>
    /// A tile gets a stain when Random.Range(0,100) exceeds 50, about half of them. The stain is a
    /// child of its tile, pitched 90° with random yaw and shifted up to one tile in X and Z.
    /// </summary>
    private void GenerateDecals()
    {
        foreach(RoomV2 r in allRooms)
        {
            foreach(GameObject g in r.floorTiles)
            {
                int GenerationChance = 50;
                if(Random.Range(0f,100f) > GenerationChance)
                {
                    GameObject stain = Instantiate(tileSet.floorDecals[0],g.transform);
                    stain.GetComponent<floorStainProjector>().run();

                    stain.transform.rotation = Quaternion.Euler(90+0,Random.Range(0f,360f),0);
                    stain.transform.position += new Vector3(Random.Range(0f,1f)*tileSet.TileSize.x,0,Random.Range(0f,1f)*tileSet.TileSize.y);
                }
            }

        }
    }


    private void SpawnEnemies()
    {
        
        foreach(RoomV2 r in allRooms)
        {
            r.SpawnEnemies(0, 3);
        }

    }


    /// <summary>
    /// Calls SpawnLoot on every LootSpawn found in the scene.
    /// </summary>
    private void SpawnLoot()
    {
        LootSpawn[] lootSpawns = FindObjectsOfType<LootSpawn>();

        foreach(LootSpawn l in lootSpawns)
        {
            l.SpawnLoot();
        }
    }

    /// <summary>
    /// Destroys everything under the original anchor and replaces allDoors with a new empty list.
    /// </summary>
    private void ClearRooms()
    {

        GenerationPoint = StartGenerationPoint;

        for (var i = GenerationPoint.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(GenerationPoint.transform.GetChild(i).gameObject);
        }

        allDoors = new List<Transform>();
        
    }

    /// <summary>
    /// Sets each room's box collider to 1.01 on every axis, waits two frames, then flood fills from
    /// CurrentRoom into RoomV2.VerifiedRooms; the level passes when that list has at least as many
    /// entries as allRooms.
    /// </summary>
    IEnumerator verifyAllRooms()
    {

        foreach(RoomV2 r in allRooms)
        {
            r.roomCollider.GetComponent<BoxCollider>().size = Vector3.one * 1.01f;
        }

        yield return null;
        yield return null;

        RoomV2.VerifiedRooms.Add(CurrentRoom);

        recursiveVerification(CurrentRoom);



        if(allRooms.Count <= RoomV2.VerifiedRooms.Count)
        {
            print("all rooms verified");
            roomsVerified = true;
        }
        else
        {


            if(FindObjectOfType<verificationDebug>())
            {
                FindObjectOfType<verificationDebug>().SetDebug(RoomV2.VerifiedRooms);
            }
            
            print("failed to verify");
            roomsVerified = false;
        }



        // The debug view is refreshed on success as well.
        if(FindObjectOfType<verificationDebug>())
        {
            FindObjectOfType<verificationDebug>().SetDebug(RoomV2.VerifiedRooms);
        }
        print("amount of verified roomms: " + RoomV2.VerifiedRooms.Count);
        print("amount of total roomms: " + allRooms.Count);
    }

    /// <summary>
    /// Depth-first walk over connectedRooms; neighbours already verified are removed through a
    /// separate list because a List cannot change while foreach enumerates it, and a null or
    /// destroyed room ends the branch.
    /// </summary>
    private void recursiveVerification(RoomV2 room)
    {
        if(room)
        {

            List<RoomV2> connectedRooms = room.connectedRooms();
            List<RoomV2> roomsToRemove = new List<RoomV2>();
            room.verifyRoom();


            foreach(RoomV2 other in connectedRooms)
            {
                if(RoomV2.VerifiedRooms.Contains(other))
                {
                    roomsToRemove.Add(other);
                }
            }

            foreach(RoomV2 other in roomsToRemove)
            {
                connectedRooms.Remove(other);
            }

            foreach(RoomV2 other in connectedRooms)
            {
                recursiveVerification(other);
            }
        }
    }
    

    /// <summary>
    /// Clears the static verified list and reloads the active scene, which rebuilds this generator
    /// from Start.
    /// </summary>
    private void RestartGeneration()
    {

        RoomV2.VerifiedRooms = new List<RoomV2>();

        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }


    /// <summary>
    /// Unassigned until loadDataAndUpdateSettings has run.
    /// </summary>
    public TileSet GetTileSet()
    {
        return tileSet;
    }

    /// <summary>
    /// Drops entries whose objects were destroyed, since Unity's check on a destroyed Transform is
    /// false; entries are collected first because the list can't change during foreach.
    /// </summary>
    void cleanUpAllDoorsList()
    {

        foreach(Transform t in allDoors)
        {
            if(!t.transform)
            {
                markedForRemoval.Add(t);
            }
        }

        foreach(Transform t in markedForRemoval)
        {
            allDoors.Remove(t);
        }

        markedForRemoval = new List<Transform>();
    }

    /// <summary>
    /// Calls PreGeneration on every registered PropUtility before any room is built.
    /// </summary>
    private void PropUtilityPreGeneration()
    {
        foreach(PropUtility p in PropUtility.props)
        {
            p.PreGeneration();
        }
    }

    /// <summary>
    /// Calls PostGeneration on every registered PropUtility after enemies and loot exist.
    /// </summary>
    private void PropUtilityPostGeneration()
    {
        foreach(PropUtility p in PropUtility.props)
        {
            p.PostGeneration();
        }
    }

}
