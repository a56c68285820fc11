/*
 * Moves an info panel to a given point plus an offset and shows text on it. With funnyButton on, a
 * coroutine keeps recolouring the panel image. Start hides the panel, so callers must activate it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SetInfoText : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI objectText;

    [SerializeField] Image image;
    [SerializeField] Vector3 positionOffSet;

    [SerializeField] bool funnyButton;

    Color32 color;

    bool inUse;

    void Start()
    {
        gameObject.SetActive(false);

        // The colour starts fully transparent, so alpha is made opaque once.
        color.a = 255;
    }

    void Update()
    {
        if(!inUse && funnyButton)
        {
            inUse = true;
            StartCoroutine(RGB(.1f));
        }
    }

    private void OnEnable()
    {
        // Deactivation stops coroutines, so an RGB run cut short would leave inUse true forever
        // without this reset.
        if(inUse)
        {
            inUse = false;
        }
    }

    public void SetText(string text, Vector3 pos)
    {
        transform.position = pos + positionOffSet;

        objectText.text = text;
    }

    IEnumerator RGB(float time)
    {
        color.r = (byte)Random.Range(0, 255);
        image.color = color;
        yield return new WaitForSeconds(time);
        
        color.b = (byte)Random.Range(0, 255);
        image.color = color;
        yield return new WaitForSeconds(time);

        color.g = (byte)Random.Range(0, 255);
        image.color = color;
        yield return new WaitForSeconds(time);
        inUse = false;
    }
}
