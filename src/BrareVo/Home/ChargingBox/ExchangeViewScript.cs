/*
 * Runs the exchange tab and its two sub-tabs, telecom cards and items. Start builds the category
 * maps and wires each sub-tab button to switch containers and to request its list through
 * ChargingBoxViewScript.Instance. Replies arrive through ShowActiveCates, ShowListTelcom and
 * ShowListExchangeItems, which rebuild the holders with pooled tiles. A tile click checks the
 * local cash balance, asks for confirmation and then sends an exchange request that carries either
 * a telco id with a card amount or an item id.
 */
using CoUp.View;
using AppConfig;
using GameProtocol.COU;
using View.DialogEx;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilites;


namespace BrareVo.Home.ChargingBox
{
    public class ExchangeViewScript : MonoBehaviour
    {
  
        public Sprite sprCateActive;
        public Sprite sprCateInactive;


        [Header("Button Tabs")]
        [SerializeField]
        private UIButton BtnExchangeTelcom;

        [SerializeField]
        private UIButton BtnExchangeItem;



        [Header("Tabs Containers")]
        [SerializeField]
        private GameObject goExchangeTelcom;

        [SerializeField]
        private GameObject goExchangeItem;


        [Header("Exchange Telcom")]
        [SerializeField]
        private Text[] listKidOfCashout;
        
        [SerializeField]
        private Transform exchangeTelcomHolder;


        [Header("Exchange Item")]
        [SerializeField]
        private Transform exchangeItemHolder;
 

        /// <summary>
        /// Maps server category bytes to sub-tab buttons; only TELCO and ITEM are mapped, so
        /// ShowActiveCates skips any other byte.
        /// </summary>
        private Dictionary<byte, UIButton> DicMappingCateId = new Dictionary<byte, UIButton>();
        private Dictionary<UIButton, GameObject> listCates = new Dictionary<UIButton, GameObject>();
        
        void Start()
        {
            InitLogicData();
            AddButtonListeners(); 
        }

        private void InitLogicData()
        {
            DicMappingCateId = new Dictionary<byte, UIButton>();

            DicMappingCateId.Add((byte)ChargingBoxViewScript.PayDefine.TELCO, BtnExchangeTelcom);
            DicMappingCateId.Add((byte)ChargingBoxViewScript.PayDefine.ITEM, BtnExchangeItem);
         
            listCates = new Dictionary<UIButton, GameObject>();
            // Dictionary.Add throws on a null key, so both sub-tab buttons must be assigned before
            // Start runs.
            listCates.Add(BtnExchangeTelcom, goExchangeTelcom);
            listCates.Add(BtnExchangeItem, goExchangeItem);

            // These switching listeners are added before the request listeners in
            // AddButtonListeners, so a click shows the container first and then requests its list.
            foreach (var button in listCates.Keys)
            {
                button.onClick.AddListener(() =>
                {
                    OnCategoryClicked(button);
                });
            }
        }

        private void AddButtonListeners()
        {
            
            if(BtnExchangeTelcom)
            {
                BtnExchangeTelcom.onClick.AddListener(this.BtnExchangeTelcomClicked);
            }

            if (BtnExchangeItem)
            {
                BtnExchangeItem.onClick.AddListener(this.BtnExchangeItemClicked);
            }
        }
        
