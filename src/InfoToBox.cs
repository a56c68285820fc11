/*
 * Returns random picks for an info box: a name from mapNames, a difficulty label, or an index.
 */
using UnityEngine;

public class InfoToBox : MonoBehaviour
{
    string[] mapNames = { "TA11L141", "TA11L151", "TA11L161", "TA11L155", "TA11L155" };
    string[] mapDifficulty = { "Easy", "Normal", "Hard", "Hell" };
    public string GetName()
    {
        return mapNames[Random.Range(0, mapNames.Length)];
    }
    public string GetDifficulty()
    {
        return mapDifficulty[Random.Range(0, mapDifficulty.Length)];
    }
    public int GetIndex(int minIndex, int maxIndex)
    {
        // The int Random.Range excludes its upper bound, so the +1 makes maxIndex reachable, e.g.
        // GetIndex(1, 3) returns 1, 2 or 3.
        return Random.Range(minIndex, maxIndex+1);
    }
}
