/*
 * Opens by scaling the container to full size over 0.2 s. After that it loads the policy URL from
 * DataDispatcher, under the HOME and POLICY keys, into a child UniWebView. Closing scales the
 * container to zero and then hides the web view.
 */
using Base.Utils;
using CoUp.View;
using DG.Tweening;
using UnityEngine;
using Utilities.Custom;

namespace BrareVo.Lobby.Policy
{
    public class PopupPolicy : MonoBehaviour
    {
        public GameObject container;
        public UIButton btnClose;
        private UniWebView webView;
        void Awake()
        {
            btnClose.onClick.AddListener(OnClosePolicyPoup);
        }
        private void OnDestroy()
        {
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, OnClosePolicyPoup);
        }
        private void OnClosePolicyPoup()
        {
            this.ShowPopup(false);
        }
        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                // The web view is loaded and shown only once the scale-in completes.
                container.transform.DOScale(Vector3.one, 0.2f).OnComplete(
                    () =>
                    {
                        webView = GetComponentInChildren<UniWebView>();
                        if (webView != null)
                        {
                            // The URL is read again on every show, so a changed value is picked
                            // up. A null or empty value leaves the web view unloaded and hidden.
                            string urlWeb = (string)DataDispatcher.Instance().GetExtra(AppConfig.GameConfig.KeyDatadispatcher.HOME,
                                AppConfig.GameConfig.KeyDatadispatcher.POLICY);
                            if (!string.IsNullOrEmpty(urlWeb))
                            {
                                webView.Load(urlWeb);
                                webView.Show();
                            }
                        }
                    });
            }
            else
            {
                // Hides the web view found at the last show. If the popup was never shown, webView
                // is null and nothing is hidden.
                container.transform.DOScale(Vector3.zero, 0.2f).OnComplete(
                    () =>
                    {
                        if (webView != null)
                        {
                            webView.Hide();
                        }

                    });
            }
        }
    }
}
