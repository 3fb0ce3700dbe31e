/*
 * Scrolls this object left along a 20-second track at 768 units per second, placing it by elapsed
 * time and tweening it to the end; SET_TIMER supplies the remaining seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace View.GamePlay.DuaCho
{
    public class CameraControl : MonoBehaviour
    {
        private float TIMER = 20f;

        private void Awake() { }

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(Random.Range(1, 2));
        }

        public float SET_TIMER
        {
            set { TIMER = value; }
        }

        public void SetBackground()
        {
            if (TIMER < 20f)
            {
                // With 15 seconds left, x = -3840, which is five seconds of travel.
                var x = -(768f * (20f - TIMER));
                transform.localPosition = new Vector3(x, 0, 0);
            }
            else
            {
                transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        public void RollRacingTrack()
        {
            if (TIMER <= 0) return;
            // A linear move to -15360 over the remaining seconds keeps the 768-per-second rate.
            transform.DOLocalMoveX(-(768f * 20f), TIMER).OnComplete(() => { }).SetEase(Ease.Linear)
                .WaitForCompletion();
        }

        private void OnDisable()
        {
            // Stops tweens on this transform when the object is disabled.
            transform.DOKill();
        }
    }
}
