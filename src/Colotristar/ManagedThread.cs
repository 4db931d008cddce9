using System.Collections.Generic;
using System.Threading;

namespace Colotristar
{
    /// <summary>
    /// One worker thread that runs the tasks given to AddTask one after another, each task's work
    /// and then its finished delegate, both on the worker. It is a background thread, so it never
    /// keeps the game from exiting. On the Xbox 360 the number chose a hardware thread; here it
    /// only names the thread.
    /// </summary>
    class ManagedThread
    {
        private Thread thread;
        private Queue<ThreadTask> tasks = new Queue<ThreadTask>();
        private bool killed = false;

        public ManagedThread(int hardwareThread)
        {
            thread = new Thread(this.Run);
            thread.IsBackground = true;
            thread.Name = "ManagedThread " + hardwareThread;
            thread.Start();
        }

        public void AddTask(ThreadTask task)
        {
            lock (tasks)
            {
                tasks.Enqueue(task);
                Monitor.Pulse(tasks);
            }
        }

        /// <summary>
        /// Waiting tasks are dropped and the worker ends once the task it is running, if any, has
        /// returned. .NET cannot abort a thread in the middle of a task.
        /// </summary>
        public void KillImmediately()
        {
            lock (tasks)
            {
                killed = true;
                tasks.Clear();
                Monitor.Pulse(tasks);
            }
        }

        private void Run()
        {
            while (true)
            {
                ThreadTask task;
                lock (tasks)
                {
                    while (!killed && tasks.Count == 0)
                    {
                        Monitor.Wait(tasks);
                    }
                    if (killed)
                    {
                        return;
                    }
                    task = tasks.Dequeue();
                }
                task.Run();
            }
        }
    }
}
