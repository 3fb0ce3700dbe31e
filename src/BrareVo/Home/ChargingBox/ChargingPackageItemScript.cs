/*
 * Shows one purchasable package row: UpdateInfor stores the package id and fills both labels, and
 * a click on the charging button passes that stored id to the assigned handler.
 */
using AssetBundles;
using UnityEngine;
using CoUp.View;
using UnityEngine.UI;
using Utilites;

namespace BrareVo.Home.ChargingBox
{
    public class ChargingPackageItemScript : MonoBehaviour
    {
        public delegate void ItemClick(string itemId);

        /// <summary>
        /// A plain delegate field, so assigning replaces any earlier handler, and with no handler a
        /// click does nothing.
        /// </summary>
        public ItemClick ItemClickHandler;

        public Text txtKon;
        public Text txtVnd;
        public UIButton btnCharging;

        string itemId = string.Empty;

        // Use this for initialization
        void Start()
        {
            if (btnCharging)
            {
                btnCharging.onClick.AddListener(BtnChargingClicked);
            }
        }

        public void UpdateInfor(string id, string kon, long vnd)
        {
            itemId = id;
            txtKon.text = kon;
            // Only the vnd amount is formatted; kon is shown exactly as given.
            txtVnd.text = MoneyHelper.FormatAbsoluteWithoutUnit(vnd);
        }

        private void BtnChargingClicked()
        {
            if (ItemClickHandler != null)
            {
                ItemClickHandler(itemId);
            }
        }
    }
}
