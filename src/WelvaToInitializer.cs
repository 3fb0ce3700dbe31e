/*
 * A singleton that loads the "WelvaToPopup" prefab from an asset bundle on first use and reuses it
 * afterwards. The image URL and the click URL are bound only at that first load, so later calls
 * reuse the first URLs. Clicking the popup's button opens the bound URL in a new browser window
 * through a JavaScript call.
 */
using AssetBundles;
using UnityEngine.Events;
using UnityEngine;

public class WelvaToInitializer : MonoBehaviour
{
    public static WelvaToInitializer Instance;

    private WelvaToScript view;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowPopup(string welvaToImg, string welvaToURL)
    {
        // Once the view exists, the arguments of later calls are not used.
        if (this.view != null)
        {
            this.view.ShowPopup(true);
        }
        else
        {
            LoadAssetBundle.LoadPrefab(TagAssetBundle.Tag_Prefab.TAG_PREFAB_HOME, "WelvaToPopup", (GameObject go) =>
            {
                // The prefab is parented here and reset to unit scale at the local origin.
                go.transform.SetParent(transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.name = "WelvaToPopup";

                this.view = go.GetComponent<WelvaToScript>();
                if (this.view != null)
                {
                    this.view.ShowPopup(true);

                    StartCoroutine(this.view.LoadWelvaToImg(welvaToImg));

                    // The listener captures the URL from the first call.
                    this.view.btnWelvaTo.onClick.AddListener(() =>
                    {
                        OnWelvaToBtnClick(welvaToURL);
                    });
                }
            }, null);
        }
    }

    private void OnWelvaToBtnClick(string welvaToURL)
    {
        if (!string.IsNullOrEmpty(welvaToURL))
        {
            // Backslashes are escaped before quotes, so the backslashes added for quotes are not
            // doubled, and line breaks are removed. For example, a'b becomes a\'b inside the
            // single-quoted JavaScript string.
            string safeUrl = welvaToURL.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "");
            Application.ExternalEval("window.open('" + safeUrl + "','_blank')");
        }
    }

    public void HidePopup()
    {
        // Nothing happens if the popup has never been loaded.
        if (this.view != null)
        {
            this.view.ShowPopup(false);
        }
    }
}
