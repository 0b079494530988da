/*
 * Runs queued actions one at a time in arrival order, each on its own worker thread, with an
 * optional callback posted to a SynchronizationContext afterwards. Add appends a task, applies the
 * runner's RunMode to what is already queued, and starts a polling thread running RunQueue if none
 * exists. RunQueue starts the head task once it is due. The head stays in the queue until RunTask
 * or its posted callback removes it, so the next task cannot start earlier. Stop, Shutdown and
 * Dispose cut the queue down and end the polling thread; queue changes are made under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Com.ValmeRix.Timing.Misc;

namespace A
{
    public class QueuedTaskRunner : IDisposable
    {
        public class QueueStatusEventArgs : EventArgs
        {
            /// <summary>
            /// This is a deferred LINQ query over the live queue; it is evaluated when the handler
            /// enumerates it, while Add still holds the lock.
            /// </summary>
            public readonly IEnumerable<QueuedTask> WaitingTasks;
            /// <summary>
            /// The QueueStatusChanged handler sets this to the one waiting task that Skip mode
            /// keeps; Add throws if it is left null.
            /// </summary>
            public QueuedTask SelectedTask;
            public QueueStatusEventArgs(IEnumerable<QueuedTask> waitingTasks)
            {
                this.WaitingTasks = waitingTasks;
            }
        }
        protected virtual void OnQueueStatusChanged(QueueStatusEventArgs e)
        {
            EventHandler<QueueStatusEventArgs> localQueueStatusChanged = queueStatusChanged;
            // Skip mode requires a subscriber; with none, Add fails here after the new task is
            // already in the queue.
            if (localQueueStatusChanged == null) throw new Exception(IIL.ZZ(33184) /* "There is no handler assigne for queue status changed, but UI_Callback_Sync object is not null" */);
            localQueueStatusChanged(this, e);
        }
        private EventHandler<QueueStatusEventArgs> queueStatusChanged;
        public event EventHandler<QueueStatusEventArgs> QueueStatusChanged
        {
            add
            {
                EventHandler<QueueStatusEventArgs> localQueueStatusChanged = queueStatusChanged;
                EventHandler<QueueStatusEventArgs> by_ref_localQueueStatusChanged;
                // Subscribes without a lock: it combines with the current list and publishes
                // through CompareExchange, retrying if another thread changed the field in
                // between, so no subscription is lost.
                do
                {
                    by_ref_localQueueStatusChanged = localQueueStatusChanged;
                    EventHandler<QueueStatusEventArgs> newqueueStatusChanged = (EventHandler<QueueStatusEventArgs>)Delegate.Combine(by_ref_localQueueStatusChanged, value);
                    localQueueStatusChanged = Interlocked.CompareExchange(ref queueStatusChanged, newqueueStatusChanged, by_ref_localQueueStatusChanged);
                } while (localQueueStatusChanged != by_ref_localQueueStatusChanged);
            }
            remove
            {
                EventHandler<QueueStatusEventArgs> localQueueStatusChanged = queueStatusChanged;
                EventHandler<QueueStatusEventArgs> by_ref_localQueueStatusChanged;
                // Same retry loop as add, using Delegate.Remove.
                do
                {
                    by_ref_localQueueStatusChanged = localQueueStatusChanged;
                    EventHandler<QueueStatusEventArgs> newqueueStatusChanged = (EventHandler<QueueStatusEventArgs>)Delegate.Remove(by_ref_localQueueStatusChanged, value);
                    localQueueStatusChanged = Interlocked.CompareExchange(ref queueStatusChanged, newqueueStatusChanged, by_ref_localQueueStatusChanged);
                } while (localQueueStatusChanged != by_ref_localQueueStatusChanged);
            }
        }
        private readonly PelsaRel<QueuedTask> taskQueue = new PelsaRel<QueuedTask>();
        public class QueuedTask
        {
            /// <summary>
            /// Shared by every runner in the process; Ids start at 1 and increase by one per task
            /// created.
            /// </summary>
            private static ulong counter = 0;
            public readonly string Name;
            public readonly object Owner;
            internal readonly Action Work;
            internal readonly Action Callback;
            internal TaskState State = TaskState.Waiting;
            internal Thread WorkerThread = null;
            private readonly DateTimeOffset Created = DateTimeOffset.Now;
            public readonly DateTimeOffset StartTime = default(DateTimeOffset);
            public readonly ulong Id = 0;
            public QueuedTask(string name, object owner, TimeSpan delay, Action work, Action callback)
            {
                this.Name = name;
                this.Owner = owner;
                this.Work = work;
                this.Callback = callback;

                // StartTime is the creation time plus the TimeSpan that KOL.OZ returns for delay;
                // RunQueue will not start the task before then.
                this.StartTime = this.Created.Add(KOL.OZ(TimeSpan.Zero, delay, delay));
                this.Id = ++counter;
            }
            /// <summary>
            /// Compared against the current local clock on every poll.
            /// </summary>
            internal bool IsDue { get { return StartTime <= DateTimeOffset.Now; } }
            public override string ToString()
            {
                String p = String.Empty;
                if (!String.IsNullOrEmpty(Name)) p = String.Format(IIL.ZZ(33428) /* "/{0}" */, Name);
                return String.Format(IIL.ZZ(33435) /* "{0:0000}{1}: {2}" */, Id, p, Name);
            }
        }

        /// <summary>
        /// A task is Waiting until RunQueue starts it, Running while Work runs, and CallbackRunning
        /// inside the posted callback; it then becomes Completed or Failed.
        /// </summary>
        public enum TaskState
        {
            Waiting = 0,
            Running = 1,
            CallbackRunning = 2,
            Completed = 3,
            Failed = 4
        }
        #region Public members
        public QueuedTaskRunner(string queueName, RunMode autoRunMode, bool useSeparateThread, SynchronizationContext uiCallbackSync = null)
		{
            this.QueueName = queueName;
            this.UI_Callback_Sync = uiCallbackSync;
            this.Auto_Run_Mode = autoRunMode;
            this.Use_Separate_Thread = useSeparateThread;
        }
        public  bool HasTasks { get { return taskQueue.Length > 0; } }
        /// <summary>
        /// True while a polling thread exists; in separate-thread mode RunQueue clears it itself
        /// when the queue empties.
        /// </summary>
        public bool IsRunning { get { return TaskRunner != null; } }
        #endregion
        #region Processing
        public QueuedTask Running_Task { get; private set; }
        public void Add(TimeSpan delay, Action work, Action callback = null) { Add(IIL.ZZ(4969) /* null */, null, delay, work, callback); }
        public void Add(string name, object owner, TimeSpan delay, Action work, Action callback = null)
        {
            // After Shutdown(true), new tasks are dropped silently.
            if (IsRemoved) return;
            // Callbacks are only ever run through UI_Callback_Sync.Post, so a callback without a
            // context is rejected up front.
            if (callback != null && UI_Callback_Sync == null) throw new Exception(IIL.ZZ(32584) /* "Callback_Sync is null (no callback thread), but callback is specified for the task in queue." */);
            // Clearing Complete keeps RunQueue from returning at its next check now that there is
            // work again.
            Complete = false;
            // Add task to the end of a queue
            lock (this)
            {
                QueuedTask task = new QueuedTask(name, owner, delay, work, callback);
                // In Skip mode with a non-empty queue, the handler picks one waiting task to keep.
                // For example, with [A running, B waiting] plus new C, if the handler selects C, B
                // is removed and the queue becomes [A, C].
                if (Auto_Run_Mode == RunMode.Skip && taskQueue.Count > 0 )
                {
                    taskQueue.Add(task);

                    QueueStatusEventArgs event_arg = new QueueStatusEventArgs(from x in taskQueue where x.State == TaskState.Waiting select x);

                    OnQueueStatusChanged(event_arg);

                    if (event_arg.SelectedTask == null) throw new Exception(IIL.ZZ(32808) /* "for some reason max_wait task is null" */);

                    // Iterates a copy because the loop modifies the queue; tasks that are not
                    // Waiting are never removed here.
                    foreach (var i in taskQueue.ToArray()) { if (!Object.ReferenceEquals(event_arg.SelectedTask, i) && i.State == TaskState.Waiting) taskQueue.Remove(i); }
                }
                else
                {
                    // Stop queued tasks according to the run mode
                    Stop(Auto_Run_Mode);
                    // Stop runs before the add, so the run mode trims only the existing tasks and
                    // never the new one.
                    taskQueue.Add(task);
                }
            
                // A polling thread is started only if none exists; in separate-thread mode
                // RunQueue clears TaskRunner when the queue drains, so the next Add starts a fresh
                // one.
                if (TaskRunner == null)
                {
                    TaskRunner = new Thread(RunQueue);
                    TaskRunner.Start();
                }
            }
        }
        public void Stop()
        {
            Stop(RunMode.Abort);
        }
        public void Shutdown(bool remove, bool abort = false)
        {
            // IsRemoved makes later Add calls return without queuing anything.
            if (remove) IsRemoved = true;
            Stop();
            
            bool aborted = false;
            if (abort)
            {
                if (TaskRunner != null)
                {
                    try
                    {
                        // Aborting the polling thread skips the Complete and Join path below, so
                        // TaskRunner keeps its reference and IsRunning stays true.
                        TaskRunner.Abort();
                        aborted = true;
                    }
                    catch (global::System.Exception ex)
                    {
                        EPK.IZ(IIL.ZZ(32923) /* "{0}" */, ex.Message);
                    }
                }
            }
            if (!aborted)
            {
                // Complete makes RunQueue return after its current sleep, and Join waits for that
                // to happen.
                Complete = true;
                if (TaskRunner != null)
                {
                    TaskRunner.Join();
                    TaskRunner = null;
                }
            }
        }
        public void Dispose() { Shutdown(true, false); }
        public override string ToString(){ return GetHashCode().ToString() + IIL.ZZ(13963) /* ": " */ + QueueName + IIL.ZZ(32990) /* "\t" */ +IsRunning.ToString(); }
        #endregion
        #region Public Properties
        public readonly RunMode Auto_Run_Mode;
        public readonly String QueueName;
        public bool IsRemoved;
        public bool Use_Separate_Thread;
        #endregion

        #region Private members
        private Thread TaskRunner = null;
        private readonly SynchronizationContext UI_Callback_Sync = null;
        private bool Complete = false;

        private void RunQueue()
        {

            while (true)
            {
                lock (this)
                {
                    // Only the head is considered, and only while it is Waiting and due, so a due
                    // task further back cannot overtake a delayed head.
                    if (taskQueue.Count > 0)
                    {
                        var One_Task = taskQueue.First;
                        if (One_Task.State == TaskState.Waiting && One_Task.IsDue)
                        {

                            // Each task gets its own thread so that Stop can abort it; the state
                            // is set to Running under the lock, so the next poll does not start
                            // the task twice.
                            One_Task.WorkerThread = new Thread(() => RunTask(One_Task));
                            One_Task.State = TaskState.Running;
                            One_Task.WorkerThread.Start();
                        }
                    }
                    else if (Use_Separate_Thread) { TaskRunner = null; break; }
                }   
                // Complete is checked outside the lock after each pass; without separate-thread
                // mode this is the only way the loop ends.
                if (Complete) { return; }
                // Polling every 100 ms means a due task can start up to about 100 ms late.
                Thread.Sleep(100);
            }
            
        }
        private void RunTask(QueuedTask task)
        {
            task.State = TaskState.Running;

            try
            {
                this.Running_Task = task;
                if (null != task.Work) { task.Work(); }
            }
            catch (ThreadAbortException) { EPK.BZ(IIL.ZZ(33084) /* "{0} - Thread aborted" */, task); }
            catch (Exception ex)
            {
                // On failure the task leaves the head at once and its callback is never posted, so
                // the next task can start.
                EPK.DZ(ex, IIL.ZZ(33147) /* "{0} - Error occured. MESSAGE: {1}" */, task);
                task.State = TaskState.Failed;
                Running_Task = null;
                RemoveFirstTask();
            }
            // The runtime re-raises a ThreadAbortException at the end of its catch block, so an
            // aborted task never reaches this point; Stop(Abort) removes such a task itself.
            if (task.State != TaskState.Failed)
            {
                // With a callback, the head stays in the queue until the posted callback finishes
                // on the context's thread, so the next task waits for the callback as well.
                if (task.Callback != null)
                    lock (this)
                        UI_Callback_Sync.Post((o) =>
                        {
                            task.State = TaskState.CallbackRunning;
                            try
                            {
                                task.Callback();
                                task.State = TaskState.Completed;
                            }
                            catch (Exception ex)
                            {
                                EPK.DZ(ex, IIL.ZZ(33466) /* "{0} - Error occured. MESSAGE: {1}" */, task);
                                task.State = TaskState.Failed;
                            }
                            // RemoveFirstTask acts on whatever is first, which relies on this task
                            // still being the head.
                            Running_Task = null;
                            RemoveFirstTask();

                        }, null);
                else { Running_Task = null; RemoveFirstTask(); }
            }
        }
        /// <summary>
        /// Takes the lock itself, so worker threads and posted callbacks can call it; it does
        /// nothing on an empty queue, for example after Stop has already taken the entry out.
        /// </summary>
        private void RemoveFirstTask()
        {
            lock (this) if (taskQueue.Length > 0) taskQueue.MZ();// Remove a task from the begin of a queue                          
        }
        /// <summary>
        /// Abort aborts a running head or drops a waiting head before each add; KeepLast also calls
        /// UZ when the head is busy and more tasks wait; Skip lets the QueueStatusChanged handler
        /// choose one waiting task.
        /// </summary>
        public enum RunMode
        {
            Abort = 0,
            KeepLast = 1,
            Skip = 2
        }

        private void Stop(RunMode mode)
        {
            lock (this)
            {
                if (0 == taskQueue.Count) return;

                QueuedTask first = taskQueue[0];
                // When I call this function if Mode is ABORT, I am trying to abort a task
                // in progress, after this I want to remove it from waiting task lit
                if (RunMode.Abort == mode && first.State == TaskState.Running)
                {
                    try { first.WorkerThread.Abort(); }
                    catch (ThreadAbortException) { }
                    catch (global::System.Exception emergency) { throw new Exception(IIL.ZZ(33023) /* "Stop - error aborting thread." */, emergency); }
                    // The worker no longer reaches its own RemoveFirstTask after the abort, so the
                    // entry is taken out here.
                    QueuedTask task = taskQueue.MZ();
                }
                // This task could be canceled and does not started - just remove it,
                // because thread (task) was not created yet
                if (TaskState.Waiting == first.State)
                {
                    QueuedTask task = taskQueue.MZ();
                }
                // Keep only the last task
                else if (RunMode.KeepLast == mode && taskQueue.Count > 1)
                {
                    QueuedTask task = taskQueue.UZ();
                }
            }
        }
        #endregion
    }
}
