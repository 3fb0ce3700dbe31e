/*
 * Shows and hides one reel's blurred tiles and runs their movement loop. The stored coroutine
 * handle is the state both public methods share: ShowAnimationSpin stops any running loop before
 * starting a new one, and ShowAnimationStopSpin stops the loop and clears the handle.
 */
using System.Collections;
using UnityEngine;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// The blurred strip of one reel while it spins: its tiles drop by three rows every 0.07 s
    /// until the reel stops.
    /// </summary>
    public class SlotAngryBirdColumnSpinView : MonoBehaviour
    {
        [SerializeField] private TileBlur[] tiles;

        private Coroutine coroutineSpin;

        public void ShowAnimationSpin()
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i].gameObject.SetActive(true);
            }
            // Stopping the previous loop keeps two loops from moving the same tiles when a spin
            // starts again before a stop.
            if (coroutineSpin != null)
                StopCoroutine(coroutineSpin);
            coroutineSpin = StartCoroutine(IESpin());
        }

        public void ShowAnimationStopSpin()
        {
            if (coroutineSpin != null)
                StopCoroutine(coroutineSpin);
            coroutineSpin = null;
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i].gameObject.SetActive(false);
            }
        }

        private IEnumerator IESpin()
        {
            // The loop never ends on its own; only StopCoroutine in the two public methods ends
            // it.
            while (true)
            {
                for (int i = 0; i < tiles.Length; i++)
                {
                    tiles[i].MoveTo(i);
                    tiles[i].TweenMoveTo(i);
                }
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.07f));
            }
        }
    }
}
