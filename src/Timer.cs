/*
 * Runs a task once after a delay in seconds through a coroutine on the given MonoBehaviour, which
 * must stay active meanwhile.
 */
using UnityEngine;

using System.Collections;

public class Timer
{
    public delegate void Task();

    public static void Schedule(MonoBehaviour behaviour, float delay, Task task)
    {
        behaviour.StartCoroutine(DoTask(task, delay));
    }

    private static IEnumerator DoTask(Task task, float delay)
    {
        yield return new WaitForSeconds(delay);

        task();
    }
}
