/*
 * A nickname prompt built on the PopupScript lifecycle hooks. The Awake hook subscribes to the
 * close-feature event and the destroy hook unsubscribes, so the pair stays balanced. Submit trims
 * and checks the length, then sends the nickname in the first slot of RequestChangeInfor. Cancel
 * closes the prompt and logs out through whichever home or racing view exists. ShowPopup makes
 * sure the account box is loading before it shows the prompt, because submitting depends on that
 * instance.
 */
using Base.Utils;
using CoreBase;
using CoUp.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.AccountBox
{
    public class ChangeNickNameScript : PopupScript
    {
        [SerializeField] private Button bgHide;
        [SerializeField] private Transform container;
        [SerializeField] private InputField inputNickname; 
        [SerializeField] private UIButton btnCancel;
        [SerializeField] private UIButton btnSubmit;

        protected override Interface.IController CreateController()
        {
            return null;
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            // Any publisher of CLOSE_FEATURE_POPUP closes this prompt with the normal exit
            // animation.
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

            if (btnCancel != null)
            {
                btnCancel.onClick.AddListener(BtnCancelClicked);
            }

            if (btnSubmit)
            {
                btnSubmit.onClick.AddListener(BtnSubmitClicked);
            }
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            // The handler is removed on destroy so the event manager keeps no reference to a
            // destroyed popup.
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        private void BtnCloseClicked()
        {
            ShowPopup(false);
        }

        private void BtnCancelClicked()
        {
            ShowPopup(false);
            // Cancel is more than a close: it clears user info and logs out, trying HomeScript
            // first and then RacingDogView. If neither exists, the prompt only closes.
            if (BrareVo.Home.View.HomeScript.Instance) BrareVo.Home.View.HomeScript.Instance.ClearInforAndLogout();
            else if (global::View.GamePlay.DuaCho.RacingDogView.Instance) global::View.GamePlay.DuaCho.RacingDogView.Instance.ClearInforAndLogout();
        }

        private void BtnSubmitClicked()
        {
            // Checks run on the trimmed text, so "  abc  " counts as 3 characters.
            var nickname = inputNickname.text.Trim();
            
            if (string.IsNullOrEmpty(nickname))
            {
			    DialogExViewScript.Instance.ShowDialog("Nickname cannot be empty!", null, "popup_tittle_thongbao");
            }
            else if (nickname.Length < 6 || nickname.Length > 20)
            {
			    DialogExViewScript.Instance.ShowDialog("Nickname must be between 6 and 20 characters long", null, "popup_tittle_thongbao");
            }
            else
            {
                // Submit neither closes the prompt nor clears the field. If the account box is
                // still missing, the click does nothing.
                if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestChangeInfor(nickname, string.Empty, string.Empty, string.Empty, string.Empty, 0);
            }
        }

        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                if (AccountBoxViewScript.Instance == null)
                {
                    // Starts a background load of the account box, so a later submit has an
                    // instance to call.
                    AccountBoxInitializer.Instance.LoadInBackground();
                }
            
                gameObject.SetActive(true);
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0f;
                container.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                // The background is switched on only after the open tween completes.
                container.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>
                {
                    bgHide.gameObject.SetActive(true);
                });
            }
            else
            {
                container.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
                // After the exit tween, the whole object is deactivated and the field emptied, so
                // the next open starts blank.
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.2f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    inputNickname.text = string.Empty;
                });
            }
        }
    }
}
