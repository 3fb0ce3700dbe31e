/*
 * Loads the admin chat popup from an asset bundle the first time it is requested, parents it under
 * this object, and reuses it afterwards for showing and hiding.
 */
using UnityEngine;
using AssetBundles;
using Utilites;
using UnityEngine.Events;



namespace BrareVo.Home.ChatBox
{
    public class ChatInitializer : MonoBehaviour
    {
        public static ChatInitializer Instance;

        ChatViewScript view;

        private void Awake()
        {
            // The first instance to wake becomes Instance, and later ones do not replace it.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ShowPopup()
        {
            if (view != null)
            {
                view.ShowPopup(true);
            }
            else
            {
                // The loaded object is placed at this object's origin at unit scale, and view is
                // assigned only inside this callback.
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "ChatAdminPopup",
                    (GameObject go) =>
                    {
                        go.transform.SetParent(transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = Vector3.zero;
                        go.name = "ChatAdminPopup";

                        view = go.GetComponent<ChatViewScript>();

                        if (view != null)
                        {
                            view.ShowPopup(true);
                        }
                    },
                    null);
            }
        }

        /// <summary>
        /// Does nothing until the popup has loaded.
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
