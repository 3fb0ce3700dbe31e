/*
 * Shows a big-win popup for an amount. Show stores the amount and an optional callback, then
 * activates the popup. Nothing in this class calls _AnimShowText or _AnimEnded; they are public
 * hooks run after Show. The first counts the text up from 0 to the amount over one second. The
 * second runs the callback once and hides the popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    public class PokemonBigWin : MonoBehaviour
    {
        [SerializeField]
        private Text textCash;

        private long winCash;
        private Action finished;

        public void Show(long winCash, Action finished = null)
        {
            this.winCash = winCash;
            this.finished = finished;
            gameObject.SetActive(true);
        }

        public void _AnimShowText()
        {
            textCash.gameObject.SetActive(true);
            
            DOTween.To(delegate(float money)
            {
                textCash.text = Utils.formatNumber(money);
            }, 0f, winCash, 1f);
        }

        public void _AnimEnded()
        {
            if (finished != null)
            {
                finished.Invoke();
                finished = null;
            }

            Hidden();
        }

        /// <summary>
        /// Clears the amount and callback so the next Show starts fresh, and hides the text again
        /// so only _AnimShowText makes it visible.
        /// </summary>
        private void Hidden()
        {
            winCash = 0;
            finished = null;
            textCash.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
