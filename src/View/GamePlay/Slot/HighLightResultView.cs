using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// The win display over the reels: the 27 line marks (line id - 1), the amount of a normal
    /// win and the big win, mega win and jackpot (NoHu) effects. The idle effect plays while none
    /// of these shows.
    /// </summary>
    public class HighLightResultView : MonoBehaviour
    {
        [SerializeField] private GameObject[] lines;
        [SerializeField] private GameObject effectIDLE;
        [SerializeField] private GameObject effectWinNomarl;
        [SerializeField] private GameObject effectBigWin;
        [SerializeField] private GameObject effectMegaWin;
        [SerializeField] private GameObject effectNoHu;

        private Text txtWinNomarl, txtBigWin, txtMegaWin, txtNoHu;
        private Coroutine coroutineEffect;

        /// <summary>
        /// How long the big win, mega win and jackpot effects stay before the idle effect returns.
        /// </summary>
        private float TIME_BIG_EFFECT = 3f;
        private float TIME_NOHU_EFFECT = 4f;

        private void Awake()
        {
            txtWinNomarl = effectWinNomarl.transform.Find("TextMoney").GetComponent<Text>();
            txtBigWin = effectBigWin.transform.Find("TextMoney").GetComponent<Text>();
            txtMegaWin = effectMegaWin.transform.Find("TextMoney").GetComponent<Text>();
            txtNoHu = effectNoHu.transform.Find("TextMoney").GetComponent<Text>();
            HideAllLine();
            ShowEffectIDLE();
        }

        /// <summary>
        /// Also hides the normal win amount, which belongs to the lines shown.
        /// </summary>
        public void HideAllLine()
        {
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].SetActive(false);
            }
            effectWinNomarl.SetActive(false);
        }

        public void ShowOneLine(int index)
        {
            lines[index].SetActive(true);
        }

        public void ShowEffectIDLE()
        {
            if (coroutineEffect != null)
                StopCoroutine(coroutineEffect);
            effectBigWin.SetActive(false);
            effectMegaWin.SetActive(false);
            effectNoHu.SetActive(false);
            effectIDLE.SetActive(true);
        }

        public void UpdateMoneyWinNomarl(long money)
        {
            txtWinNomarl.text = MoneyHelper.FormatNumberAbsolute(money);
        }

        public void ShowEffectWinNomarl()
        {
            effectWinNomarl.SetActive(true);
        }

        public void UpdateMoneyBigWin(long money)
        {
            txtBigWin.text = MoneyHelper.FormatNumberAbsolute(money);
        }

        public void ShowEffectBigWin()
        {
            ShowEffect(effectBigWin, TIME_BIG_EFFECT);
        }

        public void UpdateMoneyMegawin(long money)
        {
            txtMegaWin.text = MoneyHelper.FormatNumberAbsolute(money);
        }

        public void ShowEffectMegaWin()
        {
            ShowEffect(effectMegaWin, TIME_BIG_EFFECT);
        }

        public void UpdateMoneyNoHu(long money)
        {
            txtNoHu.text = MoneyHelper.FormatNumberAbsolute(money);
        }

        public void ShowEffectNoHu()
        {
            ShowEffect(effectNoHu, TIME_NOHU_EFFECT);
        }

        private void ShowEffect(GameObject effect, float time)
        {
            ShowEffectIDLE();
            effectIDLE.SetActive(false);
            effect.SetActive(true);
            coroutineEffect = StartCoroutine(IEHideEffect(time));
        }

        private IEnumerator IEHideEffect(float time)
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(time));
            coroutineEffect = null;
            ShowEffectIDLE();
        }
    }
}
