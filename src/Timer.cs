/*
 * Runs an action once after a delay, on a coroutine of the given owner so that the action is
 * dropped when the owner is destroyed or stops its coroutines. Schedule waits in scaled game time,
 * ScheduleRealtime in unscaled time, so it still fires while the game is paused by timeScale.
 * Without an owner the coroutine runs on a hidden runner object that lives across scene loads.
 * The returned Coroutine can be passed to the owner's StopCoroutine to cancel the action.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Timer
{
    private static TimerRunner runner;

    public static Coroutine Schedule(float delay, Action callback, MonoBehaviour owner = null)
    {
        return GetOwner(owner).StartCoroutine(Wait(delay, callback));
    }

    public static Coroutine ScheduleRealtime(float delay, Action callback, MonoBehaviour owner = null)
    {
        return GetOwner(owner).StartCoroutine(WaitRealtime(delay, callback));
    }

    private static MonoBehaviour GetOwner(MonoBehaviour owner)
    {
        if (owner != null)
        {
            return owner;
        }
        if (runner == null)
        {
            GameObject go = new GameObject("TimerRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TimerRunner>();
        }
        return runner;
    }

    private static IEnumerator Wait(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator WaitRealtime(float delay, Action callback)
    {
        float elapsed = 0f;
        while (elapsed < delay)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        if (callback != null)
        {
            callback();
        }
    }

    private class TimerRunner : MonoBehaviour
    {
    }
}