        /// <summary>
        /// Each button needs a child named imgSelected; otherwise Find returns null and the
        /// SetActive call throws.
        /// </summary>
        private void OnCategoryClicked(UIButton button)
        {

            foreach (var btn in listCates.Keys)
            {

                if (btn == button)
                {
                    btn.GetComponent<Image>().sprite = sprCateActive;
                    btn.transform.Find("imgSelected").gameObject.SetActive(true);
                    listCates[btn].SetActive(true);
                }
                else
                {
                    btn.GetComponent<Image>().sprite = sprCateInactive;
                    btn.transform.Find("imgSelected").gameObject.SetActive(false);
                    listCates[btn].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows each mapped category, and moving each button to the last sibling as it is met
        /// leaves the buttons in server order. Only the entry at index 0 is selected and has its
        /// list requested; if that entry is unmapped, nothing is selected. Buttons for categories
        /// left out of the array are not hidden here. For example, with cates {5, 0} the item
        /// button ends up before the telco button and the item list is requested.
        /// </summary>
        public void ShowActiveCates(byte[] cates)
        {
            for (int i = 0; i < cates.Length; i++)
            {
                if (DicMappingCateId.ContainsKey(cates[i]))
                {
                    UIButton btn = DicMappingCateId[cates[i]];

                    btn.gameObject.SetActive(true);
                    btn.transform.SetAsLastSibling(); //hiển thị tab sang bên phải nhất
                    if (i == 0)
                    {
                        OnCategoryClicked(btn);
                        switch (cates[i])
                        {
                            case (byte)ChargingBoxViewScript.PayDefine.TELCO:
                                this.BtnExchangeTelcomClicked();
                                break;
                            case (byte)ChargingBoxViewScript.PayDefine.ITEM:
                                this.BtnExchangeItemClicked();
                                break;
                        }
                    }
                }
            }

        }

        private void BtnExchangeTelcomClicked()
        {
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestGetListTelcomExchange();
            }
        }

        private void BtnExchangeItemClicked()
        {
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestGetListExchangeItem();
            }
        }

        public void ShowListTelcom(GameProtocol.PAY.TelcoDetail[] listTelcom, long[] listKindOfCashout, float rate)
        {
            if (exchangeTelcomHolder.childCount > 0)
            {
                foreach (Transform child in exchangeTelcomHolder)
                {
                    // Destroy removes old tiles only at the end of the frame, so for that frame
                    // they sit beside the new ones.
                    Destroy(child.gameObject);
                }
            }

            for (int i = 0; i < listTelcom.Length; i++)
            {
                GameProtocol.PAY.TelcoDetail item = listTelcom[i];
                // The prefab in pool slot 4 must carry ExchangeTelcomItem; its position and scale
                // are reset after spawning under the holder.
                GameObject viewItem = Co.ObjectPool.Spawn(Co.ObjectPool.instance.startupPools[4].prefab, exchangeTelcomHolder, Vector3.zero, Quaternion.identity);
                viewItem.transform.localPosition = Vector3.zero;
                viewItem.transform.localScale = Vector3.one;
                ExchangeTelcomItem viewScript = viewItem.GetComponent<ExchangeTelcomItem>();
                viewScript.UpdateItemInfor(item.TelcoId, item.Items, rate);
                // Assigned with =, so a reused tile's previous handler is replaced rather than
                // added to.
                viewScript.ItemClickHandler = OnExchangeTelcoItemClicked;
            }

            // Each fixed label with a matching amount shows that amount and its cost rounded from
            // amount times rate; labels beyond the list are hidden, and amounts beyond the labels
            // are not shown. For example, amount 100000 at rate 1.2 shows a cost of 120000 before
            // formatting.
            for (int i = 0; i < listKidOfCashout.Length; i++)
            {
                if (i < listKindOfCashout.Length)
                {
                    var money = listKindOfCashout[i];
                    listKidOfCashout[i].gameObject.SetActive(true);
                    listKidOfCashout[i].text = string.Format(". Thẻ <color=yellow>{0}</color> cần <color=yellow>{1}</color> Kon.",
                        MoneyHelper.FormatRelativelyWithoutUnit(money),
                        MoneyHelper.FormatRelativelyWithoutUnit((long)System.Math.Round(money * rate, 0)));
                }
                else
                {
                    listKidOfCashout[i].gameObject.SetActive(false);
                }
            }
        }

        public void ShowListExchangeItems(ItemCashout[] listExchangeItem)
        {
            if (exchangeItemHolder.childCount > 0)
            {
                foreach (Transform child in exchangeItemHolder)
                {
                    Destroy(child.gameObject);
                }
            }

            for (int i = 0; i < listExchangeItem.Length; i++)
            {
                ItemCashout item = listExchangeItem[i];
                // The prefab in pool slot 5 must carry ExchangeItem.
                GameObject viewItem = Co.ObjectPool.Spawn(Co.ObjectPool.instance.startupPools[5].prefab, exchangeItemHolder, Vector3.zero, Quaternion.identity);
                viewItem.transform.localPosition = Vector3.zero;
                viewItem.transform.localScale = Vector3.one;
                ExchangeItem viewScript = viewItem.GetComponent<ExchangeItem>();
                viewScript.UpdateItemInfor(item.ItemId, item.ItemName, item.Price);
                viewScript.ItemClickHandler = OnExchangeItemClicked;
            }
        }

        /// <summary>
        /// money is the Kon cost and price is the card amount, in the order ExchangeTelcomItem
        /// passes them. The balance is checked against the cost, but the request carries the card
        /// amount with an empty item id.
        /// </summary>
        private void OnExchangeTelcoItemClicked(string telcoId, int money, int price)
        {
            if (ClientConfig.UserInfo.CASH < money)
            {
                DialogExViewScript.Instance.ShowDialog(
                    "Số dư không đủ.",
                    null,
                    "popup_tittle_thongbao",
                    "popup_ok_dongy");
                return;
            }

            DialogExViewScript.Instance.ShowFullPopup(
                string.Format("Bạn muốn đổi {0} KON lấy Thẻ {1} {2}?"
                , MoneyHelper.FormatRelativelyWithoutUnit(money)
                , telcoId
                , MoneyHelper.FormatRelativelyWithoutUnit(price)),
                () =>
                {
                    // If the popup has been destroyed by the time the player confirms, no request
                    // is sent.
                    if (ChargingBoxViewScript.Instance)
                    {
                        ChargingBoxViewScript.Instance.RequestExchangeCashout(
                            string.Empty,
                            telcoId,
                            price);
                    }

                },
                null,
                "popup_tittle_thongbao",
                "popup_ok_dongy",
                "popup_cancel_huy");
        }

        /// <summary>
        /// Item exchanges send only the item id, with an empty telco id and a zero amount; the
        /// price is used only for the balance check and the prompt.
        /// </summary>
        private void OnExchangeItemClicked(string itemId, string itemName, long price)
        {
            if (ClientConfig.UserInfo.CASH < price)
            {
                DialogExViewScript.Instance.ShowDialog(
                    "Số dư không đủ.",
                    null,
                    "popup_tittle_thongbao",
                    "popup_ok_dongy");
                return;
            }

            DialogExViewScript.Instance.ShowFullPopup(
                string.Format("Bạn muốn đổi {0} KON lấy {1}?", MoneyHelper.FormatAbsoluteWithoutUnit(price), itemName),
                () =>
                {
                    if (ChargingBoxViewScript.Instance)
                    {
                        ChargingBoxViewScript.Instance.RequestExchangeCashout(
                            itemId,
                            string.Empty,
                            0);
                    }

                },
                null,
                "popup_tittle_thongbao",
                "popup_ok_dongy",
                "popup_cancel_huy");
        }
    }
}
