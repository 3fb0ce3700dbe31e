/*
 * Owns the lazily loaded account popup. The first call that finds no view loads the
 * AccountBoxPopup prefab from the home asset bundle, parents it under this object and keeps its
 * AccountBoxViewScript. Later calls reuse that view to show or hide it, or to open it straight on
 * the safebox or secure tab. Awake sets the static Instance so callers can reach it.
 */
using UnityEngine;
using UnityEngine.Events;
using AssetBundles;

namespace BrareVo.Home.AccountBox
{
    public class AccountBoxInitializer : MonoBehaviour
    {
        /// <summary>
        /// The first instance to run Awake wins; later instances leave Instance unchanged.
        /// </summary>
        public static AccountBoxInitializer Instance;

        /// <summary>
        /// Null until a prefab load completes. Each entry point checks it to choose between calling
        /// the view and loading the prefab.
        /// </summary>
        AccountBoxViewScript view;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Preloads the popup without showing it, and does nothing once a view exists.
        /// </summary>
        public void LoadInBackground()
        {
            if (view == null)
            {
                // Each load callback parents the popup under this object with unit scale and zero
                // local position and renames the clone, so all four load paths build the same
                // hierarchy.
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "AccountBoxPopup", (GameObject go) =>
                {
                    go.transform.SetParent(this.transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.name = "AccountBoxPopup";
                    view = go.GetComponent<AccountBoxViewScript>();
                });
            }
        }

        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                if (view != null)
                {
                    view.ShowPopup(true);
                }
                else
                {
                    LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "AccountBoxPopup", (GameObject go) =>
                    {
                        go.transform.SetParent(this.transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = Vector3.zero;
                        go.name = "AccountBoxPopup";
                        view = go.GetComponent<AccountBoxViewScript>();
                        // The component lookup can return null; the popup is then loaded but
                        // nothing is shown.
                        if (view != null)
                        {
                            view.ShowPopup(true);
                        }
                    });
                }
            }
            else
            {
                // Hiding never triggers a load: with no view yet, the call does nothing.
                if (view != null)
                {
                    view.ShowPopup(false);
                }
            }
        }

        public void ShowPopupAndOpenSafebox()
        {
            if (view != null)
            {
                view.ShowPopupAndOpenSafebox();
            }
            else
            {
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "AccountBoxPopup", (GameObject go) =>
                {
                    go.transform.SetParent(this.transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.name = "AccountBoxPopup";
                    view = go.GetComponent<AccountBoxViewScript>();
                    if (view != null)
                    {
                        view.ShowPopupAndOpenSafebox();
                    }
                });
            }
        }

        public void ShowPopupAndOpenSecureTab()
        {
            if (view != null)
            {
                view.ShowPopupAndOpenSecureTab();
            }
            else
            {
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "AccountBoxPopup", (GameObject go) =>
                {
                    go.transform.SetParent(this.transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.name = "AccountBoxPopup";
                    view = go.GetComponent<AccountBoxViewScript>();
                    if (view != null)
                    {
                        view.ShowPopupAndOpenSecureTab();
                    }
                });
            }
        }
    }
}
