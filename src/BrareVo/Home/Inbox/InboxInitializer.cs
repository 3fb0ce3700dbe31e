/*
 * Keeps a scene-wide Instance and creates the inbox popup from the prefab under its own transform
 * on first show. Later shows reuse that popup while it still exists.
 */
using UnityEngine;

namespace BrareVo.Home.Inbox
{
    public class InboxInitializer : MonoBehaviour
    {
        public static InboxInitializer Instance;

        public GameObject prefab;

        private InboxScript view;

        private void Awake()
        {
            // The first instance to wake keeps the slot, and later instances leave Instance
            // unchanged.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ShowPopup()
        {
            // InboxScript destroys its own GameObject when closed, and Unity's == then reports the
            // reference as null, so the next show instantiates a new popup.
            if (view != null)
            {
                view.ShowPopup(true);
            }
            else
            {
                GameObject popup = Instantiate(prefab, Vector3.zero, Quaternion.identity, this.transform);
                popup.transform.localScale = Vector3.one;
                popup.transform.localPosition = Vector3.zero;

                view = popup.GetComponent<InboxScript>();
                if (view != null)
                {
                    view.ShowPopup(true);
                }
            }
        }
        /// <summary>
        /// Does nothing if no popup has been created yet, or if the popup was already destroyed.
        /// </summary>
        public void HidePopup()
        {
            if (view != null)
            {
                view.ShowPopup(false);
            }
        }
    }
}
