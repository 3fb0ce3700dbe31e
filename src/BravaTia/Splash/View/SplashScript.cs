/*
 * Runs the splash screen: it builds a SplashController, then reacts to three update events raised
 * during startup. A connection result carries the latest published version and a bundle URL. If
 * the server version is newer, the player may open the store page or carry on, and either way the
 * login scene bundle is loaded from that URL. A login success instead loads the dog racing scene
 * bundle from the URL stored in DataDispatcher. Loading overlays and error dialogs go through the
 * shared DialogExViewScript instance.
 */
using CoreBase;
using BravaTia.Splash.Controller;
using System;
using UnityEngine;
using Utilities.Custom;
using View.DialogEx;

namespace BravaTia.Splash.View
{
    public class SplashScript : ScreenScript
    {
        /// <summary>
        /// Set by the first splash screen to wake; a later copy leaves it pointing at the first
        /// one.
        /// </summary>
        public static SplashScript Instance;

        protected override Interface.IController CreateController()
        {
            return new SplashController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            if (Instance == null)
            {
                Instance = this;
            }
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(OnConnectedSuccess);
            RegisterUpdateEvent(OnLoginSuccess);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            // Cleared only by the kept instance, so the next splash screen can register itself.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void ShowLoading(bool isShow)
        {
            DialogExViewScript.Instance.ShowLoading(isShow);
        }

        private void ShowErrorDialog(params object[] param)
        {
            // Loading is hidden even when the message is empty, so an empty error only clears the
            // overlay.
            DialogExViewScript.Instance.ShowLoading(false);

            // param[0] must be a string or null; any other type throws InvalidCastException.
            string error = (string)param[0];
            if (!string.IsNullOrEmpty(error))
            {
                DialogExViewScript.Instance.ShowDialog(error, null, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl);
            }
        }

        private void OnConnectedSuccess(params object[] param)
        {
            ShowLoading(false);
            Debug.LogError("OnConnectedSuccess");
            // Expects param[0] to be the latest version and param[1] to be the bundle URL for the
            // current one; both casts throw on other types.
            string latestVersion = (string)param[0];
            string currentVersionBundleUrl = (string)param[1];
            Debug.LogError("latestVersion: " + latestVersion);
            Debug.LogError("currentVersionBundleUrl: " + currentVersionBundleUrl);
            // The versions are compared part by part as numbers, e.g. "1.10" against "1.9" is
            // greater. An empty latestVersion skips the prompt.
            if (!string.IsNullOrEmpty(latestVersion) && new Version(latestVersion).CompareTo(new Version(AppConfig.ClientConfig.SoftWare.VERSION)) > 0)
            {
                // Reached when the server version is higher, e.g. "1.2.0" over "1.2", because a
                // missing part counts as lower; a malformed string would already have thrown in
                // Version's constructor. The first callback opens this app's Android store
                // listing, the second keeps the current version and loads its bundle.
                DialogExViewScript.Instance.ShowFullPopup(string.Format("Bạn có muốn tải bản cập nhật mới nhất {0}?", latestVersion), () =>
                {
                    Application.OpenURL(string.Format("market://details?id={0}", Application.identifier));
                }, () =>
                {
                    LoadGameDataByVersion(currentVersionBundleUrl);
                }, "popup_tittle_thongbao", "popup_ok_dongy", "popup_cancel_huy", true, DialogExViewScript.depth.nomarl);
            }
            else
            {
                LoadGameDataByVersion(currentVersionBundleUrl);
            }
        }

        private void LoadGameDataByVersion(string bundle_url)
        {
            // Sets the login scene as the bundle target before starting InitBundle; the coroutine
            // runs on this MonoBehaviour, so destroying the splash object stops it.
            LoadAssetBundle.instance.SetBundleInitData(AssetBundles.TagAssetBundle.Tag_Scene.TAG_SCENE_LOGIN, AssetBundles.TagAssetBundle.SceneName.LOGIN_SCENE, bundle_url);
            StartCoroutine(LoadAssetBundle.instance.InitBundle());
        }

        private void OnLoginSuccess(params object[] param)
        {
            // Unlike the connect path, this one turns the loading overlay on while the dog racing
            // bundle loads.
            ShowLoading(true);

            // The URL comes from the HOME entry of DataDispatcher and the event parameters are
            // ignored; the cast throws if the stored value is not a string.
            var bundle_url = (string)DataDispatcher.Instance().GetExtra(AppConfig.GameConfig.KeyDatadispatcher.HOME, AppConfig.GameConfig.KeyDatadispatcher.BUNDLE_URL);
            LoadAssetBundle.instance.SetBundleInitData(AssetBundles.TagAssetBundle.Tag_Scene.TAG_SCENE_DUACHO, AssetBundles.TagAssetBundle.SceneName.DOG_RACING_SCENE, bundle_url);
            StartCoroutine(LoadAssetBundle.instance.InitBundle());
        }
    }
}
