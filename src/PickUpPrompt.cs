using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD prompt over the world item that can be picked up. It stays with one item until that item
/// hides it, so overlapping pickups don't take it from each other.
/// </summary>
public class PickUpPrompt : MonoBehaviour
{
    public Transform promptedItem;

    public AudioSource aud;

    private Image img;

    private RectTransform rect;

    private RectTransform canvasRectTransform;

    private TextMeshProUGUI text;

    private void Start()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        rect = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        aud = GetComponent<AudioSource>();
        HidePrompt();
    }

    public void ShowPrompt(Transform pos, ItemData itemData)
    {
        if (promptedItem != null && promptedItem != pos)
        {
            return;
        }
        promptedItem = pos;
        img.enabled = true;
        text.gameObject.SetActive(true);
        text.text = itemData.itemName;
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(pos.position);
        Vector2 canvasPosition = new Vector2(viewportPosition.x * canvasRectTransform.sizeDelta.x, viewportPosition.y * canvasRectTransform.sizeDelta.y);
        rect.anchoredPosition = canvasPosition - canvasRectTransform.sizeDelta / 2f;
    }

    public void HidePrompt()
    {
        promptedItem = null;
        img.enabled = false;
        text.gameObject.SetActive(false);
    }
}
