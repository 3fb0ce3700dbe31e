/*
 * Drives the dealer and dice Animators under the Background child to play the bowl shaking and the
 * reveal as two timed coroutines that callers yield on to wait for the full sequence.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace View.GamePlay.TaiXiu
{
    public class BackgroundAnimation : MonoBehaviour
    {
        Animator _AnimDealer;
        Animator _AnimDice;


        private void Awake()
        {
            // Both paths must exist and carry an Animator, or Awake throws.
            _AnimDealer = transform.Find("Background/Dealer").GetComponent<Animator>();
            _AnimDice = transform.Find("Background/Dices").GetComponent<Animator>();
        }

        public IEnumerator AnimationXocDia()
        {
            // Play with layer 0 and normalized time 0 restarts each state from its first frame
            // even if it is already playing.
            _AnimDice.Play("AnimDiceMoToLeft", 0, 0);
            // The waits add up to 2.25 seconds: 0.3 + 0.5 + 0.5 + 0.5 + 0.45, with the shake sound
            // played twice in the middle.
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.3f));
            _AnimDealer.Play("AnimDealerXocDia", 0, 0);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
            _AnimDealer.Play("DealerXocDia", 0, 0);
            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.TaiXiu_shake);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.TaiXiu_shake);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
            _AnimDealer.Play("AnimDealerMoToTop", 0, 0);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.45f));
            _AnimDice.Play("AnimDiceMoToRight", 0, 0);
        }

        public IEnumerator AnimOpenDice()
        {
            _AnimDice.Play("AnimDiceMoToCenter", 0, 0);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
            AppConfig.ClientConfig.Sound.PlaySound(AppConfig.ClientConfig.Sound.SoundId.TaiXiu_OpenBowl);
            // The whole reveal takes 5.5 seconds, most of it this 4.5 second hold while the bowl
            // is open.
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(4.5f));
            _AnimDice.Play("AnimDiceMoToBegin", 0, 0);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
        }
    }
}
