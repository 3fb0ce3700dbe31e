/*
 * A draggable cover that fires every registered open listener once it is dragged 140 or more
 * canvas units from its start on either axis, or when Open or ForceOpen is called. Start records
 * the starting local position and the parent Canvas scale factor. OnBeginDrag stores the pointer's
 * offset from the cover in unscaled units, and OnDrag keeps that offset so the cover follows the
 * pointer without jumping. The open flag blocks repeat firing until Hidden or Show resets it and
 * moves the cover back to its start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiBowl : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        bool isOpen = false;

        float scaleFactor = 1;

        Vector2 dragOffset;

        Vector2 startPos;

        /// <summary>
        /// Keyed by the owning component, so each owner holds at most one callback; registering
        /// again replaces it.
        /// </summary>
        Dictionary<MonoBehaviour, Action> openBowlListeners = new Dictionary<MonoBehaviour, Action>();

        public void AddOpenBowlListener(MonoBehaviour target, Action listener)
        {
            if (openBowlListeners.ContainsKey(target))
            {
                openBowlListeners[target] = listener;
            }
            else
            {
                openBowlListeners.Add(target, listener);
            }
        }

        public void RemoveOpenBowlListener(MonoBehaviour target)
        {
            if (openBowlListeners.ContainsKey(target))
            {
                openBowlListeners.Remove(target);
            }
        }

        void Start()
        {
            // Dividing screen-space pointer positions by this factor puts them in localPosition
            // units; a Canvas must be among the parents.
            scaleFactor = GetComponentInParent<Canvas>().scaleFactor;
            startPos = transform.localPosition;
        }

        public void Hidden()
        {
            isOpen = false;
            this.transform.localPosition = startPos;
            gameObject.SetActive(false);
        }

        public void Show()
        {
            isOpen = false;
            gameObject.SetActive(true);
            this.transform.localPosition = startPos;
        }

        public void Open()
        {
            if (isOpen)
            {
                return;
            }

            isOpen = true;
            foreach (var listener in openBowlListeners)
            {
                listener.Value();
            }
        }

        public void ForceOpen()
        {
            if (isOpen)
            {
                return;
            }

            isOpen = true;
            // Unlike Open, a forced open also moves the cover to the fixed local position (-150,
            // 150).
            transform.localPosition = new Vector2(-150, 150);
            foreach (var listener in openBowlListeners)
            {
                listener.Value();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            var origin = (Vector2)this.transform.localPosition;

            dragOffset = Vector2.zero;
            // Example: scaleFactor 2, pointer (600, 400), cover (100, 50) gives offset (200, 150);
            // a later pointer at (700, 400) places the cover at (150, 50), keeping the grab point
            // under the pointer.
            dragOffset.x = eventData.position.x / scaleFactor - origin.x;
            dragOffset.y = eventData.position.y / scaleFactor - origin.y;
        }

        public void OnDrag(PointerEventData eventData)
        {
            var resultPos = eventData.position / scaleFactor;
            resultPos.x -= dragOffset.x;
            resultPos.y -= dragOffset.y;
            this.transform.localPosition = resultPos;

            // Example: from start (0, 0), a drag to (100, -145) opens because 145 >= 140 on the y
            // axis.
            if (Mathf.Abs(transform.localPosition.x - startPos.x) >= 140 ||
                Mathf.Abs(transform.localPosition.y - startPos.y) >= 140)
            {
                if (!isOpen)
                {
                    Open();
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {

        }
    }
}
