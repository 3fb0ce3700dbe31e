/*
 * A selectable payment-method button. Start finds its Image, its imgSelected child and the
 * UIButton on the same object, and each click passes the methodId field to ItemClickHandler.
 */
using CoUp.View;
using GameProtocol;
using AppConfig;
using View.DialogEx;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.ExchangeBox
{
    public class PaymentMethodItemScript : MonoBehaviour
    {
        public delegate void ItemClick(string methodId);

        public ItemClick ItemClickHandler;
        public string methodId;
        private Image imgState;
        private GameObject goSelected;
        private UIButton button;

        // Use this for initialization
        void Start()
        {
            imgState = GetComponent<Image>();

            // Start throws if the imgSelected child or the UIButton is missing, since both results
            // are used without checks.
            goSelected = transform.Find("imgSelected").gameObject;

            button = GetComponent<UIButton>();

            button.onClick.AddListener(BtnItemClicked);
        }

        public void BtnItemClicked()
        {
            if (ItemClickHandler != null)
            {
                ItemClickHandler(methodId);
            }
        }
    }
}
