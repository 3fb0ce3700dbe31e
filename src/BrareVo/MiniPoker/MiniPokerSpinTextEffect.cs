/*
 * Shows the spent bet as a minus-prefixed formatted amount by activating its object; AnimEnded,
 * called from outside this class, hides it again and runs the optional callback passed to Show.
 */
using Base.Utils;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.MiniPoker
{
    public class MiniPokerSpinTextEffect : MonoBehaviour
    {
        private Action onEnded;

        public void Show(long cash, Action onEnded = null)
        {
            this.onEnded = onEnded;
            GetComponent<Text>().text = "-" + Utils.formatNumber(cash);
            gameObject.SetActive(true);
        }

        public void AnimEnded()
        {
            gameObject.SetActive(false);

            if (onEnded != null)
            {
                onEnded();
            }
        }
    }
}
