/*
 * Keeps a static Instance and lazily creates the charging popup: the first request to show it
 * loads the prefab from the home asset bundle, parents it under this object and keeps its
 * ChargingBoxViewScript. Later show, hide and open-section calls go straight to that stored view.
 */
using AssetBundles;

namespace BrareVo.Home.ChargingBox
{
    using UnityEngine;

    public class ChargingBoxInitializer : MonoBehaviour
    {
        #region Members


        /// <summary>
        /// The instance static.
        /// </summary>
        public static ChargingBoxInitializer Instance;

        /// <summary>
        /// The view script
        /// </summary>
        private ChargingBoxViewScript view;
        #endregion

        #region Protected		
        /// <summary>
        /// Awake this instance.
        /// </summary>

        void Awake()
        {
            // The first instance to wake keeps the static slot; any later instance leaves Instance
            // pointing at the first.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Shows the popup.
        /// </summary>
        /// <param name="isShow">if set to <c>true</c> [is show].</param>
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
                    // The prefab arrives through the loader's callback, so the view is shown only
                    // once loading completes. The copy is parented here with unit scale and zero
                    // local position, and its view script is kept so later calls skip the load.
                    LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "ChargingBoxPopup", go =>
                    {
                        go.transform.SetParent(transform);
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = Vector3.zero;
                        go.name = "ChargingBoxPopup";

                        view = go.GetComponent<ChargingBoxViewScript>();

                        if (view != null)
                        {
                            view.ShowPopup(true);
                        }
                    });
                }
            }
            else
            {
                // Hiding before the popup was ever loaded does nothing.
                if (view != null)
                {
                    view.ShowPopup(false);
                }
            }
        }

        public void ShowPopupAndOpenAgency()
        {
            // The lambda chooses which section the view opens. The private overload handles
            // loading the prefab when no view exists yet.
            ShowPopup(popup => popup.ShowPopupAndOpenAgency());
        }

        public void ShowPopupAndOpenExchange()
        {
            ShowPopup(popup => popup.ShowPopupAndOpenExchange());
        }


        public void ShowPopupAndOpenTransfer()
        {
            ShowPopup(popup => popup.ShowPopupAndOpenTransfer());
        }

        /// <summary>
        /// Opens the popup one way, loading the prefab first if needed.
        /// </summary>
        private void ShowPopup(System.Action<ChargingBoxViewScript> open)
        {
            // Reuses the loaded view at once; otherwise it loads and sets up the prefab as in
            // ShowPopup(bool) and opens the section once the view script is found.
            if (view != null)
            {
                open(view);
                return;
            }
            LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "ChargingBoxPopup", go =>
            {
                go.transform.SetParent(transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.name = "ChargingBoxPopup";

                view = go.GetComponent<ChargingBoxViewScript>();

                if (view != null)
                {
                    open(view);
                }
            });
        }

        #endregion
    }
}
