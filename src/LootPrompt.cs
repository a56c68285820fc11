/*
 * Drives a hold-E loot prompt. ShowPrompt records the item and places the prompt over a world
 * position. While E is held, Update fills the bar and plays the item's sound, then calls
 * StartLootProcedure when the bar is full. On release, it drains the bar instead. HidePrompt
 * resets the visuals at once but clears the prompt state after a delay.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootPrompt : MonoBehaviour
{
    [SerializeField]
    private Image fill;

    private Image img;

    public LootSystem promptedItem;

    public bool isPrompted;

    private RectTransform rect;

    private RectTransform canvasRectTransform;

    private TextMeshProUGUI text;

    public AudioSource aud;

    public Vector2 additionalOffset;

    private void Start()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        text.gameObject.SetActive(false);
        rect = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        aud = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Catches a prompt whose state was cleared while its image is still shown.
        if (!isPrompted && img.enabled)
        {
            HidePrompt();
        }
        if (isPrompted && Input.GetKey(KeyCode.E))
        {
            // Cancels any running drain tween so it doesn't fight the manual increase; at 1 per
            // second, a full bar takes about one second of holding.
            fill.DOKill();
            fill.fillAmount += Time.deltaTime * 1f;
            if (!promptedItem.GetComponent<AudioSource>().isPlaying && !promptedItem.used)
            {
                promptedItem.GetComponent<AudioSource>().Play();
            }
            if (fill.fillAmount >= 1f)
            {
                promptedItem.StartLootProcedure();
                promptedItem.GetComponent<AudioSource>().Stop();
                HidePrompt();
            }
        }
        else if (isPrompted)
        {
            // This restarts a half-second drain each frame E is released; the DOKill above stops
            // it once holding resumes.
            fill.DOFillAmount(0f, 0.5f);
            promptedItem.GetComponent<AudioSource>().Stop();
        }
    }

    public void ShowPrompt(Transform pos, LootSystem lootSys)
    {
        promptedItem = lootSys;
        isPrompted = true;
        fill.enabled = true;
        img.enabled = true;
        text.gameObject.SetActive(true);
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(pos.position);
        Vector2 canvasPosition = new Vector2(viewportPosition.x * canvasRectTransform.sizeDelta.x, viewportPosition.y * canvasRectTransform.sizeDelta.y);
        Vector2 canvasHalfSize = canvasRectTransform.sizeDelta / 2f;
        // Subtracting the canvas half-size measures from its centre anchor, e.g. viewport (0.5,
        // 0.5) lands at (0, 0) before additionalOffset.
        rect.anchoredPosition = canvasPosition - canvasHalfSize - additionalOffset;
    }

    public void HidePrompt()
    {
        fill.fillAmount = 0f;
        img.enabled = false;
        fill.enabled = false;
        text.gameObject.SetActive(false);
        if (promptedItem && promptedItem.GetComponent<AudioSource>())
        {
            promptedItem.GetComponent<AudioSource>().Stop();
        }
        // isPrompted and promptedItem are cleared only after 0.1 seconds, so Update's prompted
        // branches keep acting on the same item during that delay.
        StartCoroutine(waitFrame());
    }

    private IEnumerator waitFrame()
    {
        yield return new WaitForSeconds(0.1f);
        isPrompted = false;
        promptedItem = null;
    }
}
