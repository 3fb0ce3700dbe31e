using CoreBase;
using CoUp.View;
using DG.Tweening;
using UnityEngine;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// The rules panel of the slot ("PanelHelp"). It grows in when opened and is hidden once it
    /// has shrunk away.
    /// </summary>
    public class HelpSlotAngryBirdView : PopupScript
    {
        [SerializeField] private UIButton btnClose;
        [SerializeField] private Transform container;

        private float TIME_SHOW_UP = 0.3f;

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            btnClose.onClick.AddListener(() => OpenHelp(false));
        }

        public void OpenHelp(bool isOpen)
        {
            if (isOpen)
            {
                gameObject.SetActive(true);
                container.localScale = Vector3.zero;
                container.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack);
            }
            else
            {
                container.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack)
                    .OnComplete(() => gameObject.SetActive(false));
            }
        }
    }
}
