using AppConfig;
using AssetBundles;
using BrareVo.Home.AccountBox;
using BrareVo.Home.ChargingBox;
using UnityEngine;
using View.DialogEx;

namespace View.GamePlay.DuaCho
{
    /// <summary>
    /// The dog-racing scene that login opens. A player without a nickname picks one first; then
    /// the player enters the lobby. The race itself is drawn by CameraControl.
    /// </summary>
    public class RacingDogView : MonoBehaviour
    {
        public static RacingDogView Instance;

        public ChangeNickNameScript _changeNickname;
        public bool isGetFreeCoin;

        [SerializeField] private CameraControl cameraControl;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            DialogExViewScript.Instance.ShowLoading(false);
            cameraControl.SetBackground();
            cameraControl.RollRacingTrack();
            if (string.IsNullOrEmpty(ClientConfig.UserInfo.DISPLAY_NAME))
            {
                _changeNickname.ShowPopup(true);
            }
            else
            {
                RequestEnterGame();
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void RequestEnterGame()
        {
            DialogExViewScript.Instance.ShowLoading(true);
            LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_HOME, TagAssetBundle.SceneName.HOME_SCENE, null, 0.2f);
        }

        /// <summary>
        /// Leaving the nickname popup leaves the account: the player goes back to the login scene.
        /// </summary>
        public void ClearInforAndLogout()
        {
            ClientConfig.UserInfo.ClearUserInfo();
            LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_LOGIN, TagAssetBundle.SceneName.LOGIN_SCENE, null, 0.2f);
        }

        public void BtnClickIAP()
        {
            ChargingBoxInitializer.Instance.ShowPopup(true);
        }
    }
}
