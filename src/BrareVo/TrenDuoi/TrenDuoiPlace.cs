/*
 * Drives one dice-result area through the statuses given to UpdatePlace. Status 1 counts down to
 * the result. Status 2 hides everything, shows a toast, and plays a reveal animation two seconds
 * later while the next-round countdown runs. Status 3 shows the dice, counts down to the next
 * round and opens the cover. When the reveal animation ends, _AnimShowResultEnded fills in the
 * dice; when IsNanEnable is true it shows the draggable cover, and otherwise it plays the win
 * animation. One coroutine slot holds the running countdown, and the stored Data is read later by
 * the cover's open listener.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiPlace : MonoBehaviour
    {
        [Header("Text")]
        [SerializeField]
        private Text textTimeCountDown;
        [SerializeField]
        private Text textNumber;
        [SerializeField]
        private Text textTimeLeftNewTurn;
        [Header("Image")]
        [SerializeField]
        private Image imgNumber;
        [SerializeField]
        private Image imgTextTime;
        [SerializeField]
        private Image imgUp;
        [SerializeField]
        private Image imgDown;
        [SerializeField]
        private Image imgAnimate;
        [Header("Transform")]
        [SerializeField]
        private Transform tfResultDices;
        [SerializeField]
        private TrenDuoiBowl bowl;
        [Header("Sprite")]
        [SerializeField]
        private Sprite[] sprDice1;
        [SerializeField]
        private Sprite[] sprDice2;
        [SerializeField]
        private Sprite[] sprDice3;
        [Header("")]
        [SerializeField]
        private TrenDuoiToast toast;

        /// <summary>
        /// Only one countdown runs at a time; each method that starts one first stops the one held
        /// here.
        /// </summary>
        Coroutine coroutineCountDown;

        public Action onTimeLeftShowResultEnded;
        public Action onTimeLeftNewTurnEnded;
        public Action onAnimShowResultEnded;

        public class Data
        {
            public int status;
            public byte[] dices; //ket qua
            /// <summary>
            /// The code treats any value other than 0 as a down win.
            /// </summary>
            public int win; //0.up win, 1.down win
            public long time;
        };

        Data data;

        private System.Collections.Generic.List<Sprite[]> sprDices = new System.Collections.Generic.List<Sprite[]>();

        private void Start()
        {
            // Order matters: SetResult takes the sprite set for die i from entry i, so a result
            // can hold at most three dice.
            sprDices.Add(sprDice1);
            sprDices.Add(sprDice2);
            sprDices.Add(sprDice3);

            imgAnimate.GetComponent<TrenDuoiAnimateListener>().onEnded = _AnimShowResultEnded;

            // Registered once; when the cover opens, it shows the sum and turns on the winning
            // side's animator, using the Data stored by the latest UpdatePlace.
            bowl.AddOpenBowlListener(this, delegate ()
            {
                imgNumber.gameObject.SetActive(true);
                if (data.win == 0)
                {
                    imgUp.GetComponent<Animator>().enabled = true;
                }
                else
                {
                    imgDown.GetComponent<Animator>().enabled = true;
                }
            });
        }

        /// <summary>
        /// Hides the cover, dice and sum and resets both side images, then shows the reveal
        /// animation after 2 seconds; the next-round countdown starts at once, so timeLeft also
        /// runs during the toast and animation.
        /// </summary>
        void ShowResult(long timeLeft)
        {
            bowl.Hidden();

            tfResultDices.gameObject.SetActive(false);
            imgTextTime.gameObject.SetActive(false);
            imgNumber.gameObject.SetActive(false);
            textTimeCountDown.gameObject.SetActive(false);
            imgUp.transform.localScale = Vector3.one;
            imgUp.color = Color.white;
            imgDown.transform.localScale = Vector3.one;
            imgDown.color = Color.white;
            imgUp.GetComponent<Animator>().enabled = false;
            imgDown.GetComponent<Animator>().enabled = false;

            toast.Show("Trả tiền cân kèo.");
            Utils.delayTime(this, 2, delegate ()
            {
                imgAnimate.gameObject.SetActive(true);
            });

            if (coroutineCountDown != null)
            {
                StopCoroutine(coroutineCountDown);
            }
            coroutineCountDown = StartCoroutine(_CountDownTimeLeftNewTurn(timeLeft, onTimeLeftNewTurnEnded));
        }

        void SetResult(byte[] dices)
        {
            int sum = 0;
            for (int i = 0; i < dices.Length; i++)
            {
                // Dice values are 1-based: value v picks sprite v-1 of that die's set, so dice {2,
                // 5, 6} use sprites 1, 4 and 5 and give the sum 13.
                tfResultDices.GetChild(i).GetComponent<Image>().sprite = sprDices[i][dices[i] - 1];
                sum += dices[i];
            }
            textNumber.text = sum.ToString();
        }

        /// <summary>
        /// With the default -1, the display is only reset to its counting state and no countdown
        /// starts.
        /// </summary>
        void CountDownTimeLeftShowResult(long timeLeft = -1)
        {
            bowl.Hidden();

            imgUp.GetComponent<Animator>().enabled = false;
            imgUp.transform.localScale = Vector3.one;
            imgUp.color = Color.white;
            imgDown.GetComponent<Animator>().enabled = false;
            imgDown.transform.localScale = Vector3.one;
            imgDown.color = Color.white;

            tfResultDices.gameObject.SetActive(false);
            imgTextTime.gameObject.SetActive(false);
            imgNumber.gameObject.SetActive(false);
            imgAnimate.gameObject.SetActive(false);
            textTimeCountDown.gameObject.SetActive(true);

            if (timeLeft >= 0)
            {
                if (coroutineCountDown != null)
                {
                    StopCoroutine(coroutineCountDown);
                }
                coroutineCountDown = StartCoroutine(_CountDown(new Text[] { textTimeCountDown }, timeLeft, onTimeLeftShowResultEnded));
            }
        }

        /// <summary>
        /// Also called with no time after the reveal animation, which leaves the countdown started
        /// by ShowResult running. When IsNanEnable is false, the sum and win animation show at
        /// once; otherwise they wait for the cover to open.
        /// </summary>
        void CountDownTimeLeftNewTurn(long timeLeft = -1)
        {
            imgUp.GetComponent<Animator>().enabled = false;
            imgUp.transform.localScale = Vector3.one;
            imgDown.GetComponent<Animator>().enabled = false;
            imgDown.transform.localScale = Vector3.one;

            tfResultDices.gameObject.SetActive(true);
            imgTextTime.gameObject.SetActive(true);
            imgAnimate.gameObject.SetActive(false);
            textTimeCountDown.gameObject.SetActive(false);

            if (!TrenDuoiScript.Instance.IsNanEnable())
            {
                imgNumber.gameObject.SetActive(true);
                if (data.win == 0)
                {
                    imgUp.GetComponent<Animator>().enabled = true;
                }
                else
                {
                    imgDown.GetComponent<Animator>().enabled = true;
                }
            }

            if (timeLeft >= 0)
            {
                if (coroutineCountDown != null)
                {
                    StopCoroutine(coroutineCountDown);
                }

                // Unity does not start coroutines on an inactive object, so the countdown is
                // skipped while this object is hidden.
                if (gameObject.activeSelf)
                    coroutineCountDown = StartCoroutine(_CountDownTimeLeftNewTurn(timeLeft, onTimeLeftNewTurnEnded));
            }
        }

        public void UpdatePlace(Data data)
        {
            this.data = data;

            switch (data.status)
            {
                //dem
                case 1:
                    {
                        CountDownTimeLeftShowResult(data.time);
                    }
                    break;
                //dung ket qua
                case 2:
                    {
                        SetResult(data.dices);
                        ShowResult(data.time);
                        imgUp.GetComponent<Animator>().enabled = false;
                        imgDown.GetComponent<Animator>().enabled = false;
                    }
                    break;
                //dem new turn
                case 3:
                    {
                        SetResult(data.dices);
                        CountDownTimeLeftNewTurn(data.time);
                        // Fires the open listener registered in Start, unless the cover is already
                        // open.
                        bowl.Open();
                    }
                    break;
            }
        }

        /// <summary>
        /// Called through TrenDuoiAnimateListener when the reveal animation ends. It fills in the
        /// dice without restarting the countdown, then shows the cover when IsNanEnable is true, or
        /// otherwise plays the winning side's animation for status 2 or 3.
        /// </summary>
        public void _AnimShowResultEnded()
        {
            if (onAnimShowResultEnded != null)
            {
                onAnimShowResultEnded();
            }

            if (data != null)
            {
                SetResult(data.dices);
                CountDownTimeLeftNewTurn();
            }

            if (TrenDuoiScript.Instance.IsNanEnable())
            {
                bowl.Show();
            }
            else
            {
                if (data != null && (data.status == 2 || data.status == 3))
                {
                    if (data.win == 0)
                    {
                        imgUp.GetComponent<Animator>().enabled = true;
                    }
                    else
                    {
                        imgDown.GetComponent<Animator>().enabled = true;
                    }
                }
            }
        }

        private IEnumerator _CountDown(Text[] texts, long time, Action done = null)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Utils.GetFormattedTime(time);
            }

            // Inclusive countdown: time 10 shows 10 down to 0, one real second each, then waits
            // 0.2 s before done, about 11.2 s in all.
            for (long i = time; i >= 0; i--)
            {
                for (int j = 0; j < texts.Length; j++)
                {
                    texts[j].text = Utils.GetFormattedTime(i);
                }

                yield return new WaitForSecondsRealtime(1);
            }

            yield return new WaitForSecondsRealtime(0.2f);

            if (done != null)
            {
                done();
            }

            yield return null;
        }


        private IEnumerator _CountDownTimeLeftNewTurn(long time, Action done = null)
        {
            textTimeLeftNewTurn.text = Utils.GetFormattedTime(time);

            // From 5 seconds left the cover is forced open every tick, but after the first call
            // ForceOpen returns at once, so listeners fire only once until the cover is reset.
            if (time <= 5)
            {
                bowl.ForceOpen();
            }

            for (long i = time; i >= 0; i--)
            {
                if (i <= 5)
                {
                    bowl.ForceOpen();
                }

                textTimeLeftNewTurn.text = Utils.GetFormattedTime(i);

                yield return new WaitForSecondsRealtime(1);
            }

            yield return new WaitForSecondsRealtime(0.2f);

            if (done != null)
            {
                done();
            }

            yield return null;
        }
    }
}
