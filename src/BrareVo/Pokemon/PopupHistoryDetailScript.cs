using System.Collections.Generic;
using DG.Tweening;
using GameProtocol.SLF;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    /// <summary>
    /// One spin in detail: its session, time and stakes, the reels it stopped on and what each
    /// winning line paid. imgResults holds the 15 cells reel by reel (reel × 3 + row).
    /// </summary>
    public class PopupHistoryDetailScript : MonoBehaviour
    {
        [SerializeField] private Button btnClose;
        [SerializeField] private Text textSession;
        [SerializeField] private Text textTime;
        [SerializeField] private Text textBet;
        [SerializeField] private Text textTotalBet;
        [SerializeField] private Text textWin;
        [SerializeField] private Text textWinLines;
        [SerializeField] private List<Image> imgResults;
        [SerializeField] private List<Sprite> sprResults;

        private float TIME_SHOW_UP = 0.35f;

        private void Awake()
        {
            // Hidden until a row's detail button shows it.
            transform.localScale = Vector3.zero;
        }

        private void Start()
        {
            btnClose.onClick.AddListener(() =>
            {
                transform.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack);
            });
        }

        public void Show(Slot5History history)
        {
            textSession.text = $"#{history.GameSession}";
            textTime.text = $"{history.CreateTime}";
            textBet.text = Utils.formatNumber(history.Blind);
            textTotalBet.text = Utils.formatNumber(history.TotalBet);
            textWin.text = Utils.formatNumber(history.WinCash);

            for (int i = 0; i < imgResults.Count && i < history.MainSlots.Length * 3; i++)
            {
                // Symbol ids are 1-based, as in the spin.
                imgResults[i].sprite = sprResults[history.MainSlots[i / 3][i % 3] - 1];
            }

            textWinLines.text = string.Join("\n", System.Array.ConvertAll(history.WinLines, winLine => $"Dòng {winLine.Index}: {Utils.formatNumber(winLine.WinCash)}"));

            transform.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack);
        }
    }
}
