// Stand-in-only (no Unity counterpart): the screen as text and a person's input. Lines() lists
// what is visible now; Click, Type, Pick and Drag act on a visible element as a tap would; Call
// runs a method a button's Inspector OnClick would. Each action returns null, or why it failed.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineScreen
    {
        private const int DragSteps = 5;

        private static readonly Regex RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        // One object, with its path from its root and its components in order; insideField marks
        // objects on or under an InputField or Dropdown, whose own texts are not listed apart.
        private sealed class Shown
        {
            public GameObject gameObject;
            public string path;
            public bool visible;
            public bool insideField;
            public Component[] components;
        }

        public static List<string> Lines()
        {
            List<string> lines = new List<string>();
            foreach (Shown shown in Visible())
            {
                foreach (Component component in shown.components)
                {
                    if (component is Behaviour behaviour && !behaviour.enabled)
                    {
                        continue;
                    }
                    if (component is Text text && !shown.insideField && text.text.Length > 0)
                    {
                        lines.Add(shown.path + ": \"" + Clean(text.text) + "\"");
                    }
                    else if (component is InputField input)
                    {
                        lines.Add(shown.path + ": [input] \"" + Clean(input.text) + "\"");
                    }
                    else if (component is Dropdown dropdown)
                    {
                        lines.Add(shown.path + ": [dropdown] \"" + Clean(dropdown.ShownCaption) + "\" (" + dropdown.options.Count + " options)");
                    }
                    else if (component is Button button && button.interactable)
                    {
                        lines.Add(shown.path + ": [button]");
                    }
                }
            }
            return lines;
        }

        public static string Click(string name)
        {
            Button button = Find<Button>(name);
            if (button == null)
            {
                return "no visible button '" + name + "'";
            }
            if (!button.interactable)
            {
                return "button '" + name + "' is not interactable";
            }
            // The button is called directly, with no raycast, so a click reaches it even when
            // another element covers it.
            button.OnPointerClick(new PointerEventData { position = PositionOf(button.transform) });
            return null;
        }

        public static string Type(string name, string text)
        {
            InputField input = Find<InputField>(name);
            if (input == null)
            {
                return "no visible input field '" + name + "'";
            }
            if (!input.interactable)
            {
                return "input field '" + name + "' is not interactable";
            }
            PointerEventData eventData = new PointerEventData { position = PositionOf(input.transform) };
            input.OnSelect(eventData);
            if (input.readOnly)
            {
                input.OnDeselect(eventData);
                return "input field '" + name + "' is read-only";
            }
            input.text = Accepted(input.contentType, text ?? string.Empty);
            input.OnDeselect(eventData);
            return null;
        }

        public static string Pick(string name, int index)
        {
            Dropdown dropdown = Find<Dropdown>(name);
            if (dropdown == null)
            {
                return "no visible dropdown '" + name + "'";
            }
            if (!dropdown.interactable)
            {
                return "dropdown '" + name + "' is not interactable";
            }
            if (index < 0 || index >= dropdown.options.Count)
            {
                return "dropdown '" + name + "' has no entry " + index + " (" + dropdown.options.Count + " options)";
            }
            dropdown.value = index;
            return null;
        }

        public static string Drag(string name, float dx, float dy)
        {
            Shown target = null;
            foreach (Shown shown in Visible())
            {
                if (Matches(shown.path, name) && Array.Exists(shown.components, IsDragReceiver))
                {
                    target = shown;
                }
            }
            if (target == null)
            {
                return "no visible draggable object '" + name + "'";
            }
            Vector2 start = PositionOf(target.gameObject.transform);
            PointerEventData eventData = new PointerEventData { position = start };
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(eventData));
            Send<IBeginDragHandler>(target, h => h.OnBeginDrag(eventData));
            for (int step = 1; step <= DragSteps; step++)
            {
                float part = (float)step / DragSteps;
                eventData.position = new Vector2(start.x + dx * part, start.y + dy * part);
                Send<IDragHandler>(target, h => h.OnDrag(eventData));
            }
            Send<IEndDragHandler>(target, h => h.OnEndDrag(eventData));
            return null;
        }

        public static string Call(string nameDotMethod)
        {
            int dot = (nameDotMethod ?? string.Empty).LastIndexOf('.');
            if (dot <= 0 || dot == nameDotMethod.Length - 1)
            {
                return "expected NAME.METHOD, got '" + nameDotMethod + "'";
            }
            string name = nameDotMethod.Substring(0, dot);
            string methodName = nameDotMethod.Substring(dot + 1);
            bool found = false;
            MonoBehaviour receiver = null;
            MethodInfo method = null;
            bool receiverVisible = false;
            foreach (Shown shown in All())
            {
                if (!Matches(shown.path, name))
                {
                    continue;
                }
                found = true;
                foreach (Component component in shown.components)
                {
                    MethodInfo candidate = component is MonoBehaviour
                        ? component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null)
                        : null;
                    if (candidate != null && (shown.visible || !receiverVisible))
                    {
                        receiver = (MonoBehaviour)component;
                        method = candidate;
                        receiverVisible = shown.visible;
                    }
                }
            }
            if (!found)
            {
                return "no object '" + name + "'";
            }
            if (method == null)
            {
                return "no public method " + methodName + "() on '" + name + "'";
            }
            try
            {
                method.Invoke(receiver, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return null;
        }

        // The last visible element of type T whose object matches name (topmost drawn).
        // NAME#N picks the Nth visible match (from 1); plain NAME the last one.
        private static T Find<T>(string name) where T : Behaviour
        {
            int nth = 0;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
            {
                name = name.Substring(0, hash);
            }
            T found = null;
            int seen = 0;
            foreach (Shown shown in Visible())
            {
                if (!Matches(shown.path, name))
                {
                    continue;
                }
                foreach (Component component in shown.components)
                {
                    if (component is T element && element.enabled)
                    {
                        found = element;
                        if (++seen == nth)
                        {
                            return found;
                        }
                    }
                }
            }
            return nth > 0 ? null : found;
        }

        private static bool Matches(string path, string name)
        {
            return path == name || path.EndsWith("/" + name, StringComparison.Ordinal);
        }

        // Visible objects in hierarchy order: active, not scaled to zero, not under a faded-out
        // CanvasGroup.
        private static List<Shown> Visible()
        {
            return All().FindAll(shown => shown.visible);
        }

        // Every object under the live roots, in hierarchy order.
        private static List<Shown> All()
        {
            List<Shown> result = new List<Shown>();
            foreach (GameObject root in Engine.roots.ToArray())
            {
                Walk(root.transform, root.name, true, false, result);
            }
            return result;
        }

        private static void Walk(Transform transform, string path, bool visible, bool insideField, List<Shown> result)
        {
            GameObject gameObject = transform.gameObject;
            Component[] components = gameObject.components.FindAll(c => !c.destroyed).ToArray();
            visible = visible && gameObject.activeSelf && transform.localScale.x != 0f && transform.localScale.y != 0f;
            foreach (Component component in components)
            {
                if (component is CanvasGroup group && group.enabled && group.alpha <= 0.01f)
                {
                    visible = false;
                }
                if (component is InputField || component is Dropdown)
                {
                    insideField = true;
                }
            }
            result.Add(new Shown { gameObject = gameObject, path = path, visible = visible, insideField = insideField, components = components });
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                Walk(child, path + "/" + child.name, visible, insideField, result);
            }
        }

        private static bool IsDragReceiver(Component component)
        {
            return (!(component is Behaviour behaviour) || behaviour.enabled)
                && (component is IPointerDownHandler || component is IBeginDragHandler || component is IDragHandler || component is IEndDragHandler);
        }

        /// <summary>
        /// Only the components on the target object receive the event. Unity's event system would
        /// pass it up to the nearest parent that has a handler.
        /// </summary>
        private static void Send<T>(Shown target, Action<T> call) where T : class
        {
            foreach (Component component in target.components)
            {
                if (component is T handler && IsDragReceiver(component))
                {
                    call(handler);
                }
            }
        }

        private static Vector2 PositionOf(Transform transform)
        {
            // The local position stands in for the pointer position; in Unity,
            // PointerEventData.position is in screen pixels.
            Vector3 position = transform.localPosition;
            return new Vector2(position.x, position.y);
        }

        // What the field's keyboard and validation let through: an integer field keeps the digits
        // and a leading minus sign.
        private static string Accepted(InputField.ContentType contentType, string text)
        {
            if (contentType != InputField.ContentType.IntegerNumber)
            {
                return text;
            }
            System.Text.StringBuilder kept = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                if (char.IsDigit(c) || (c == '-' && kept.Length == 0))
                {
                    kept.Append(c);
                }
            }
            return kept.ToString();
        }

        private static string Clean(string text)
        {
            return RichTextTag.Replace(text, string.Empty).Replace("\r\n", "\n").Replace("\n", "\\n");
        }
    }
}
