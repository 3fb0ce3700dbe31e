/*
 * Shows a countdown of whole seconds in a child Text and tells TaiXiuViewScript to switch to state
 * 1 when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace View.GamePlay.TaiXiu
{
    public class CountTime : MonoBehaviour
    {
        private Text txtCountTime;
        float remainTime;
        float timer = 1;
        Coroutine coroutineCountDown;

        private void Awake()
        {
            txtCountTime = GetComponentInChildren<Text>();
        }

        public void CountDownTime(long remaintime, bool isYellow)
        {
            remainTime = remaintime;
            // Starting a new count stops any running one, so only one coroutine updates the text
            // at a time.
            if (coroutineCountDown != null)
                StopCoroutine(coroutineCountDown);

            coroutineCountDown = StartCoroutine(IECountDownTime(remaintime, isYellow));
        }

        public void StopCountTime()
        {
            // Stopping early shows 0 but skips the ShowState(1) call that a finished count makes.
            remainTime = 0;
            txtCountTime.text = string.Format("0");
            if (coroutineCountDown != null)
                StopCoroutine(coroutineCountDown);
        }

        IEnumerator IECountDownTime(long _remaintime, bool isYellow)
        {
            if (txtCountTime)
            {
                txtCountTime.text = string.Format("{0}", _remaintime);
                txtCountTime.color = isYellow ? Color.yellow : Color.red;
            }
            long time = _remaintime;
            // A count from 3 shows 3, then 2, 1 and 0 at one-second steps; a count of 0 or less
            // skips the loop and goes straight to ShowState(1).
            for (int i = 0; i < time; i++)
            {
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timer));
                _remaintime--;
                if (txtCountTime)
                {
                    txtCountTime.text = string.Format("{0}", _remaintime);
                }
            }
            if (TaiXiuViewScript.Instance)
                TaiXiuViewScript.Instance.ShowState(1);
            txtCountTime.text = string.Format("0");
        }
    }

}
