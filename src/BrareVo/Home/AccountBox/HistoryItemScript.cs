/*
 * Fills one history row's five text fields from one of three record kinds: exchange, transfer or
 * charging. Each field is written only if its Text reference is set, so a row prefab may leave any
 * of them out. HistoryViewScript calls the method that matches the pool the row came from.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace BrareVo.Home.AccountBox
{
    public class HistoryItemScript : MonoBehaviour
    {
        public Text txtSTT;
        public Text txtTime;
        public Text txtMoney;
        public Text txtName;
        public Text txtState;

        public void UpdateExchangeInfor(int index, string id, string cardNum, string seri, string time, long price, string state)
        {
            if (txtSTT)
            {
                txtSTT.text = index.ToString();
            }
            if (txtTime)
            {
                txtTime.text = time;
            }
            if (txtMoney)
            {
                // Amounts are written with MoneyHelper's absolute, unit-free format.
                txtMoney.text = MoneyHelper.FormatAbsoluteWithoutUnit(price);
            }
            if (txtName)
            {
                // Without a serial only the item id is shown. With one, the field takes three
                // lines: id, card number and serial.
                if (string.IsNullOrEmpty(seri))
                {
                    txtName.text = id;
                }
                else
                {
                    txtName.text = string.Format("{0}\nMã thẻ: {1}\nSeri: {2}", id, cardNum, seri);
                }
            }
            if (txtState)
            {
                txtState.text = state;
            }
        }

        public void UpdateTransferInfor(string datetime, long transactionId, long transferMoney, long transferFee, string receiver)
        {
            if (txtSTT)
            {
                // Shows the transaction id with a hash, so 1234 becomes "#1234", instead of a row
                // number.
                txtSTT.text = string.Format("#{0}", transactionId);
            }
            if (txtTime)
            {
                txtTime.text = datetime;
            }
            if (txtMoney)
            {
                txtMoney.text = MoneyHelper.FormatAbsoluteWithoutUnit(transferMoney);
            }
            if (txtName)
            {
                txtName.text = MoneyHelper.FormatAbsoluteWithoutUnit(transferFee);
            }
            if (txtState)
            {
                txtState.text = receiver;
            }
        }

        public void UpdateChargingInfor(int index, string datetime, long moneyNVD, long moneyKON, string telco, string cardNumber)
        {
            if (txtSTT)
            {
                txtSTT.text = index.ToString();
            }
            if (txtTime)
            {
                txtTime.text = datetime;
            }
            if (txtMoney)
            {
                txtMoney.text = MoneyHelper.FormatAbsoluteWithoutUnit(moneyNVD);
            }
            if (txtName)
            {
                txtName.text = MoneyHelper.FormatAbsoluteWithoutUnit(moneyKON);
            }
            if (txtState)
            {
                // Joins carrier and card number with a dash; for example, "A" and "123" give "A -
                // 123".
                txtState.text = string.Format("{0} - {1}", telco, cardNumber);
            }
        }
    }
}
