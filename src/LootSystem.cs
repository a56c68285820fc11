/*
 * Picks and launches loot from a container once. Start attaches a LootTrigger and rolls the item
 * count. The first StartLootProcedure call marks the container used and runs GetLoot. GetLoot
 * fills a shared candidate pool via AddPossibleLoot and draws that many pool entries without
 * replacement. A coroutine then spawns them half a second apart and clears both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class LootCount
{
    public int min;
    public int max = 1;
}
[CreateAssetMenu(fileName = "LootTable", menuName = "ScriptableObjects/LootTable", order = 1)]
public class LootTable : ScriptableObject
{
    public LootItem[] loot;
}

[Serializable]
public class LootItem
{
    public GameObject pickupablePrefab;
    public float dropChance;
}

public class LootSystem : MonoBehaviour
{
    [SerializeField]
    private LootTable lootTable;
    [SerializeField]
    private LootCount lootAmount;
    private int lootCount;
    [SerializeField]
    private Transform spawner;
    [SerializeField]
    private float instantiateForce = 10f;
    private List<LootItem> possibleItem = new List<LootItem>();
    private List<GameObject> lootedItems = new List<GameObject>();

    [SerializeField]
    private GameObject objectWithTrigger;
    public bool alwaysLoot;

    public Transform promptPosition;
    public bool used = false;
    void Start()
    {
        objectWithTrigger.AddComponent<LootTrigger>();
        objectWithTrigger.GetComponent<LootTrigger>().Set(this);

        // The int overload of Random.Range excludes its upper bound, hence the +1: with min 0 and
        // max 1 the count is 0 or 1.
        lootCount = Random.Range(lootAmount.min, lootAmount.max + 1);
        if (alwaysLoot)
        {
            lootCount = 1;
        }
    }
    //Connect to trigger
    public void StartLootProcedure()
    {
        if (used)
        {
            return;
        }
        // Set before looting so later calls return early and LootTrigger stops showing the prompt.
        used = true;

        GetLoot();
    }

    void GetLoot()
    {
        AddPossibleLoot();
        // Each pass appends to the pool, so the roll repeats until the pool holds at least
        // lootCount entries.
        if(possibleItem.Count < lootCount)
        {
            GetLoot();
            return;
        }
        

        for (int i = 0; i < lootCount; i++)
        {
            int number = Random.Range(0, possibleItem.Count);
            lootedItems.Add(possibleItem[number].pickupablePrefab);
            possibleItem.RemoveAt(number);

        }
        StartCoroutine(InstantiateLoot());
    }


    void AddPossibleLoot()
    {
        float cumProb = 0;
        foreach (LootItem item in lootTable.loot)
        {
            cumProb += item.dropChance;
        }

        // An item joins the pool when its dropChance is at least the draw. With chances 0.2, 0.5
        // and 0.3 the sum is 1.0; a draw of 0.4 adds only the 0.5 item, while a draw of 0.1 adds
        // all three.
        float newRandom = Random.Range(0f, cumProb);

        foreach (LootItem item in lootTable.loot)
        {
            if (newRandom <= item.dropChance)
            {
                possibleItem.Add(item);
            }
        }
    }




    IEnumerator InstantiateLoot()
    {
        foreach (GameObject lootedItem in lootedItems)
        {
            GameObject loot = Instantiate(lootedItem);
            loot.transform.position = spawner.position;
            Vector3 rotation = spawner.rotation.eulerAngles;
            rotation.z += Random.Range(-65, 65);
            rotation.y += Random.Range(-55, 55);
            loot.transform.rotation = Quaternion.Euler(rotation);
            loot.GetComponentInChildren<Rigidbody>().AddForce(instantiateForce * loot.transform.forward, ForceMode.Impulse);
            loot.GetComponentInChildren<Rigidbody>().angularVelocity = new Vector3(2, 5, 2);

            yield return new WaitForSeconds(0.5f);
        }
        lootedItems.Clear();
        possibleItem.Clear();
    }
}
