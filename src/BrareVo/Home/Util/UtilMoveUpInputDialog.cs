/*
 * Slides a container of inputs up while one of them has focus, so the focused field lands at a
 * fixed height, and slides it back when focus leaves. Start hooks every UtilMovableInput in
 * listInput to the three handlers, so the inputs must be listed before Start runs. Each move is a
 * 0.3 s DOTween on the container's y position.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.Util
{
    public class UtilMoveUpInputDialog : MonoBehaviour
    {
        public RectTransform rectDetectScreen;
        public Transform container;
        public GridLayoutGroup grid;

        public List<UtilMovableInput> listInput;

        private float moveDelta;

        public delegate void UtilInputDelegate(UtilMovableInput input);

        private void Start()
        {
            moveDelta = grid.spacing.y / 2;

            for (int i = 0; i < listInput.Count; i++)
            {
                listInput[i].OnSelectHandler = OnInputSelected;
                listInput[i].OnDeselectHandler = OnInputDeselected;
                listInput[i].OnSubmitHandler = OnInputSubmitted;
            }
        }

        private void OnInputSelected(UtilMovableInput input)
        {
            // For a rect height h, upperBound is 0.9h and target is -0.5h, so delta is 0.4h. For h
            // = 1000 the field is aimed at 400 units above the origin of container.parent.
            float upperBound = rectDetectScreen.rect.height * 4.5f / 5.0f;
            float ratio = 1.0f;
            float target = rectDetectScreen.rect.height / 2 * -1;
            float delta = upperBound + target;
            delta *= ratio;

            // With ratio 1 the delta is positive for any rect of nonzero height.
            if (delta > 0)
            {
                for (int i = 0; i < listInput.Count; i++)
                {
                    if (input.Equals(listInput[i]))
                    {
                        // The temporary marker turns the local offset inside container.parent into
                        // a world y value. It is destroyed once that value has been read.
                        GameObject marker = new GameObject("DEBUG" + i);
                        marker.transform.parent = container.parent;
                        marker.transform.localScale = Vector3.zero;
                        marker.transform.localPosition = new Vector3(0, delta, 0);

                        float targetPos = marker.transform.position.y;

                        // The container moves by the gap between targetPos and the input, so the
                        // input's world y ends at targetPos.
                        container.transform.DOMoveY(targetPos - (input.transform.position.y - container.transform.position.y),  0.3f);

                        Destroy(marker);
                        break;
                    }
                }
            }         
        }

        private void OnInputDeselected(UtilMovableInput input)
        {
            // The container is assumed to rest at local y 0, and every deselect animates it back
            // there.
            container.DOLocalMoveY(0, 0.3f);
        }

        private void OnInputSubmitted(UtilMovableInput input)
        {

        }
    }
}
