/*
 * Runs the one dialog layer that survives scene loads. Awake records the instance and hides the
 * loading and notification texts. ShowDialog and ShowFullPopup both go through Open, which builds
 * a dialog object of title, message and buttons under this one. Pressing either button destroys
 * its whole dialog before running that button's callback, and labels are looked up by key in a
 * fixed table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace View.DialogEx
{
    /// <summary>
    /// The global dialog layer above every scene: the loading indicator, the message dialog with
    /// OK, the full popup with OK and Cancel, and short notifications. Each dialog is a child
    /// object; the newest one is on top.
    /// </summary>
    public class DialogExViewScript : MonoBehaviour
    {
        public enum depth { nomarl }

        public static DialogExViewScript Instance;

        private const float NOTIFICATION_TIME = 2f;

        /// <summary>
        /// A key missing from this table, or a null key, is shown as the key itself.
        /// </summary>
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "popup_tittle_thongbao", "Thông báo" },
            { "popup_ok_dongy", "Đồng ý" },
            { "popup_cancel_huy", "Hủy" },
        };

        [SerializeField] private Text txtLoading;
        [SerializeField] private Text txtNotification;
        private Coroutine hideNotification;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Set once here; ShowLoading only toggles visibility.
            txtLoading.text = "Đang tải...";
            txtLoading.gameObject.SetActive(false);
            txtNotification.gameObject.SetActive(false);
        }

        public void ShowLoading(bool isShow)
        {
            txtLoading.gameObject.SetActive(isShow);
        }

        public void ShowNotification(string msg)
        {
            txtNotification.text = msg;
            txtNotification.gameObject.SetActive(true);
            // Stopping the old hide keeps it from hiding a newer message early: shown at 0s and
            // again at 1.5s, the text now hides at 3.5s, not 2s.
            if (hideNotification != null)
            {
                StopCoroutine(hideNotification);
            }
            hideNotification = StartCoroutine(HideNotification());
        }

        private IEnumerator HideNotification()
        {
            // Realtime, so the notification still hides while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(NOTIFICATION_TIME);
            txtNotification.gameObject.SetActive(false);
        }

        public void ShowDialog(string message, Action onOk = null, string titleKey = "popup_tittle_thongbao", string okKey = "popup_ok_dongy", bool closeOnClick = true, depth layer = depth.nomarl, float timeAutoClose = -1f)
        {
            Open(message, onOk, null, titleKey, okKey, null);
        }

        public void ShowFullPopup(string message, Action onOk, Action onCancel = null, string titleKey = "popup_tittle_thongbao", string okKey = "popup_ok_dongy", string cancelKey = "popup_cancel_huy", bool closeOnClick = true, depth layer = depth.nomarl, float timeAutoClose = -1f, Action onClose = null)
        {
            // A missing cancel action becomes an empty one, so a full popup always has a Cancel
            // button, while ShowDialog passes null and gets OK only.
            Open(message, onOk, onCancel ?? (() => { }), titleKey, okKey, cancelKey);
        }

        private void Open(string message, Action onOk, Action onCancel, string titleKey, string okKey, string cancelKey)
        {
            GameObject dialog = new GameObject("dialog");
            dialog.transform.SetParent(transform);
            AddText(dialog, "txtTitle", Translate(titleKey));
            AddText(dialog, "txtMessage", message);
            AddButton(dialog, "btnOk", Translate(okKey), onOk);
            if (onCancel != null)
            {
                AddButton(dialog, "btnCancel", Translate(cancelKey), onCancel);
            }
        }

        private static string Translate(string key)
        {
            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : key;
        }

        private static Text AddText(GameObject parent, string name, string text)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            Text label = go.AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static void AddButton(GameObject dialog, string name, string label, Action onClick)
        {
            // The button sits on the label's own object, so the text is what gets clicked.
            Button button = AddText(dialog, name, label).gameObject.AddComponent<Button>();
            button.onClick.AddListener(() =>
            {
                // Unity removes the dialog at the end of the frame, so the callback still runs and
                // can open a new dialog, which is a separate object.
                Destroy(dialog);
                if (onClick != null)
                {
                    onClick();
                }
            });
        }
    }
}
