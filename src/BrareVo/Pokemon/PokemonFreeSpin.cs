/*
 * Shows the free-spin count as "x" followed by the number and activates the popup. _AnimShowEnded,
 * a public hook, runs the stored callback and then hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    public class PokemonFreeSpin : MonoBehaviour
    {
        [SerializeField]
        private Text textNumberFreeSpin;

        private Action cbShowEnded;

        public void Show(int numberFreeSpin, Action cbShowEnded = null)
        {
            textNumberFreeSpin.text = $"x{numberFreeSpin}";
            
            gameObject.SetActive(true);

            this.cbShowEnded = cbShowEnded;
        }

        public void _AnimShowEnded()
        {
            if (cbShowEnded != null)
            {
                cbShowEnded.Invoke();
            }

            gameObject.SetActive(false);
        }
    }
}
