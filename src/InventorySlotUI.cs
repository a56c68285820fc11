/*
 * A UI slot that sizes itself on Start and then, if its parent is also a slot, keeps itself placed
 * just below that parent each frame. When selected, it tweens to a larger size and an offset
 * position. When deselected, it tweens back to its base size and the position captured on Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventorySlotUI : MonoBehaviour
{
    [SerializeField]
    Vector2 Size;
    [SerializeField]
    Vector2 RelativeOffset;
    [SerializeField]
    Vector2 selectOffset;
    [SerializeField]
    Vector2 selectSizeOffset;

    Vector2 startingPosition;
    Vector2 startingSize;
    RectTransform rt;


    void Start()
    {
        rt = GetComponent<RectTransform>();
        rt.sizeDelta = Size;
        startingPosition = transform.position;
        // Start captures the position after sizing, and deselection always returns to that point.
        startingSize = rt.sizeDelta = Size;

    }


    void Update()
    {
        if (transform.parent && transform.parent.GetComponent<InventorySlotUI>() ) {
            // The slot's x is the parent's x plus RelativeOffset.x, and its y is the parent's y
            // minus the parent's height plus RelativeOffset.y. A parent at y=100 with height 50
            // and RelativeOffset.y=5 puts this slot at y=55.
            transform.position = transform.parent.position + Vector3.right * RelativeOffset.x + Vector3.up * (-transform.parent.GetComponent<RectTransform>().sizeDelta.y + RelativeOffset.y);
        }
    }

    public void SetImage(Sprite image) {
        GetComponent<UnityEngine.UI.Image>().sprite = image;
    }

    public void SetSelected(bool set) {
        // Any running tween is stopped first so two tweens never fight. Each tween starts from the
        // current size and position, so an interrupted one continues smoothly.
        StopAllCoroutines();
        if (set) {
            StartCoroutine(TweenSizeAndPosition(Size + selectSizeOffset, startingPosition + selectOffset, 0.03f));
    

        }
        else {
            StartCoroutine(TweenSizeAndPosition(Size, startingPosition , 0.05f));
        }
    }


    IEnumerator TweenSizeAndPosition(Vector2 TargetSize, Vector3 TargetPosition, float TweenTime) {
        Vector2 TweenStartSize = rt.sizeDelta;
        Vector3 TweenStartPosition = transform.position;

        float t = 0;
        while (t < 1) {
            yield return null; //continues the coroutine in the next frame.
            // t advances by a fraction of TweenTime each frame. With TweenTime 0.03 at about 60
            // fps (deltaTime about 0.0167), t goes to 0.56 and then 1.11, so selection finishes in
            // two frames.
            t += Time.deltaTime / TweenTime;
            rt.sizeDelta = Vector2.Lerp(TweenStartSize, TargetSize, t);
            transform.position = Vector3.Lerp(TweenStartPosition, TargetPosition, t);
        }

        // t usually overshoots 1, so the size and position are set exactly to the target at the
        // end.
        rt.sizeDelta = TargetSize;
        transform.position = TargetPosition;


    }
}
