/*
 * Queues delegates from any thread and runs them on Unity's main thread in the Update of a
 * MainThreadRunner component. The queue and its lock are static, so every instance shares one
 * queue and any instance may run a given task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
    /// <summary>
    /// Main thread runner. To run a task on the main thread, from another thread call : MainThreadRunner.RunOnMainThread(method);
    /// </summary>
    [ManagerRunner.Autoload()]
    public class MainThreadRunner : MonoBehaviour
    {
        public delegate void Task();

        private static Queue<Task> tasks = new Queue<Task>();
        private static object tasksLock = new object();
        private static int instanceCount = 0;
        private static object instanceCountLock = new object();

        public static void RunOnMainThread(Task task)
        {
            lock (tasksLock)
            {
                tasks.Enqueue(task);
            }
        }

        private void Awake()
        {
            this.useGUILayout = false;
            lock (instanceCountLock)
            {
                instanceCount++;
            }
        }

        private void OnDestroy()
        {
            lock (instanceCountLock)
            {
                instanceCount--;
            }
        }

        /// <summary>
        /// Drains the whole queue each frame in order. Each task runs outside the lock, so a task
        /// it enqueues runs in the same loop. An exception from a task leaves the remaining tasks
        /// queued until the next frame.
        /// </summary>
        private void Update()
        {
            while (true)
            {
                Task task;
                try
                {
                    lock (tasksLock)
                    {
                        task = tasks.Dequeue();
                    }
                }
                catch (InvalidOperationException)
                {
                    break;
                }

                task();
            }
        }
    }
}
