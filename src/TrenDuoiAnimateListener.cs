/*
 * Forwards each call to _AnimEnded to the optional onEnded callback.
 */
using System;
using UnityEngine;

public class TrenDuoiAnimateListener : MonoBehaviour
{
    public Action onEnded;

    public void _AnimEnded()
    {
        if (onEnded != null)
        {
            onEnded();
        }
    }
}
