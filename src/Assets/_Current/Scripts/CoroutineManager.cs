using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs timed coroutines: calls onStart, starts the coroutine through its starter, and calls onEnd once the
// duration (unscaled time) has passed, from a runner object of its own, so onEnd comes even if the owner
// was deactivated. A new coroutine for the same owner replaces the one still running (a fade out during a fade in).
public static class CoroutineManager
{
    public class CC_CoroutineData
    {
        public delegate Coroutine CC_Coroutine();
        public delegate void CC_VFuncCall();

        public CC_Coroutine starter;
        public CC_VFuncCall onStart;
        public CC_VFuncCall onEnd;
        public float duration;
        public Coroutine routine;
    }

    class CC_Runner : MonoBehaviour { }

    static CC_Runner runner;
    static List<CC_CoroutineData> running = new List<CC_CoroutineData>();

    public static void AddNewCoroutine(CC_CoroutineData.CC_Coroutine starter, CC_CoroutineData.CC_VFuncCall onStart, CC_CoroutineData.CC_VFuncCall onEnd, float duration)
    {
        if (runner == null)
        {
            GameObject runnerObj = new GameObject("CoroutineManager");
            Object.DontDestroyOnLoad(runnerObj);
            runner = runnerObj.AddComponent<CC_Runner>();
            running.Clear();
        }

        MonoBehaviour owner = starter.Target as MonoBehaviour;
        foreach (CC_CoroutineData old in running.FindAll(d => d.starter.Target == starter.Target))
        {
            running.Remove(old);
            if (owner != null && old.routine != null)
            {
                owner.StopCoroutine(old.routine);
            }
        }

        CC_CoroutineData data = new CC_CoroutineData { starter = starter, onStart = onStart, onEnd = onEnd, duration = duration };
        running.Add(data);
        onStart();
        data.routine = starter();
        runner.StartCoroutine(wait_for_end(data));
    }

    static IEnumerator wait_for_end(CC_CoroutineData data)
    {
        float endTime = Time.unscaledTime + data.duration;
        while (Time.unscaledTime < endTime)
        {
            yield return null;
        }
        if (running.Remove(data))
        {
            data.onEnd();
        }
    }
}
