/*
 * Button that adds a hover effect to normal Button behavior: a child named "hover" is shown on
 * pointer enter and on click and hidden on pointer exit. Without such a child, only the Button
 * behavior remains.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonHover : Button
{
    private Transform hover;

    protected override void Awake()
    {
        base.Awake();
        hover = transform.Find("hover");
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        if (hover)
        {
            hover.gameObject.SetActive(false);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (hover)
        {
            hover.gameObject.SetActive(true);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (hover)
        {
            hover.gameObject.SetActive(true);
        }
    }
}
