/*
 * Loads urlWeb into a child UniWebView when ShowWebView is called, hides that view on HideWebView
 * and destroys the popup on close.
 */
using CoUp.View;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.WebView
{
    public class PopupWebView : MonoBehaviour
    {
        public UIButton btnClose;
        private UniWebView webView;
        public string urlWeb;
        void Awake()
        {
            if (btnClose != null)
            {
                btnClose.onClick.AddListener(OnClickCloseBtn);
            }
        }
        private void OnClickCloseBtn()
        {
            Destroy(gameObject);
        }
        public void ShowWebView()
        {
            try
            {
                // The web view is looked up at show time, so HideWebView does nothing until a show
                // has found one.
                webView = GetComponentInChildren<UniWebView>();
                // An empty urlWeb leaves the web view neither loaded nor shown.
                if (webView != null && !string.IsNullOrEmpty(urlWeb))
                {
                    webView.Load(urlWeb);
                    webView.Show();
                }
            }
            catch { }
        }
        public void HideWebView()
        {
            if (webView != null)
            {
                webView.Hide();
            }
        }
    }
}
