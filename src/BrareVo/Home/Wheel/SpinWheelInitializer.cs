/*
 * Loads the wheel panel prefab from an asset bundle the first time ShowPopup is called and parents
 * it under this object. It keeps the panel's SpinWheel component so that later show and hide calls
 * go straight to it. A static Instance lets other screens reach this object, and a separate alert
 * object can be toggled on its own.
 */
using AssetBundles;
using UnityEngine;

namespace BrareVo.Home.Wheel {
    public class SpinWheelInitializer : MonoBehaviour {
        public static SpinWheelInitializer Instance;
        public GameObject alertSpin;
        private SpinWheel view;

        void Awake()
        {
            // Only the first instance to wake becomes Instance; later ones leave it unchanged.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ShowPopup()
        {
            // Once the panel exists, showing it again needs no reload.
            if (view != null)
            {
                view.ShowPopup(true);
                return;
            }

            LoadAssetBundle.LoadPrefab(
                TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME,
                "PanelWheel",
                (GameObject go) => {
                    go.transform.SetParent(transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.name = "PanelWheel";
                    view = go.GetComponent<SpinWheel>();
                    if (view != null) {
                        view.ShowPopup(true);
                    }
                }
            );

            // This runs right after LoadPrefab returns, so it only acts if the callback had
            // already set view by then.
            if (view != null)
            {
                view.ShowPopup(true);
            }
        }

        public void HidePopup()
        {
            if (view != null)
            {
                view.ShowPopup(false);
            }
        }

        public void EnableAlertImg(bool isEnable)
        {
            if (alertSpin != null)
            {
                alertSpin.SetActive(isEnable);
            }
        }
    }
}
