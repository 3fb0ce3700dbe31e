/*
 * When the UIButton on the same object is clicked, reports this item's fixed cash amount to
 * whoever set ItemClickHandler. With no handler set, the click does nothing.
 */
using Co;
using CoUp.View;
using UnityEngine;

namespace BrareVo.Home.AccountBox
{
    public class SafeboxItemScript : MonoBehaviour
    {
        public delegate void ItemClick(long cash);
        public ItemClick ItemClickHandler;
        public long cash;
        private UIButton button;

        // Use this for initialization
        void Start()
        {
            button = GetComponent<UIButton>();
            button.onClick.AddListener(BtnItemClicked);
        }

        public void BtnItemClicked()
        {
            if (ItemClickHandler != null)
            {
                ItemClickHandler(cash);
            }
        }
    }
}
