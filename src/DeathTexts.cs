/*
 * On start, one entry from text is picked at random and shown in this object's TextMeshProUGUI;
 * the upper bound is exclusive, so any index from 0 to Count-1 can come up.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DeathTexts : MonoBehaviour
{
    public List<string> text = new List<string>();
    void Start()
    {
        
        gameObject.GetComponent<TextMeshProUGUI>().text = text[Random.Range(0,text.Count)];
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
