/*
 * Drives one reel column. Spin plays the rolling animation, and SetResult writes three sprites
 * into the column's three result images. ShowResult plays the stop animation and stores a
 * callback. AnimShowResultEnded calls that callback with the column's sibling index, so a caller
 * can tell which column finished.
 */
using System;
using GameProtocol.SLF;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    public class PokemonColumn : MonoBehaviour
    {
        [SerializeField]
        public Image imgResult1;

        [SerializeField]
        public Image imgResult2;

        [SerializeField]
        public Image imgResult3;

        private Animator animator;

        public Action<int> onAnimShowResultEnded;

        /// <summary>
        /// The animator is fetched here, so Spin and ShowResult work only after Start has run.
        /// </summary>
        private void Start()
        {
            animator = GetComponent<Animator>();
        }

        public void Spin()
        {
            animator.Play("AminColumnRoll");
        }

        /// <summary>
        /// Expects at least three sprites; they fill the result images in the column's
        /// top-to-bottom order.
        /// </summary>
        public void SetResult(Sprite[] sprites)
        {
            imgResult1.sprite = sprites[0];
            imgResult2.sprite = sprites[1];
            imgResult3.sprite = sprites[2];
        }

        public void ShowResult(Action<int> onAnimShowResultEnded = null)
        {
            // Passing null keeps the previously stored callback instead of clearing it.
            if (onAnimShowResultEnded != null)
            {
                this.onAnimShowResultEnded = onAnimShowResultEnded;
            }

            animator.Play("Column1ShowResult");
        }

        public void AnimShowResultEnded()
        {
            if (onAnimShowResultEnded != null)
            {
                onAnimShowResultEnded(transform.GetSiblingIndex());
            }
        }
    }
}
