using System.Collections.Generic;

namespace Colotristar
{
    public delegate void BackgroundThreadTaskDelegate(Dictionary<string, object> parameters);

    /// <summary>
    /// Work for a ManagedThread, with an optional delegate that runs after it. Both get the same
    /// parameters dictionary.
    /// </summary>
    class ThreadTask
    {
        private BackgroundThreadTaskDelegate work;
        private BackgroundThreadTaskDelegate finished;
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public ThreadTask(BackgroundThreadTaskDelegate work)
            : this(work, null)
        {
        }

        public ThreadTask(BackgroundThreadTaskDelegate work, BackgroundThreadTaskDelegate finished)
        {
            this.work = work;
            this.finished = finished;
        }

        public void Run()
        {
            work(parameters);
            if (finished != null)
            {
                finished(parameters);
            }
        }
    }
}
