/*
 * Lets the player choose which telco to send an SMS package through, then opens the device's SMS
 * composer with a prefilled message. SetData fills the telco buttons and selects the first one,
 * ShowPopup animates the popup open or closed, and submit looks up the send number and code for
 * the chosen telco.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoUp.View;

namespace BrareVo.Home.ChargingBox
{
    public class SmsSelectTelcoScript : MonoBehaviour
    {
        [SerializeField] Button bgHide;
        [SerializeField] Transform container;

        [SerializeField] Button[] listTelco;
        [SerializeField] UIButton btnSubmit;
        [SerializeField] UIButton btnCancel;

        /// <summary>
        /// Indexes both listTelco and cacheSmsPackage.Telcos. It is set only in
        /// OnSelectTelcoClicked.
        /// </summary>
        int selectedIndex;
        GameProtocol.PAY.SmsPackage cacheSmsPackage;
        GameProtocol.PAY.SmsDetail[] cacheSmsDetail;

        void Start()
        {

            if (btnSubmit)
            {
                btnSubmit.onClick.AddListener(BtnSubmitClicked);
            }

            if (btnCancel)
            {
                btnCancel.onClick.AddListener(BtnCancelClicked);
            }

            for (int i = 0; i < listTelco.Length; i++)
            {
                if (listTelco[i])
                {
                    // The index is copied to a local because the for-loop variable is shared
                    // across iterations. Without the copy, every lambda would see
                    // listTelco.Length.
                    int index = i;
                    listTelco[i].onClick.AddListener(() => OnSelectTelcoClicked(index));
                }
            }
        }

        public void SetData(GameProtocol.PAY.SmsPackage smsPackage, GameProtocol.PAY.SmsDetail[] smsDetail)
        {
            cacheSmsPackage = smsPackage;
            cacheSmsDetail = smsDetail;

            for (int i = 0; i < listTelco.Length; i++)
            {
                // Shows one button per telco name, up to listTelco.Length, and ignores names
                // beyond the number of buttons. Each button needs a child named Name that has a
                // Text component.
                if (i < smsPackage.Telcos.Count())
                {
                    listTelco[i].transform.Find("Name").GetComponent<Text>().text = smsPackage.Telcos[i];
                    listTelco[i].gameObject.SetActive(true);
                }
                else
                {
                    listTelco[i].gameObject.SetActive(false);
                }
            }

            // Selecting index 0 each time means a new package never keeps the previous choice.
            OnSelectTelcoClicked(0);
        }

        /// <summary>
        /// Show and hide popup
        /// </summary>
        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                // DOTween scales the container over 0.2 seconds, and bgHide is switched only when
                // the tween completes.
                container.DOScale(Vector3.one, 0.2f).OnComplete(() => { bgHide.gameObject.SetActive(true); });
            }
            else
            {
                container.DOScale(Vector3.zero, 0.2f).OnComplete(() => { bgHide.gameObject.SetActive(false); });
            }
        }

        void BtnSubmitClicked()
        {
            // For example, with Sendnumber N, Code C, package P and user U, the URL is
            // sms:N?body=C P U. If there is no SmsDetail for the telco name, nothing opens.
            string telName = cacheSmsPackage.Telcos[selectedIndex];
            GameProtocol.PAY.SmsDetail smsDetail = cacheSmsDetail.Where(x => x.Telco == telName).FirstOrDefault();

            if (smsDetail != null)
            {
                string actionString = string.Format(@"sms:{0}?body={1} {2} {3}", smsDetail.Sendnumber, smsDetail.Code, cacheSmsPackage.PakageId, AppConfig.ClientConfig.UserInfo.USER_ID);
                Application.OpenURL(actionString);
            }
        }

        void BtnCancelClicked()
        {
            ShowPopup(false);
            // Resets to the first telco so the next opening starts there.
            OnSelectTelcoClicked(0);
        }

        /// <summary>
        /// Each telco button needs a child named iconSelected, and only the chosen button shows it.
        /// An index outside the list clears every icon and leaves selectedIndex unchanged.
        /// </summary>
        void OnSelectTelcoClicked(int index)
        {
            for (int i = 0; i < listTelco.Length; i++)
            {
                if (i == index)
                {
                    listTelco[i].transform.Find("iconSelected").gameObject.SetActive(true);
                    selectedIndex = index;
                }
                else
                {
                    listTelco[i].transform.Find("iconSelected").gameObject.SetActive(false);
                }
            }
        }
    }
}
