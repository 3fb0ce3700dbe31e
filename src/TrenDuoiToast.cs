/*
 * Shows a message in a toast and hides it after 1.5 real-time seconds; a new message restarts the
 * timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrenDuoiToast : MonoBehaviour
{
    [SerializeField]
    private Text textMsg;

    private Coroutine coroutine;
    public void Show(string msg)
    {
        gameObject.SetActive(true);
        textMsg.text = msg;
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // Stopping the previous timer keeps an older one from hiding the newer message early.
        coroutine = StartCoroutine(AutoHidden());
    }

    IEnumerator AutoHidden()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        gameObject.SetActive(false);
    }
}
