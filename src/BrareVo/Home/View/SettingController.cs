/*
 * A singleton settings panel that opens and closes by scaling its container between zero and one.
 * It also mirrors the ClientConfig.Sound flags through paired on and off objects and opens a
 * policy popup. The bgHide backdrop is turned on only after the panel has finished opening and
 * turned off after it closes, and tapping btnBgHide closes the panel. The policy popup is
 * instantiated on the first click and reused afterwards.
 */
using DG.Tweening;
using BrareVo.Lobby.Policy;
using AppConfig;
using AssetBundles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BrareVo.Home.View
{
    public class SettingController : MonoBehaviour
    {
        public static SettingController Instance;

        //Buttons
        public Button btnMusic, btnSound, btnPolicy, btnBgHide;

        //Game objects - container
        public GameObject soundOnObj, soundOffObj, musicOnObj, musicOffObj, bgHide;

        public Transform container;

        //Popup policy prefab and object
        public Transform popupPolicyParent;
        public GameObject popupPolicy;
        private PopupPolicy view;

        #region system function
        void Awake()
        {
            // The first instance to wake becomes Instance. Later instances still run but never
            // replace it.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        void Start()
        {
            //music button event
            if (btnMusic)
            {
                btnMusic.onClick.AddListener(ToggleMusicSetting);
            }

            //sound button event
            if (btnSound)
            {
                btnSound.onClick.AddListener(ToggleSoundSetting);
            }

            //open policy event
            if (btnPolicy)
            {
                btnPolicy.onClick.AddListener(OnPolicyBtnClick);
            }

            if (btnBgHide)
            {
                btnBgHide.onClick.AddListener(HideSettingPanel);
            }
        }
        #endregion

        public void OpenPanel()
        {
            // Only an exact zero scale counts as closed. Any other scale, even one in the middle
            // of a tween, is treated as open and starts closing.
            if (container.localScale == Vector3.zero)
            {
                // The flags are read again on every open, so the icons reflect changes made while
                // the panel was closed.
                bool isSoundOn = ClientConfig.Sound.ENABLE;
                soundOnObj.SetActive(isSoundOn);
                soundOffObj.SetActive(!isSoundOn);

                bool isMusicOn = ClientConfig.Sound.ENABLE_BGSOUND;
                musicOnObj.SetActive(isMusicOn);
                musicOffObj.SetActive(!isMusicOn);

                container.DOScale(Vector3.one, 0.2f).OnComplete(() =>
                {
                    bgHide.SetActive(true);
                });
            }
            else
            {
                container.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
                {
                    bgHide.SetActive(false);
                });
            }
        }

        #region  submethod

        //toggle sound option setting
        public void ToggleSoundSetting()
        {
            // The flag is flipped first and then read back, so the on and off objects always show
            // opposite states.
            ClientConfig.Sound.ENABLE = !ClientConfig.Sound.ENABLE;
            soundOnObj.SetActive(ClientConfig.Sound.ENABLE);
            soundOffObj.SetActive(!ClientConfig.Sound.ENABLE);
        }

        //toggle music option setting
        public void ToggleMusicSetting()
        {
            ClientConfig.Sound.ENABLE_BGSOUND = !ClientConfig.Sound.ENABLE_BGSOUND;
            musicOnObj.SetActive(ClientConfig.Sound.ENABLE_BGSOUND);
            musicOffObj.SetActive(!ClientConfig.Sound.ENABLE_BGSOUND);
        }

        public void OnPolicyBtnClick()
        {
            if (this.view == null)
            {
                // The instance is parented without keeping its world position. If the prefab has
                // no PopupPolicy component, view stays null and a new copy is instantiated on
                // every click.
                GameObject child = Instantiate(popupPolicy, popupPolicyParent, false);
                this.view = child.GetComponent<PopupPolicy>();
                if (this.view != null)
                {
                    this.view.ShowPopup(true);
                }
            }
            else
            {
                this.view.ShowPopup(true);
            }
        }

        public void HideSettingPanel()
        {
            // This always closes the panel, whatever state it is in, unlike the toggle in
            // OpenPanel.
            container.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
            {
                bgHide.SetActive(false);
            });
        }
        #endregion
    }
}
