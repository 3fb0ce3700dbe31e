using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace CoUp.Effects
{
    /// <summary>
    /// Counts the number on its Text from START_VALUE up (or down) to END_VALUE over DURATION
    /// seconds. The values are read when Effect() is called, so a caller may move START_VALUE
    /// right after it.
    /// </summary>
    public class EffectText : MonoBehaviour
    {
        public long START_VALUE;
        public long END_VALUE;
        public float DURATION = 1f;

        private Text txtValue;
        private Coroutine coroutineEffect;

        private void Awake()
        {
            txtValue = GetComponent<Text>();
        }

        public void Effect()
        {
            if (coroutineEffect != null)
                StopCoroutine(coroutineEffect);
            coroutineEffect = StartCoroutine(IEEffect(START_VALUE, END_VALUE, DURATION));
        }

        private IEnumerator IEEffect(long from, long to, float duration)
        {
            float time = 0;
            while (time < duration)
            {
                txtValue.text = MoneyHelper.FormatNumberAbsolute(from + (long)((to - from) * (time / duration)));
                yield return null;
                time += Time.deltaTime;
            }
            txtValue.text = MoneyHelper.FormatNumberAbsolute(to);
            coroutineEffect = null;
        }
    }
}
