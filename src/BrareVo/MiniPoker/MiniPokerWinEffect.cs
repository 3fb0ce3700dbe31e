/*
 * Shows the win banner for a poker rank. Show maps the rank to a sprite in sprEffects, fills the
 * "+" amount text and activates the object, and AnimShowed later hides it and runs the stored
 * callback. A rank with no banner runs the callback at once, so the callback runs either right
 * away or from AnimShowed.
 */
using Base.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.MiniPoker
{
    public class MiniPokerWinEffect : MonoBehaviour
    {
        public enum RankDefine
        {
            HIGHT_CARD,
            ONE_PAIR,
            TWO_PAIR,
            THREE_OF_AKIND,
            STRAIGHT,
            FLUSH,
            FULL_HOUSE,
            FOUR_OF_AKIND,
            ROYAL_FLUSH,
            LOW_ROYAL_FLUSH,
            HIGHT_ROYAL_FLUSH,
        }

        public delegate void OnShowed();
        private OnShowed onShowed;

        [SerializeField] private Sprite[] sprEffects;
        public void Show(RankDefine rank, long winCash, OnShowed onShowed)
        {
            // Each rank from ONE_PAIR up uses the sprite one below its enum value: ONE_PAIR (1)
            // uses sprEffects[0] and HIGHT_ROYAL_FLUSH (10) uses sprEffects[9], so covering all
            // ten ranks needs ten sprites. HIGHT_CARD and any value without a case keep -1.
            int idx = -1;
            switch (rank)
            {
                case RankDefine.HIGHT_CARD:
                    idx = -1;
                    break;
                case RankDefine.ONE_PAIR:
                    idx = 0;
                    break;
                case RankDefine.TWO_PAIR:
                    idx = 1;
                    break;
                case RankDefine.THREE_OF_AKIND:
                    idx = 2;
                    break;
                case RankDefine.STRAIGHT:
                    idx = 3;
                    break;
                case RankDefine.FLUSH:
                    idx = 4;
                    break;
                case RankDefine.FULL_HOUSE:
                    idx = 5;
                    break;
                case RankDefine.FOUR_OF_AKIND:
                    idx = 6;
                    break;
                case RankDefine.ROYAL_FLUSH:
                    idx = 7;
                    break;
                case RankDefine.LOW_ROYAL_FLUSH:
                    idx = 8;
                    break;
                case RankDefine.HIGHT_ROYAL_FLUSH:
                    idx = 9;
                    break;
            }

            // Stored before the branch because AnimShowed reads it after the banner's animation
            // ends.
            this.onShowed = onShowed;
            if (idx >= 0)
            {
                transform.Find("Text").GetComponent<Text>().text = "+" + Utils.formatNumber(winCash);
                transform.Find("Image").GetComponent<Image>().sprite = sprEffects[idx];
                gameObject.SetActive(true);
            }
            else if (this.onShowed != null)
            {
                this.onShowed();
            }
        }

        public void AnimShowed()
        {
            gameObject.SetActive(false);
            if (onShowed != null)
            {
                onShowed();
            }
        }
    }
}
