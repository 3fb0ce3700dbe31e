/*
 * Drives the history tab. Three category buttons each pair by index with a content container;
 * selecting one highlights it, shows its container and asks the account popup for that category's
 * records. The replies come back through AccountBoxViewScript into the three Show methods. Each
 * Show method clears its holder and spawns one pooled row per record, filling it through
 * HistoryItemScript. One no-data object is shared by all three categories, so it reflects
 * whichever list was shown last.
 */
using Co;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BrareVo.Home.AccountBox
{
    public class HistoryViewScript : MonoBehaviour
    {
        [Header("Button Categories")]
        [SerializeField] private Transform TabsHolder;
        [SerializeField] Button[] BtnCategories;

        [Header("Tabs Containers")]
        [SerializeField] GameObject[] goCategories;

        [Header("Holders")]
        public GameObject goNoData;
        public Transform holderExchanger;
        public Transform holderCharging;
        public Transform holderTransfer;

        /// <summary>
        /// Both tints are white and differ only in alpha: 20 of 255 for the selected button and 10
        /// for the others.
        /// </summary>
        private Color32 activeColor = new Color32(255, 255, 255, 20);
        private Color32 inactiveColor = new Color32(255, 255, 255, 10);

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < BtnCategories.Length; i++)
            {
                // Copies the loop counter so each listener keeps its own index. Capturing i
                // directly would give every lambda the final value.
                var index = i;
                BtnCategories[i].onClick.AddListener(() => BtnCategoriesClicked(index));
            }
        }

        /// <summary>
        /// goCategories must be at least as long as BtnCategories, and each button needs an
        /// ActiveImage child, or the loop throws. Index 0 requests exchange, 1 charging and 2
        /// transfer; any other index only switches visuals.
        /// </summary>
        void BtnCategoriesClicked(int index)
        {
            for (int i = 0; i < BtnCategories.Length; i++)
            {
                Button btn = BtnCategories[i];
                if (index == i)
                {
                    btn.GetComponent<Image>().color = activeColor;
                    btn.transform.Find("ActiveImage").gameObject.SetActive(true);
                    goCategories[i].SetActive(true);
                    if (index == 0)
                    {
                        BtnExchangeHistoryClicked();
                    }
                    else if (index == 1)
                    {
                        BtnChargingHistoryClicked();
                    }
                    else if (index == 2)
                    {
                        BtnTransferHistoryClicked();
                    }
                }
                else
                {
                    goCategories[i].SetActive(false);
                    btn.GetComponent<Image>().color = inactiveColor;
                    btn.transform.Find("ActiveImage").gameObject.SetActive(false);
                }
            }
        }

        void BtnExchangeHistoryClicked()
        {
            // Reaches the popup through its static instance without a check, so the account popup
            // must be alive.
            AccountBoxViewScript.Instance.RequestGetExchangeHistories();
        }

        void BtnChargingHistoryClicked()
        {
            AccountBoxViewScript.Instance.RequestGetChargingHistories();
        }

        void BtnTransferHistoryClicked()
        {
            AccountBoxViewScript.Instance.RequestGetTransferHistories();
        }

        /// <summary>
        /// Opening always returns to the first category and fetches it again; closing does nothing.
        /// </summary>
        public void OpenTab(bool isOpen)
        {
            if (isOpen)
            {
                BtnCategoriesClicked(0);
            }
            else
            {
                
            }
        }

        public void ShowExchangeHistories(GameProtocol.COU.CashoutHistory[] histories)
        {
            // Old rows are destroyed before new ones spawn. Destroy takes effect at the end of the
            // frame, so destroying while iterating over the children skips none.
            if (holderExchanger.childCount > 0)
            {
                foreach (Transform row in holderExchanger)
                {
                    Object.Destroy(row.gameObject);
                }
            }
            // histories must not be null. An empty array shows the no-data object instead of rows.
            if (histories.Length > 0)
            {
                goNoData.SetActive(false);
                for (int i = 0; i < histories.Length; i++)
                {
                    GameProtocol.COU.CashoutHistory history = histories[i];
                    // Exchange rows come from startup pool 2, while transfer and charging rows use
                    // pools 11 and 10. Each prefab needs a HistoryItemScript.
                    GameObject row = ObjectPool.Spawn(ObjectPool.instance.startupPools[2].prefab, holderExchanger, Vector3.zero, Quaternion.identity);
                    row.transform.localScale = Vector3.one;
                    row.transform.localPosition = Vector3.zero;
                    HistoryItemScript item = row.GetComponent<HistoryItemScript>();
                    // Row numbers start at 1, so the first record shows 1.
                    item.UpdateExchangeInfor(i + 1, history.ItemId, history.NumberCard, history.Seri, history.TimeCashout, history.Price, history.Status);
                }
            }
            else
            {
                goNoData.SetActive(true);
            }
        }

        public void ShowTransferHistories(GameProtocol.ACC.GiveCashHistory[] histories)
        {
            if (holderTransfer.childCount > 0)
            {
                foreach (Transform row in holderTransfer)
                {
                    Object.Destroy(row.gameObject);
                }
            }
            if (histories.Length > 0)
            {
                goNoData.SetActive(false);
                for (int i = 0; i < histories.Length; i++)
                {
                    GameProtocol.ACC.GiveCashHistory history = histories[i];

                    GameObject row = ObjectPool.Spawn(ObjectPool.instance.startupPools[11].prefab, holderTransfer, Vector3.zero, Quaternion.identity);
                    row.transform.localScale = Vector3.one;
                    row.transform.localPosition = Vector3.zero;
                    HistoryItemScript item = row.GetComponent<HistoryItemScript>();
                    item.UpdateTransferInfor(history.CreateTime, history.Transaction, history.Amount, history.CurrentCash, history.Receiver);
                }
            }
            else
            {
                goNoData.SetActive(true);
            }
        }

        public void ShowChargingHistories(GameProtocol.PAY.ChargingHistory[] histories)
        {
            if (holderCharging.childCount > 0)
            {
                foreach (Transform row in holderCharging)
                {
                    Object.Destroy(row.gameObject);
                }
            }
            if (histories.Length > 0)
            {
                goNoData.SetActive(false);
                for (int i = 0; i < histories.Length; i++)
                {
                    GameProtocol.PAY.ChargingHistory history = histories[i];

                    GameObject row = ObjectPool.Spawn(ObjectPool.instance.startupPools[10].prefab, holderCharging, Vector3.zero, Quaternion.identity);
                    row.transform.localScale = Vector3.one;
                    row.transform.localPosition = Vector3.zero;
                    HistoryItemScript item = row.GetComponent<HistoryItemScript>();
                    item.UpdateChargingInfor(i + 1, history.CreateTime, history.Amount, history.Amount, history.Telco, history.NumberCard);
                }
            }
            else
            {
                goNoData.SetActive(true);
            }
        }
    }
}
