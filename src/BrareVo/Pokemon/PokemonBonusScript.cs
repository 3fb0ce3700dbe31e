/*
 * Runs a timed bonus round in which the player taps balls to reveal prize amounts from a given
 * array. Show stores the amounts and callback, resets the counters and closes every ball. It then
 * scales the effect image in over 0.3s and, 1.5s later, shows the ball container and starts a
 * 20-second countdown. Each tap reveals the next amount in array order, and after the last one the
 * round is dismissed 1.5s later. If time runs out first, the total becomes the sum of all amounts
 * before dismissing. A non-null cbFinished marks a round still open.
 */
using System;
using System.Collections;
using CoreBase;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using GameProtocol;
using GameProtocol.ACC;
using GameProtocol.SLF;
using Interface;
using Network;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BrareVo.Pokemon
{
    public class PokemonBonusScript : ViewScript
    {
        [SerializeField]
        private Button btnBack;

        [SerializeField]
        private Image backgroundColor;

        [SerializeField]
        private Transform container;

        [SerializeField]
        private Image imgEffect;

        [SerializeField]
        private Transform btnBalls;

        [SerializeField]
        private Sprite[] sprPokemons;

        [SerializeField]
        private Text textTimeLeft;
        [SerializeField]
        private Text textBallNumberLeft;
        [SerializeField]
        private Text textTotalCash;
        
        /// <summary>
        /// Non-null while a round is open; Dismiss invokes and clears it, and the delayed callbacks
        /// and the countdown check it so they do nothing once the round has closed.
        /// </summary>
        private Action cbFinished;

        private Coroutine coroutineCountDown;

        /// <summary>
        /// Index of the next amount to reveal, which is also how many amounts have been revealed;
        /// reaching dataBonus.Length stops further taps.
        /// </summary>
        private int curNumber = 0;
        private long[] dataBonus;
        private long cashOpen = 0;
        
        protected override Interface.IController CreateController()
        {
            return null;
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

            for (int i = 0; i < btnBalls.childCount; i++)
            {
                var tfBall = btnBalls.GetChild(i);
                var ball = tfBall.GetComponent<PokemonBall>();
                // Each listener captures its own ball, but the amount shown comes from
                // dataBonus[curNumber], so the n-th tap reveals the n-th amount whichever ball is
                // pressed. With {100, 50}, the first tap shows 100 with total 100, the second
                // shows 50 with total 150.
                tfBall.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Ignores taps once every amount is out, including after the countdown forces
                    // curNumber to the array length.
                    if (curNumber >= dataBonus.Length)
                        return;
                    
                    if(ball.IsOpen)
                        return;
                    
                    ball.Open(dataBonus[curNumber], null);
                    cashOpen += dataBonus[curNumber];
                    curNumber++;
                    textBallNumberLeft.text = "SỐ BÓNG CÒN LẠI: " + (dataBonus.Length - curNumber);
                    textTotalCash.text = $"Tổng nhận: {Utils.formatNumber(cashOpen)}";

                    if (curNumber == dataBonus.Length)
                    {
                        Utils.delayTime(this, 1.5f, () =>
                        {
                            // If back or the timeout already closed the round, the callback is
                            // null and Dismiss is not repeated.
                            if(cbFinished != null)
                                Dismiss();
                        });
                    }
                });
            }
            
            AddButtonListener();
        }

        private void AddButtonListener()
        {
            btnBack.onClick.AddListener(BtnBackClicked);
        }

        private void BtnBackClicked()
        {
            Dismiss();
        }

        public void Show(long[] dataBonus, Action cbFinished = null)
        {
            this.dataBonus = dataBonus;
            this.cbFinished = cbFinished;

            backgroundColor.gameObject.SetActive(true);
            imgEffect.gameObject.SetActive(true);
            // Starts at zero scale so the DOScale below grows it to full size.
            imgEffect.transform.localScale = Vector3.zero;

            container.gameObject.SetActive(false);

            // Stops a countdown left from an earlier round so it cannot sum and dismiss this one.
            if (coroutineCountDown != null)
            {
                StopCoroutine(coroutineCountDown);
            }

            imgEffect.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                Utils.delayTime(this, 1.5f, () =>
                {
                    // A round already closed by back during the effect shows no balls.
                    if (this.cbFinished == null)
                        return;

                    container.gameObject.SetActive(true);

                    coroutineCountDown = StartCoroutine(CountDown(20));
                });
            });

            textBallNumberLeft.text = "SỐ BÓNG CÒN LẠI: " + dataBonus.Length;
            textTotalCash.text = $"Tổng nhận: {0}";

            // Counters reset here, before any tap can reach a ball, because the balls only become
            // visible after the 1.8s intro.
            curNumber = 0;
            cashOpen = 0;
            
            foreach (Transform child in btnBalls)
            {
                child.GetComponent<PokemonBall>().Close();
            }
        }

        private void Dismiss()
        {
            container.gameObject.SetActive(false);
            backgroundColor.gameObject.SetActive(false);
            imgEffect.gameObject.SetActive(false);

            if (cbFinished != null)
            {
                cbFinished.Invoke();
                cbFinished = null;
            }
        }

        /// <summary>
        /// Shows the starting time, then repeatedly decrements, waits one real-time second
        /// (unaffected by Time.timeScale) and redraws. With 20 this shows 20, then 19 one second
        /// later, down to 0 after 20 seconds.
        /// </summary>
        IEnumerator CountDown(int time)
        {
            textTimeLeft.text = "Thời gian còn lại: " + Utils.GetFormattedTime(time);

            while (time > 0)
            {
                time--;
                yield return new WaitForSecondsRealtime(1);
                textTimeLeft.text = "Thời gian còn lại: " + Utils.GetFormattedTime(time);
            }
            
            // Only for a still-open round: marks every amount as revealed so taps are ignored,
            // shows the total of all amounts, waits 1.5s and closes. With {100, 50} and one tap
            // made, the total jumps from 100 to 150.
            if (cbFinished != null)
            {
                curNumber = dataBonus.Length;
                cashOpen = 0;
                for (int i = 0; i < dataBonus.Length; i++)
                {
                    cashOpen += dataBonus[i];
                }
                textTotalCash.text = $"Tổng nhận: {Utils.formatNumber(cashOpen)}";
                yield return new WaitForSecondsRealtime(1.5f);
                Dismiss();
            }
            
            yield return null;
        }
    }
}
