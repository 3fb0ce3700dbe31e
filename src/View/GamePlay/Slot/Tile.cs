/*
 * Holds two slot-reel components. Tile restarts its Animator in a win or idle state. TileBlur
 * places a blurred tile vertically by sequence number, either at once or through a short DOTween
 * move.
 */
using UnityEngine;
using View.GamePlay.Slot;
using DG.Tweening;

namespace View.GamePlay.Slot
{
    public class Tile : MonoBehaviour
    {

        private Animator _animator;
        void Awake()
        {
            // An Animator must be on the same GameObject; otherwise _animator stays null and both
            // Play calls throw.
            _animator = GetComponent<Animator>();
        }

        public void ShowAnimWin()
        {
            // Layer 0 with normalized time 0f restarts the state from its beginning, even if it is
            // already playing.
            _animator.Play("AnimWinItem", 0, 0f);
        }

        public void ShowAnimIDLE()
        {
            _animator.Play("AnimNomarlItem", 0, 0f);
        }

    }

    public class TileBlur : MonoBehaviour
    {
        private Transform tf;
        public int idx = 0;
        public float height = 105;

        void Awake()
        {
            tf = transform;
        }

        /// <summary>
        /// Replaces the whole local position, so x and z become 0. With height 105, seq 3 places
        /// the tile at y 315.
        /// </summary>
        public void MoveTo(int seq)
        {
            tf.localPosition = Vector3.up * (seq * height);
        }

        /// <summary>
        /// Tweens only Y, linearly over 0.07 seconds, to -315 plus seq times height. With height
        /// 105, seq 3 ends at 0 and seq 0 ends at -315.
        /// </summary>
        public void TweenMoveTo(int seq)
        {
            transform.localPosition = tf.localPosition;
            Vector3 end = Vector3.up * (-315 + (seq * height));
            transform.DOLocalMoveY(end.y, 0.07f).SetEase(Ease.Linear);
        }

    }
}
