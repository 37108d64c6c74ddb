using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an action once after a number of seconds of scaled game time, from the frame loop. The
/// runner lives in the loaded scene, so a scene load drops the calls still waiting.
/// </summary>
public class Task
{
    private float remaining;
    private Action action;
    private bool stopped;

    public static Task DeferredCall(float seconds, Action action)
    {
        Task task = new Task { remaining = seconds, action = action };
        Runner.Get().tasks.Add(task);
        return task;
    }

    public void Stop()
    {
        stopped = true;
    }

    private class Runner : MonoBehaviour
    {
        private static Runner instance;
        public List<Task> tasks = new List<Task>();

        public static Runner Get()
        {
            if (instance == null)
            {
                instance = new GameObject("Task Runner").AddComponent<Runner>();
            }
            return instance;
        }

        void Update()
        {
            foreach (Task task in tasks.ToArray())
            {
                task.remaining -= Time.deltaTime;
                // A small margin keeps float steps from delaying a call by a whole frame.
                if (task.stopped || task.remaining <= 0.0001f)
                {
                    tasks.Remove(task);
                    if (!task.stopped)
                    {
                        task.action();
                    }
                }
            }
        }
    }
}
