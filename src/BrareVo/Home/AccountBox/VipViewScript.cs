/*
 * A VIP panel. UpdateVipInfor fills the level, point total and icon from its arguments.
 * UpdateVipDetails writes each tier's threshold and name into its row and positions the progress
 * slider from the user's stored VIP_POINT. The exchange button is shown and wired only when
 * exchange is active for the user at Start.
 */
using CoUp.View;
using GameProtocol.ACC;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Home.AccountBox
{
    public class VipViewScript : MonoBehaviour
    {
        public Sprite[] IconVipSprites;
        public Transform[] listVip;
        public Image imgCurrentVip;
        public Text txtVipLevel;
        public Text txtVipPoint;
        public Slider progressVip;
        public UIButton btnExchange;

        private int cacheVipLevel;

        private void Start()
        {
            // Visibility follows IS_ACTIVE_EXCHANGE as read once at Start; later changes are not
            // picked up.
            btnExchange.gameObject.SetActive(AppConfig.ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE);
            
            if (AppConfig.ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE && btnExchange)
            {
                btnExchange.onClick.AddListener(BtnExchangeClicked);
            }
        }

        private void BtnExchangeClicked()
        {
            BrareVo.Home.ChargingBox.ChargingBoxInitializer.Instance.ShowPopupAndOpenExchange();
        }

        public void UpdateVipInfor(byte vip_level, int vip_point)
        {
            txtVipLevel.text = $"{vip_level}";
            txtVipPoint.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(vip_point);
            // The icon is indexed by level. A level at or beyond the sprite count keeps the
            // previous icon.
            if (vip_level < this.IconVipSprites.Length)
            {
                imgCurrentVip.sprite = IconVipSprites[vip_level];
            }

            cacheVipLevel = vip_level;
        }
        
        public void UpdateVipDetails(VipDetail[] vipDetails)
        {
            // The tier count must equal the row count exactly; otherwise nothing on the ladder is
            // updated.
            if (vipDetails.Length != listVip.Length) return;

            var pointsIntoTier = 0;
            var tierWidth = 0;
            var curIndex = 0;
            
            for (int i = 0; i < vipDetails.Length; i++)
            {
                // Rows are found by their child objects named "value" and "name".
                listVip[i].Find("value").GetComponent<Text>().text =
                    global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(vipDetails[i].MinVip);
                
                listVip[i].Find("name").GetComponent<Text>().text = vipDetails[i].VipName;

                // The loop keeps the last tier whose MinVip is at or below the user's points,
                // which is the highest tier reached when thresholds ascend.
                if (AppConfig.ClientConfig.UserInfo.VIP_POINT >= vipDetails[i].MinVip)
                {
                    curIndex = i;

                    pointsIntoTier = AppConfig.ClientConfig.UserInfo.VIP_POINT - vipDetails[i].MinVip;

                    // Every tier but the last measures its width to the next threshold; the top
                    // tier gets width 0.
                    if (i <= vipDetails.Length - 2)
                    {
                        tierWidth = vipDetails[i + 1].MinVip - vipDetails[i].MinVip;
                    }
                    else
                    {
                        tierWidth = 0;
                    }
                }
            }

            // Each tier gets an equal slice of the slider. Example: MinVip 0, 100, 300, 600 gives
            // delta 1/3. With 200 points, curIndex is 1, pointsIntoTier 100 and tierWidth 200, so
            // the value is 1/3 + 0.5 × 1/3 = 0.5.
            var delta = 1f / (vipDetails.Length - 1);
            var tierStart = curIndex * delta;
            // At zero points into a tier, such as exactly on a threshold, the slider sits at the
            // tier start and no division happens.
            if (pointsIntoTier > 0)
            {
                progressVip.value = tierStart + (pointsIntoTier / (float)tierWidth) * delta;
            }
            else progressVip.value = tierStart;
        }
    }
}
