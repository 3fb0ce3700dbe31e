/*
 * An InputField that calls optional select, deselect and submit callbacks after the base handling
 * has run. UtilMoveUpInputDialog assigns these callbacks in its Start. isFocus becomes true on
 * select and false on deselect or submit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BrareVo.Home.Util
{
    public class UtilMovableInput : InputField
    {
        public UtilMoveUpInputDialog.UtilInputDelegate OnSubmitHandler;
        public UtilMoveUpInputDialog.UtilInputDelegate OnSelectHandler;
        public UtilMoveUpInputDialog.UtilInputDelegate OnDeselectHandler;

        bool isFocus = false;

        public override void OnSelect(BaseEventData eventData)
        {
            // The base call runs first, so the field's own focus handling finishes before the
            // callback moves the layout.
            base.OnSelect(eventData);
            isFocus = true;

            if (OnSelectHandler != null)
            {
                OnSelectHandler(this);
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            isFocus = false;

            if (OnDeselectHandler != null)
            {
                OnDeselectHandler(this);
            }
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            // Submitting clears isFocus the same way deselecting does, but it calls
            // OnSubmitHandler instead of OnDeselectHandler.
            isFocus = false;

            if (OnSubmitHandler != null)
            {
                OnSubmitHandler(this);
            }
        }
    }
}
