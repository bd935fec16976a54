using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay on the owner's coroutines.
/// </summary>
public class Timer
{
    public class Task
    {
        public Coroutine coroutine;
    }

    public static Task Schedule(MonoBehaviour owner, float seconds, Action action)
    {
        Task task = new Task();
        task.coroutine = owner.StartCoroutine(Run(seconds, action));
        return task;
    }

    static IEnumerator Run(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
