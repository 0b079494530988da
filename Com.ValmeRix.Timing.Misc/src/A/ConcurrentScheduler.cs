using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace A
{
    /// <summary>
    /// Represents an object that schedules Task instances concurrently.
    /// </summary>
    public class ConcurrentScheduler : TaskScheduler
    {
        /// <summary>
        /// Indicates whether the current thread is processing work items.
        /// </summary>
        [ThreadStatic]
        private static bool currentThreadIsProcessingItems;
        /// <summary>
        /// The queue of tasks to process.
        /// </summary>
        private readonly LinkedList<Task> tasks = new LinkedList<Task>();
        /// <summary>
        /// The maximum concurrency level allowed by this scheduler.
        /// </summary>
        private int maxConcurrency;

        public enum QueueOrder
        {
            Fifo = 0,
            Lifo = 1,
        }
        public QueueOrder Queue_Mode
        {
            get { return queueMode; }
            private set
            {
               queueMode = value;
            }
        }
        private QueueOrder queueMode;
        /// <summary>
        /// The number of delegates currently queued or running to process tasks.
        /// </summary>
        private  int delegatesQueuedOrRunning;
        /// <summary>
        /// Initializes an instance of ConcurrentScheduler with the specified concurrency level.
        /// </summary>
        /// <param name="queueMode">The order mode of the queue.</param>
        /// <param name="concurrencyLevel">The maximum number of tasks to process at one time.</param>
        public ConcurrentScheduler(QueueOrder queueMode, int concurrencyLevel)
        {
            if (concurrencyLevel < 1) throw new ArgumentOutOfRangeException(IIL.ZZ(32555) /* "concurrencyLevel" */);
            this.Max_Concurrency = concurrencyLevel;
            this.Queue_Mode = queueMode;
        }

        public int Max_Concurrency
        {
            get { return maxConcurrency; }
            set { maxConcurrency = value; }
        }
        /// <summary>Queues a task to the scheduler.</summary>
        /// <param name="task">The task to be queued.</param>
        protected sealed override void QueueTask(Task task)
        {
            // Add the task to the list of tasks to be processed.  If there aren't enough
            // delegates currently queued or running to process tasks, schedule another.
            lock (tasks)
            {
                LinkedListNode<Task> node = tasks.AddLast(task);
                if (delegatesQueuedOrRunning < Max_Concurrency)
                {
                    ++delegatesQueuedOrRunning;
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }
        /// <summary>
        /// Informs the ThreadPool that there's work to be executed for this scheduler.
        /// </summary>
        private void NotifyThreadPoolOfPendingWork()
        {
            bool queued = ThreadPool.UnsafeQueueUserWorkItem(ProcessPendingTasks, null);
        }

        /// <summary>Determines whether a Task may be inlined.</summary>
        /// <param name="task">The task to be executed.</param>
        /// <param name="taskWasPreviouslyQueued">Whether the task was previously queued.</param>
        /// <returns>true if the task was successfully inlined; otherwise, false.</returns>
        protected sealed override Boolean TryExecuteTaskInline(Task task, Boolean taskWasPreviouslyQueued)
        {
            // If this thread isn't already processing a task, we don't support inlining
            if (!currentThreadIsProcessingItems) return false;

            // If the task was previously queued, remove it from the queue
            if (taskWasPreviouslyQueued) TryDequeue(task);

            // Try to run the task.
            return TryExecuteTask(task);
        }

        /// <summary>Attempts to remove a previously scheduled task from the scheduler.</summary>
        /// <param name="task">The task to be removed.</param>
        /// <returns>Whether the task could be found and removed.</returns>
        protected sealed override Boolean TryDequeue(Task task)
        {
            lock (tasks) return tasks.Remove(task);
        }

        /// <summary>Gets the maximum concurrency level to use when processing tasks.</summary>
        public sealed override Int32 MaximumConcurrencyLevel
        { get { return Max_Concurrency; } }

        /// <summary>Gets an enumerable of the tasks currently scheduled on this scheduler.</summary>
        /// <returns>An enumerable of the tasks currently scheduled.</returns>
        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            Boolean lockTaken = false;
            try
            {
                Monitor.TryEnter(tasks, ref lockTaken);
                if (lockTaken) return tasks.ToArray();
                else throw new NotSupportedException();
            }
            finally
            {
                if (lockTaken) Monitor.Exit(tasks);
            }
        }

        /// <summary>Processes scheduled tasks in the ThreadPool.</summary>
        /// <param name="state">Ignored.</param>
        private void ProcessPendingTasks(object state)
        {
            // Note that the current thread is now processing work items.
            // This is necessary to enable inlining of tasks into this thread.
            currentThreadIsProcessingItems = true;
            try
            {
                // Process all available items in the queue.
                while (true)
                {
                    Task item;
                    lock (tasks)
                    {
                        // When there are no more items to be processed,
                        // note that we're done processing, and get out.
                        if (tasks.Count == 0)
                        {
                            --delegatesQueuedOrRunning;
                            break;
                        }

                        // Get the next item from the queue
                        if (Queue_Mode == QueueOrder.Lifo)
                        {
                            item = tasks.Last.Value;
                            tasks.RemoveLast();
                        }
                        else
                        {
                            item = tasks.First.Value;
                            tasks.RemoveFirst();
                        }
                    }

                    // Execute the task we pulled out of the queue
                    TryExecuteTask(item);
                }
            }
            // We're done processing items on the current thread
            finally { currentThreadIsProcessingItems = false; }
        }
    }
}
