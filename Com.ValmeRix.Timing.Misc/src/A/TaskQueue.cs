/*
 * Runs queued actions on dedicated threads, with at most Max_Num_Threads workers, taking each task
 * from the queue through MZ or UZ according to Queue_Mode. YZ enqueues a TaskEntry under syncRoot
 * and calls DZ, which starts a worker while below the limit. A worker runs its action in QZ and
 * records the result. For a successful task with a completion callback, the callback and then the
 * completed event run through RZ; otherwise QZ raises the event through GZ directly. The worker
 * then calls DZ(true) to pass the next task to a new thread, or to lower the running count when
 * the queue is empty. IZ polls until the queue is empty or no worker is running.
 */
using System;
using System.Collections.Generic;

namespace A
{
    public class TaskQueue
    {
        public enum QueueMode
        {
            WZ,
            ZZ,
        }

        public enum TaskStage
        {
            WZ,
            ZZ,
            AZ,
            FZ,
        }

        public enum TaskResult
        {
            WZ,
            ZZ,
            AZ,
            FZ,
        }

        public class TaskEntry
        {
            private static ulong lastTaskNum;
            private ulong taskNum;
            private DateTime created = DateTime.Now;
            
            public TaskEntry() {
                // Numbers start at 1 and rise with each entry created in the process.
                this.Task_Num = ++ lastTaskNum;
            }

            public ulong Task_Num
            {
                get { return this.taskNum; }
                private set { this.taskNum = value; }
            }

            public string ZZ;
            public object AZ;
            public TaskResult FZ;
            public Exception KZ;
            public Action LZ;
            public Action OZ;
            internal TaskStage GZ;
            
            public override string ToString()
            {
                if (string.IsNullOrEmpty(this.ZZ))
                    return IIL.ZZ(47098) + Task_Num.ToString();
                else
                    return IIL.ZZ(47098) + Task_Num.ToString() + IIL.ZZ(33428) + ZZ;
            }

        }

        public class AYL : EventArgs
        {
            public TaskEntry WZ;
        }

        /// <summary>
        /// Backing delegate for the ZZ event; GZ invokes it.
        /// </summary>
        private Action<AYL> completedHandlers;
        public event Action<AYL> WZ;
        public event Action<AYL> ZZ
        {
            add
            {

                Action<AYL> RetVal = completedHandlers;
				Action<AYL> WasValue;

				do {


					WasValue = RetVal;
					Action<AYL> NewValue = (Action<AYL>) Delegate.Combine(WasValue, value);

					// If another thread changed the delegate between the read and the exchange,
					// CompareExchange returns that newer value and the loop retries on it, so a
					// concurrent subscription is not lost.
					RetVal = System.Threading.Interlocked.CompareExchange(ref completedHandlers, NewValue, WasValue);

				} while (RetVal != WasValue);
            }

            remove
            {
				Action<AYL> RetVal = completedHandlers;
				Action<AYL> WasValue;

				do {


					WasValue = RetVal;
					// Same retry loop as add; removing a handler that is not subscribed leaves the
					// delegate unchanged.
					Action<AYL> NewValue = (Action<AYL>) Delegate.Remove(WasValue, value);

					RetVal = System.Threading.Interlocked.CompareExchange(ref completedHandlers, NewValue, WasValue);

				} while (RetVal != WasValue);
            }
        }

        private QueueMode queueMode;

        public QueueMode Queue_Mode
        {
            get { return queueMode; }
            set { queueMode = value; }
        }

        private int maxNumThreads;

        /// <summary>
        /// Must be above zero before YZ is called; with the parameterless constructor it stays 0,
        /// and DZ then starts no worker.
        /// </summary>
        public int Max_Num_Threads
        {
            get { return maxNumThreads; }
            set { maxNumThreads = value; }
        }

        private int runningThreads;
        private Com.ValmeRix.Timing.Misc.PelsaRel<TaskEntry> queue = new Com.ValmeRix.Timing.Misc.PelsaRel<TaskEntry>();
        private object syncRoot = new object();

        public TaskQueue() { }

        public TaskQueue(QueueMode queueMode, int maxNumThreads)
        {
            this.Queue_Mode = queueMode;
            this.Max_Num_Threads = maxNumThreads;
        }

