/*
 * Fills one row of a top-winners list from a TopGame record. Time, nickname and description are
 * shown as given, and the blind and win amounts go through Utils.formatNumber.
 */
using GameProtocol.SLT;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo
{
    public class ItemVinhDanhScript : MonoBehaviour
    {
        [SerializeField] private Text textTime;
        [SerializeField] private Text textAccount;
        [SerializeField] private Text textBlind;
        [SerializeField] private Text textWin;
        [SerializeField] private Text textDesc;

        public void SetData(TopGame data)
        {
            textTime.text = data.CreateTime;
            textAccount.text = data.Nickname;
            textBlind.text = Utils.formatNumber(data.Blind);
            textWin.text = Utils.formatNumber(data.WinCash);
            textDesc.text = data.Description;
        }
    }
}
