using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine waits that run on the real-time clock, so they are not slowed by the time scale.
/// </summary>
public static class CoroutineUtil
{
    public static IEnumerator WaitForRealSeconds(float time)
    {
        yield return new WaitForSecondsRealtime(time);
    }
}
