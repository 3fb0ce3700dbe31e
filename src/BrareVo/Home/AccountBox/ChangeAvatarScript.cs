/*
 * A popup for choosing an avatar. Start wires the close button and gives each avatar button a
 * listener that carries that button's position in listAvatars. A click sends a change-info request
 * to the account box with only the avatar slot filled, then closes the popup. ShowPopup runs a 0.2
 * s fade and scale tween in either direction.
 */
using CoUp.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.AccountBox
{
    public class ChangeAvatarScript : MonoBehaviour
    {
        [SerializeField] private Button bgHide;
        [SerializeField] private UIButton btnClose;
        [SerializeField] private Transform container;

        [SerializeField] private UIButton[] listAvatars;
        private void Start()
        {
            if (btnClose != null)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }
            
            for (int i = 0; i < listAvatars.Length; i++)
            {
                // The copy gives each closure its own value. Capturing i would make every button
                // report listAvatars.Length, because a for loop shares one variable across all
                // iterations.
                var index = i;
                listAvatars[i].onClick.AddListener(() =>
                {
                    BtnAvatarClicked(index);
                });
            }
        }

        private void BtnAvatarClicked(int index)
        {
            if (AccountBoxViewScript.Instance)
            {
                // Only the fifth slot is filled, with the index as text, so the third button sends
                // "2". If no account box exists, nothing is sent, but the popup still closes.
                AccountBoxViewScript.Instance.RequestChangeInfor(string.Empty, string.Empty, string.Empty, string.Empty, index.ToString(), 0);
            }
            BtnCloseClicked();
        }

        private void BtnCloseClicked()
        {
            ShowPopup(false);
        }

        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                bgHide.gameObject.SetActive(true);
                // Opening starts at 1.5× scale and zero alpha, then tweens both to normal, so the
                // panel shrinks in while it fades in.
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0f;
                container.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                container.transform.DOScale(Vector3.one, 0.2f);
            }
            else
            {
                container.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
                // Closing grows the panel back to 1.5× while it fades out. Only when that tween
                // finishes is the scale set to zero and the background hidden, so the exit
                // animation stays visible.
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.2f).OnComplete(() =>
                {
                    container.transform.localScale = Vector3.zero;
                    bgHide.gameObject.SetActive(false);
                });
            }
        }
    }
}
