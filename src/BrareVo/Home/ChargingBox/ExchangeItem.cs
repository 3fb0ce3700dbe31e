/*
 * Shows one exchangeable item. UpdateItemInfor caches the id, name and price, loads a sprite named
 * by the id from the exchange atlas and fills the labels. A click hands the cached values to
 * ItemClickHandler, which ExchangeViewScript assigns after spawning the tile from a pool.
 */
using CoUp.View;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace BrareVo.Home.ChargingBox
{
    public class ExchangeItem : MonoBehaviour
    {
        public delegate void ItemClick(string ItemId, string ItemName, long ItemPrice);
        public ItemClick ItemClickHandler;

        public UIButton btnExchange;

        public Image imgItem;
        public Text txtName;
        public Text txtPrice;

        public long cacheItemPrice = 0;

        public string cacheItemId = string.Empty;

        public string cacheItemName = string.Empty;
		
		private void Start() 
        {
            if (btnExchange)
            {
                btnExchange.onClick.AddListener(this.BtnExchangeClicked);
            }		
		}

        public void UpdateItemInfor(string itemId, string name, long price)
        {
            cacheItemId = itemId;
            cacheItemName = name;
            cacheItemPrice = price;

            // The sprite is set inside the loader's callback, so the image changes whenever the
            // loader invokes it, not necessarily before this method returns.
            LoadAssetBundle.LoadSpriteToAtlas(
                TagAssetBundle.Tag_UI.TAG_UI_HOME,
                TagAssetBundle.AtlasName.EXCHANGE_ATLAS,
                itemId,
                (sprite) => {
                    imgItem.sprite = sprite;
            });

            txtName.text = name;
            txtPrice.text = MoneyHelper.FormatAbsoluteWithoutUnit(price);
        }

        public void BtnExchangeClicked()
        {
            if (ItemClickHandler != null)
            {
                // Passes the values cached by the last UpdateItemInfor call, not the label text.
                ItemClickHandler(cacheItemId, cacheItemName, cacheItemPrice);
            }
        }


    }
}
