/*
 * Base popup with an animated open and close. Start hides the container by scaling it to zero and
 * caches its CanvasGroup and the background Image, and Show then tweens both. Opening activates
 * the background and container, fades the background to half alpha and pops the container to full
 * size with an overshoot over 0.35 s. Closing runs the reverse and deactivates both when the scale
 * tween completes. The close button calls Show(false).
 */
using Base.Utils;
using CoreBase;
using CoreBase.Controller;
using DG.Tweening;
using Facebook.Unity;
using BrareVo.Home.View;
using BrareVo.Pokemon;
using UnityEngine;
using UnityEngine.UI;
using static BrareVo.Home.View.HomeScript;

namespace BrareVo.MiniPoker
{
    public class PopupScript : ViewScript
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Transform background;
        [SerializeField] private Transform container;

        private float TIME_SHOW_UP = 0.35f;

        private CanvasGroup cgContainer;
        private Image imgBackground;

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            AddButtonListener();

            // The open tween grows from this zero scale; Show uses cgContainer and imgBackground
            // cached here, so it needs Start to have run.
            container.localScale = Vector3.zero;
            cgContainer = container.GetComponent<CanvasGroup>();
            imgBackground = background.GetComponent<Image>();
        }

        private void AddButtonListener()
        {
            if (btnClose)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }
        }

        private void BtnCloseClicked()
        {
            Show(false);
        }

        public void Show(bool show)
        {
            if (show)
            {
                // A close still running is stopped, so its completion does not hide the reopened
                // popup.
                container.DOKill();
                background.gameObject.SetActive(true);
                container.gameObject.SetActive(true);

                // Alpha restarts at 0 on every opening, while scale continues from its current
                // value.
                cgContainer.alpha = 0;

                imgBackground.DOFade(0.5f, TIME_SHOW_UP);
                cgContainer.DOFade(1f, TIME_SHOW_UP);
                container.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack)
                    .OnComplete(() =>
                    {

                    });
            }
            else
            {
                imgBackground.DOFade(0f, TIME_SHOW_UP);
                cgContainer.DOFade(0, TIME_SHOW_UP);
                container.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack)
                      .OnComplete(() =>
                      {
                          background.gameObject.SetActive(false);
                          container.gameObject.SetActive(false);
                      });
            }
        }
    }
}
