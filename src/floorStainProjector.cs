using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Places a random weighted stain decal with a uniform random size.
/// </summary>
public class floorStainProjector : MonoBehaviour
{
    floorStain chosenStain;
    [SerializeField]
    floorStain[] allStains;

    /// <summary>
    /// allStains must not be empty.
    /// </summary>
    public void run()
    {
        chosenStain = allStains[choseStain()];

        DecalProjector decal = GetComponent<DecalProjector>();
        decal.material = chosenStain.stainMaterial;

        // One random value is used for both width and height so the stain stays square, for
        // example 1.5 gives 1.5 by 1.5.
        float s = Random.Range(chosenStain.MinSize, chosenStain.MaxSize);//this is here so the size only needs one value in the editor.
        decal.size = new Vector3(s, s, 1);

    }


    /// <summary>
    /// Weighted pick: with rarities 1, 3 and 1 the total is 5, and a roll of 2.5 passes the first
    /// entry, reaching 0.5 left, then falls inside the second, so index 1 comes back.
    /// </summary>
    int choseStain()
    {
        float maxRarity = 0;//resets the max rarity every time this function is called.

        foreach (floorStain stain in allStains)
        {
            maxRarity += stain.rarity;
        }

        int i = 0;

        float rand = Random.Range(0, maxRarity);

        // A roll of exactly zero skips the loop and returns the first entry.
        while (rand > 0)
        {
            rand -= allStains[i].rarity;

            if (rand > 0)
            {
                i++;
            }
        }
        return i;
    }
}

[System.Serializable]
public class floorStain
{
    public Material stainMaterial;
    /// <summary>
    /// A higher rarity makes the stain more likely to be chosen.
    /// </summary>
    public int rarity;
    public float MinSize, MaxSize;


}
