/*
 * Controls one reel column of the mini poker machine through its Animator. Spin and ShowResult
 * play named states, SetResult puts the final card sprite in place, and ResetUI restores the
 * default card and the idle state. AnimShowedResult reports the column's sibling index to the
 * registered callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.MiniPoker
{
    public class MinipokerColumn : MonoBehaviour
    {
        public delegate void OnColumnShowedResult(int idx);

        [SerializeField] private Sprite sprCardDefault;

        public OnColumnShowedResult onColumnShowedResult;

        [SerializeField] private Image imgResult;
        private Animator animator;

        private void Start()
        {
            // The animator is fetched in Start, so calling Spin or ShowResult before then throws.
            // ResetUI checks for the animator instead.
            animator = GetComponent<Animator>();
        }

        public void Spin()
        {
            animator.Play("AminColumnSpin");
        }

        public void SetResult(Sprite sprite)
        {
            imgResult.sprite = sprite;
        }

        public void ShowResult()
        {
            animator.Play("AminColumnShowResult");
        }

        public void AnimShowedResult()
        {
            // The column index is its position among its siblings, so reordering the columns in
            // the hierarchy changes the index reported.
            if (onColumnShowedResult != null) onColumnShowedResult.Invoke(transform.GetSiblingIndex());
        }

        public void ResetUI()
        {
            SetResult(sprCardDefault);
            if (animator) animator.Play("Idle");
        }
    }
}
