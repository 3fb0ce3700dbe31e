/*
 * Shows one telecom card with a dropdown of card amounts. UpdateItemInfor caches the telco id, the
 * amounts and the rate and rebuilds the options. A click turns the selected amount into a rounded
 * cost and calls ItemClickHandler with both.
 */
using CoUp.View;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace BrareVo.Home.ChargingBox
{
    public class ExchangeTelcomItem : MonoBehaviour
    {
        public delegate void ItemClick(string ItemId, int money, int price);
        public ItemClick ItemClickHandler;

        public UIButton btnExchange;

        public Image imgItem;

        public Dropdown dropdownMoney;

        [HideInInspector]
        public string cacheItemId;

        [HideInInspector]
        public int[] cacheMoneyPack;

        [HideInInspector]
        public float cacheRate;

        private void Start()
        {
            if (btnExchange)
            {
                btnExchange.onClick.AddListener(this.BtnExchangeClicked);
            }
        }

        /// <summary>
        /// moneyPackage needs at least one entry, because the caption reads moneyPackage[0] and an
        /// empty array throws.
        /// </summary>
        public void UpdateItemInfor(string itemId, int[] moneyPackage, float rate)
        {
            cacheRate = rate;
            cacheItemId = itemId;
            cacheMoneyPack = moneyPackage;
            
            LoadAssetBundle.LoadSpriteToAtlas(
                TagAssetBundle.Tag_UI.TAG_UI_HOME,
                TagAssetBundle.AtlasName.EXCHANGE_ATLAS,
                itemId,
                (sprite) => {
                    imgItem.sprite = sprite;
            });

            dropdownMoney.ClearOptions();

            for (int i = 0; i < moneyPackage.Length; i++)
            {
                dropdownMoney.options.Add(new Dropdown.OptionData(MoneyHelper.FormatAbsoluteWithoutUnit(moneyPackage[i])));
            }
            // Dropdown ignores a value equal to its current one, so the caption is also written
            // directly to show the first amount after the options change.
            dropdownMoney.value = 0;
            dropdownMoney.captionText.text = MoneyHelper.FormatAbsoluteWithoutUnit(moneyPackage[0]);
        }

        public void BtnExchangeClicked()
        {
            if (ItemClickHandler != null)
            {
                // round money*rate to long
                long price = (long)System.Math.Round(cacheMoneyPack[ dropdownMoney.value ] * cacheRate, 0);
                // The rounded cost goes into the money slot and the raw amount into the price
                // slot. For example, amount 50000 at rate 1.2 gives money 60000 and price 50000.
                // Math.Round rounds halves to even.
                ItemClickHandler(cacheItemId, (int)price, cacheMoneyPack[dropdownMoney.value]);
            }
        }
    }
}
