/*
 * Small status button that is visible only while the main game is not shown. In state 0 it counts
 * the given seconds down in its text; in any other state it shows the up or down win image
 * instead. The countdown runs on the MonoBehaviour passed in, and the stored coroutine is stopped
 * on that target before a new one starts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiInMiniButton : MonoBehaviour
    {
        [SerializeField]
        public Image imgTime;
        [SerializeField]
        public Text textTime;
        [SerializeField]
        public Image imgWinUp;
        [SerializeField]
        public Image imgWinDown;

        public Coroutine coroutine;
        public void UpdateState(MonoBehaviour target, bool gameIsShow, byte gameState, long time, bool winUp)
        {
            if (gameIsShow)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }

            if (coroutine != null)
            {
                target.StopCoroutine(coroutine);
            }

            if (gameState == 0)
            {
                coroutine = target.StartCoroutine(_CountDown(new Text[] { textTime }, time));
                imgWinUp.gameObject.SetActive(false);
                imgWinDown.gameObject.SetActive(false);
                imgTime.gameObject.SetActive(true);
            }
            else
            {
                imgTime.gameObject.SetActive(false);
                imgWinUp.gameObject.SetActive(winUp);
                imgWinDown.gameObject.SetActive(!winUp);
            }
        }

        public IEnumerator _CountDown(Text[] texts, long time, Action done = null)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = Utils.GetFormattedTime(time);
            }

            // Counts inclusively: time 3 shows 3, 2, 1, 0 with a one-second real-time wait after
            // each, so done runs about four seconds after the start.
            for (long i = time; i >= 0; i--)
            {
                for (int j = 0; j < texts.Length; j++)
                {
                    texts[j].text = Utils.GetFormattedTime(i);
                }

                yield return new WaitForSecondsRealtime(1);
            }

            if (done != null)
            {
                done();
            }

            yield return null;
        }
    }
}
