/*
 * Shows one ball that can be opened or closed. Open swaps in the open sprite and either shows the
 * given sprite or, when it is null, counts the text up from 0 to cash over one second. Close
 * restores the normal sprite and clears both the image and the text. IsOpen records which of the
 * two was called last.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    public class PokemonBall : MonoBehaviour
    {
        [SerializeField] private Sprite sprNormal;
        [SerializeField] private Sprite sprOpen;

        [SerializeField] private Image img;
        [SerializeField] private Image imgPokemon;
        [SerializeField] private Text text;

        [NonSerialized] public bool IsOpen = false;
        public void Open(long cash, Sprite sprite)
        {
            img.sprite = sprOpen;

            if (sprite != null)
            {
                imgPokemon.sprite = sprite;
                imgPokemon.gameObject.SetActive(true);
                text.gameObject.SetActive(false);
                text.text = string.Empty;
            }
            else
            {
                imgPokemon.sprite = null;
                imgPokemon.gameObject.SetActive(false);

                text.gameObject.SetActive(true);
                text.text = "0";

                // The tween runs on a float, so cash is converted and each step is formatted into
                // the text.
                DOTween.To(money =>
                {
                    text.text = Utils.formatNumber(money);
                }, 0, cash, 1);
            }
            IsOpen = true;
        }
        public void Close()
        {
            img.sprite = sprNormal;

            imgPokemon.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
            text.text = string.Empty;
            imgPokemon.sprite = null;
            IsOpen = false;
        }
    }
}
