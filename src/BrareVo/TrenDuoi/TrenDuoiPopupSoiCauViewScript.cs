using BrareVo.MiniPoker;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.TrenDuoi
{
    /// <summary>
    /// The trend (soi cầu) of the recent results: how many were Tài and Xỉu, and one column per run
    /// of the same side, oldest on the left ("T" Tài, "X" Xỉu). Each opening asks for them anew.
    /// </summary>
    public class TrenDuoiPopupSoiCauViewScript : PopupScript
    {
        [SerializeField] private Text textCountUp;
        [SerializeField] private Text textCountDown;
        [SerializeField] private Transform tfLayoutColumns;
        [SerializeField] private Text columnTemplate;

        protected override Interface.IController CreateController()
        {
            return new TrenDuoiPopupSoiCauController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            columnTemplate.gameObject.SetActive(false);
            RegisterUpdateEvent(Response_MBS1);
        }

        public new void Show(bool show)
        {
            base.Show(show);
            if (show)
            {
                Controller.OnHandleUIEvent("Request_MBS1");
            }
        }

        /// <summary>
        /// The results come newest first; 1 is Tài and anything else Xỉu, as in the game's row.
        /// </summary>
        private void Response_MBS1(params object[] param)
        {
            byte[] histories = (byte[])param[0];
            foreach (Transform column in tfLayoutColumns)
            {
                Destroy(column.gameObject);
            }

            int countUp = 0;
            Text lastColumn = null;
            for (int i = histories.Length - 1; i >= 0; i--)
            {
                string side = histories[i] == 1 ? "T" : "X";
                if (histories[i] == 1)
                {
                    countUp++;
                }
                // A new column starts whenever the side changes.
                if (lastColumn != null && lastColumn.text.EndsWith(side))
                {
                    lastColumn.text += "\n" + side;
                }
                else
                {
                    lastColumn = Instantiate(columnTemplate, tfLayoutColumns);
                    lastColumn.gameObject.SetActive(true);
                    lastColumn.text = side;
                }
            }

            textCountUp.text = countUp.ToString();
            textCountDown.text = (histories.Length - countUp).ToString();
        }
    }
}
