/*
 * Lets a UI button be dragged around its parent area, then eases it back inside the parent's
 * bounds when it is dropped too near or past an edge. Pointer positions are divided by the canvas
 * scale factor to get canvas units. The offset between pointer and button, taken at drag start,
 * keeps the button from jumping under the finger. isDraged is reset on each press and set once the
 * button moves more than 10 units, so a click handler can tell a tap from a drag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonMiniGameDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    /// <summary>
    /// The gap, in canvas units, kept between the button and the parent's edge.
    /// </summary>
    private float margin = 20f;

    [SerializeField]
    private RectTransform rtSpaceParent;

    private Vector2 dragOffset;

    private Vector2 oldPosition;

    private RectTransform rt;

    private float scaleFactor;

    private Coroutine coroutine;

    public bool isDraged
    {
        get;
        set;
    }

    private void Start()
    {
        this.rt = base.GetComponent<RectTransform>();
        this.scaleFactor = base.GetComponentInParent<Canvas>().scaleFactor;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        this.oldPosition = this.rt.anchoredPosition;
        Vector2 anchoredPosition = this.rt.anchoredPosition;
        this.dragOffset = Vector2.zero;
        // Example: with scale factor 2, the pointer at (400, 300) and the button at (100, 50), the
        // offset is (100, 100).
        this.dragOffset.x = eventData.position.x / this.scaleFactor - anchoredPosition.x;
        this.dragOffset.y = eventData.position.y / this.scaleFactor - anchoredPosition.y;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 position = eventData.position / this.scaleFactor;
        position.x -= this.dragOffset.x;
        position.y -= this.dragOffset.y;
        this.rt.anchoredPosition = position;
        if (!this.isDraged && (Mathf.Abs(this.oldPosition.x - this.rt.anchoredPosition.x) > 10f || Mathf.Abs(this.oldPosition.y - this.rt.anchoredPosition.y) > 10f))
        {
            this.isDraged = true;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 anchoredPosition = this.rt.anchoredPosition;
        bool outOfBounds = false;
        // The bounds assume the anchor sits at the parent's centre. A parent 1000 wide, a button
        // 100 wide and a margin of 20 give x limits of -430 and 430.
        if (anchoredPosition.x < -this.rtSpaceParent.sizeDelta.x / 2f + this.rt.sizeDelta.x / 2f + this.margin)
        {
            anchoredPosition.x = -this.rtSpaceParent.sizeDelta.x / 2f + this.rt.sizeDelta.x / 2f + this.margin;
            outOfBounds = true;
        }
        else if (anchoredPosition.x > this.rtSpaceParent.sizeDelta.x / 2f - this.rt.sizeDelta.x / 2f - this.margin)
        {
            anchoredPosition.x = this.rtSpaceParent.sizeDelta.x / 2f - this.rt.sizeDelta.x / 2f - this.margin;
            outOfBounds = true;
        }
        if (anchoredPosition.y < -this.rtSpaceParent.sizeDelta.y / 2f + this.rt.sizeDelta.y / 2f + this.margin)
        {
            anchoredPosition.y = -this.rtSpaceParent.sizeDelta.y / 2f + this.rt.sizeDelta.y / 2f + this.margin;
            outOfBounds = true;
        }
        else if (anchoredPosition.y > this.rtSpaceParent.sizeDelta.y / 2f - this.rt.sizeDelta.y / 2f - this.margin)
        {
            anchoredPosition.y = this.rtSpaceParent.sizeDelta.y / 2f - this.rt.sizeDelta.y / 2f - this.margin;
            outOfBounds = true;
        }
        if (outOfBounds)
        {
            // Any running ease is stopped first, so two coroutines never drive the position at
            // once.
            if (this.coroutine != null)
            {
                base.StopCoroutine(this.coroutine);
            }
            this.coroutine = base.StartCoroutine(this.MoveTo(anchoredPosition, 0.2f));
        }
    }

    private IEnumerator MoveTo(Vector2 pos, float duration)
    {
        float currentTime = 0f;
        Vector2 startPos = this.rt.anchoredPosition;
        // currentTime can pass duration on the last frame; Lerp clamps t to 1, so the button ends
        // exactly at pos.
        while (currentTime <= duration)
        {
            currentTime += Time.deltaTime;
            this.rt.anchoredPosition = Vector2.Lerp(startPos, pos, currentTime / duration);
            yield return null;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.isDraged = false;
    }
}
