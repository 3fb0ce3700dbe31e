/*
 * Shows a captcha image on the register popup. On first use it loads the "PopupRegister" prefab
 * from the home asset bundle under this object, and later calls reuse the stored view.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.Events;

namespace BrareVo.Home.Register
{
    public class RegisterInitializer : MonoBehaviour
    {
        public static RegisterInitializer Instance;
        private RegisterViewScript view;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ShowCaptchaImage(string url)
        {
            if (view != null)
            {
                view.ShowCaptchaImage(url);
            }
            else
            {
                LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "PopupRegister", (GameObject go)=> {
                    // The loaded popup is parented here, given unit scale and a zero local
                    // position, and named before its view is stored.
                    go.transform.SetParent(this.transform);
                    go.transform.localScale = Vector3.one ;
                    go.transform.localPosition = Vector3.zero;
                    go.name = "PopupRegister";
                    view = go.GetComponent<RegisterViewScript>();
                    if (view != null)
                    {
                        view.ShowCaptchaImage(url);
                    }
                }, null);
                // If the load callback has already run by this point, view is set and the captcha
                // is shown a second time. Otherwise only the callback shows it.
                if (view != null)
                {
                    view.ShowCaptchaImage(url);
                }
            }
        }

    }
}