        public void YZ(string name, object state, Action action, Action completed = null)
        {
            TaskEntry task = new TaskEntry()
            {
                ZZ = name,
                AZ = state,
                LZ = action,
                OZ = completed
            };

            lock (syncRoot)
            {
                queue.Add(task);
            }
            DZ();
        }

        public void IZ()
        {
			// Polls every 50 ms and returns once the queue is empty or no worker is counted as
			// running, so a task still executing after the queue empties does not keep it waiting.
			while (this.queue.Length > 0 && this.runningThreads > 0) {
				System.Threading.Thread.Sleep(50);
			}
        }

        private void DZ(bool fromWorker = false)
        {
            TaskEntry task;
            lock (syncRoot)
            {
                // The limit check and the count of a new worker are made under the lock, so no
                // extra thread starts near the limit and the count stays exact.
                if (!fromWorker && runningThreads >= this.Max_Num_Threads)
                    return;
                // A worker that finds no task ends its run here, the only place the running count
                // is lowered.
                if (queue.Count == 0)
                {
                    if (fromWorker)
                        runningThreads--;
                    return;
                }

                if (Queue_Mode == QueueMode.WZ)
                    task = queue.MZ();
                else
                    task = queue.UZ();
                if (!fromWorker)
                    runningThreads++;
            }

            // Set outside the lock, after the entry has left the queue, so no other thread reaches
            // this entry any more.
            task.GZ = TaskStage.ZZ;
            if (!fromWorker)
            {
                // Example with a limit of 2 and three quick YZ calls: the first two raise the
                // count to 2 and start threads, the third returns at the limit, and the task it
                // queued is later picked up by a finishing worker's DZ(true) without changing the
                // count.
                System.Threading.Thread thread = new System.Threading.Thread(() => QZ(task));
                thread.Start();
            }
            else
            {
                // A worker hands the next task to a fresh thread and lets its own thread end, so the
                // running count stays unchanged and a long queue does not deepen one thread's stack.
                new System.Threading.Thread(() => QZ(task)).Start();
            }
        }

        private void QZ(TaskEntry task)
        {
            try
            {
                task.LZ();
                task.FZ = TaskResult.WZ;
            }
            catch (System.Threading.ThreadAbortException)
            {
                task.FZ = TaskResult.FZ;
                EPK.BZ(IIL.ZZ(33084), task);
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and stored on the entry with result ZZ, and the
                // worker still goes on to the event and the next task.
                EPK.DZ(ex, IIL.ZZ(33147), task);
                task.FZ = TaskResult.ZZ;
                task.KZ = ex;
            }

            // Only successful tasks run their completion callback; failed ones go straight to GZ.
            if (task.FZ == TaskResult.WZ)
            {
                if (task.OZ != null)
                {
                    Action completion = delegate ()
                    {
                        // The stage is AZ while the completion runs and FZ after it; a failing
                        // completion changes the result to AZ and stores its exception before the
                        // event is raised.
                        task.GZ = TaskStage.AZ;
                        try
                        {
                            task.OZ();
                        }
                        catch (Exception ex)
                        {
                            task.FZ = TaskResult.AZ;
                            task.KZ = ex;
                            EPK.DZ(ex, IIL.ZZ(33466), task);
                        }
                        task.GZ = TaskStage.FZ;
                        GZ(task);
                    };
                    // With the base RZ, the completion and the event finish before this worker
                    // passes on the next task.
                    RZ(completion);
                    DZ(true);
                    return;
                }
            }
            GZ(task);
            DZ(true);

        }

        /// <summary>
        /// Runs the handlers subscribed through ZZ on the worker thread, after the task's result
        /// has been recorded.
        /// </summary>
        protected virtual void GZ(TaskEntry task)
        {
            if (completedHandlers != null)
            {
                AYL args = new AYL()
                {
                    WZ = task
                };
                completedHandlers(args);
            }
        }

        /// <summary>
        /// Raises the WZ event with the entry, the same way GZ raises ZZ.
        /// </summary>
        protected virtual void BZ(TaskEntry task)
        {
            if (this.WZ != null)
            {
                AYL args = new AYL()
                {
                    WZ = task
                };
                this.WZ(args);
            }
        }

        /// <summary>
        /// Decides where completion callbacks run; the base version calls them inline on the worker
        /// thread.
        /// </summary>
        protected virtual void RZ(Action callback)
        {
            callback();
        }
    }
}
