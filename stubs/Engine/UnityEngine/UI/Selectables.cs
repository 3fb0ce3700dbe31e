// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, InputField, Dropdown and
// Slider, with the events the game listens to. EngineScreen drives them as a person's taps would.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        private bool isInteractable = true;
        private Image targetImage;

        public bool interactable
        {
            get { return isInteractable; }
            set { isInteractable = value; }
        }

        // The target graphic: the Image on the same object, as the Inspector sets it by default.
        public Image image
        {
            get { return targetImage != null ? targetImage : (targetImage = GetComponent<Image>()); }
            set { targetImage = value; }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!enabled || !gameObject.activeInHierarchy || !interactable)
            {
                return;
            }
            onClick.Invoke();
        }
    }

    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber,
            DecimalNumber,
            Password,
            Pin
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string currentText = string.Empty;
        private SubmitEvent endEdit = new SubmitEvent();
        private OnChangeEvent valueChanged = new OnChangeEvent();

        public ContentType contentType { get; set; }

        public bool readOnly { get; set; }

        public bool isFocused { get; private set; }

        public SubmitEvent onEndEdit
        {
            get { return endEdit; }
            set { endEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        // Setting the text fires onValueChanged when it changes, as in Unity.
        public string text
        {
            get { return currentText; }
            set
            {
                string next = value ?? string.Empty;
                if (next == currentText)
                {
                    return;
                }
                currentText = next;
                onValueChanged.Invoke(currentText);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            isFocused = true;
        }

        // Leaving the field ends the edit: onEndEdit gets the text, as in Unity.
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            if (isFocused)
            {
                isFocused = false;
                onEndEdit.Invoke(currentText);
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> optionList = new List<OptionData>();
        private DropdownEvent valueChanged = new DropdownEvent();
        private Text caption;
        private int current;

        public List<OptionData> options
        {
            get { return optionList; }
            set { optionList = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        // The caption is the child "Label", as in Unity's default dropdown.
        public Text captionText
        {
            get
            {
                if (caption == null)
                {
                    GameObject label = new GameObject("Label");
                    label.transform.SetParent(transform);
                    caption = label.GetComponent<Text>();
                }
                return caption;
            }
            set { caption = value; }
        }

        internal string ShownCaption
        {
            get { return caption != null ? caption.text : string.Empty; }
        }

        // Setting a different entry shows it and fires onValueChanged, as in Unity.
        public int value
        {
            get { return current; }
            set
            {
                int next = System.Math.Max(0, System.Math.Min(value, optionList.Count - 1));
                if (next == current || optionList.Count == 0)
                {
                    return;
                }
                current = next;
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (current < optionList.Count)
            {
                captionText.text = optionList[current].text;
            }
            else if (caption != null)
            {
                caption.text = string.Empty;
            }
        }
    }

    public class Slider : Selectable
    {
        private float current;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return current; }
            set { current = System.Math.Max(minValue, System.Math.Min(value, maxValue)); }
        }
    }
}
