/*
 * Runs queued actions in the background. Add queues a task with a delay and starts one polling
 * worker thread if none is running. Every 100 ms the worker checks the head of the queue and, once
 * it is Waiting and due, starts it on its own thread. After the run action, an optional post
 * action is sent to the SynchronizationContext given to the constructor, and the head is passed to
 * RemoveFirst. The queue is guarded by lock(this) and shared with the worker, the task threads and
 * the context callbacks. Policy decides what happens to queued tasks when a new task arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Free.Misc;
using Com.ValmeRix.Timing.Misc;

namespace A {
    /// <summary>
    /// Event data that carries one text message, which ToString also returns.
    /// </summary>
    public class MessageEventArgs : EventArgs,MC {
        private string message;
        public MessageEventArgs() {}
        public MessageEventArgs(string message, params object[] args) {
            // The message is built from the format string and args by TextFunctions.Format.
            Message = TextFunctions.Format(message, args);
        }
        public string Message {
            get {
                return message;
            }
            set {
                message = value;
            }
        }
        public override string ToString() {
            return Message;
        }
    }
    public class BTManager : IDisposable {
        public readonly QueuePolicy Policy;
        private BTask runningTask;
        public readonly string Name;
        /// <summary>
        /// When set, Add returns without queuing anything; Stop(true) sets it.
        /// </summary>
        public bool Disabled;
        /// <summary>
        /// When set, the worker loop ends once the queue is empty, and the next Add starts a new
        /// worker.
        /// </summary>
        public bool StopWhenIdle;
        private Thread worker;
        private readonly SynchronizationContext postContext;
        /// <summary>
        /// Set by Stop and cleared by every Add, so a worker started after a Stop does not quit
        /// after its first pass.
        /// </summary>
        private bool stopRequested;
        private readonly Com.ValmeRix.Timing.Misc.PelsaRel<BTask> tasks;
        public BTManager(string manager, QueuePolicy policy, bool stopWhenIdle, SynchronizationContext postContext = null) {
            tasks = new Com.ValmeRix.Timing.Misc.PelsaRel<BTask>();
            Name = manager;
            this.postContext = postContext;
            Policy = policy;
            StopWhenIdle = stopWhenIdle;
        }
        /// <summary>
        /// Under the Select policy this must have a handler that sets Selected; otherwise Add
        /// throws.
        /// </summary>
        public event EventHandler<TaskSelectEventArgs> SelectTask;
        public bool HasTasks {
            get {
                return tasks.Length>0;
            }
        }
        public bool IsWorking {
            get {
                return worker != null;
            }
        }
        public BTask Running_Task {
            get {
                return runningTask;
            }
            private set {
                runningTask = value;
            }
        }
        public void Add(TimeSpan delay,Action run,Action post = null) {
            Add(LN.H(0x1369),null,delay,run,post);
        }
        /// <summary>
        /// Under Select with tasks already queued, the handler picks which waiting task survives.
        /// Under any other policy, ApplyPolicy runs on the existing queue before the new task is
        /// appended.
        /// </summary>
        public void Add(string description,object tag,TimeSpan delay,Action run,Action post = null) {
            if(Disabled)
                return;
            // A post action can only run through postContext, so it is refused up front when no
            // context was given.
            if(post != null&&postContext == null)
                throw new Exception(LN.H(0x7FC7));
            stopRequested = false;
            lock(this) {
                BTask task = new BTask(description,tag,delay,run,post);
                // Example: the queue holds A (Running) and B (Waiting) and C is added. If the
                // handler selects C, B is removed and the queue becomes A, C. A task that is not
                // Waiting is never removed here.
                if(Policy == QueuePolicy.Select&&tasks.Count>0) {
                    tasks.Add(new BTask[] { task });
                    TaskSelectEventArgs selectArgs = new TaskSelectEventArgs(tasks.Where((BTask x) => x.State == TaskState.Waiting));
                    OnSelectTask(selectArgs);
                    if(selectArgs.Selected == null)
                        throw new Exception(LN.H(0x80A7));
                    foreach(var pending in tasks.ToArray()) {
                        if((ReferenceEquals(selectArgs.Selected,pending))||(pending.State != TaskState.Waiting))
                            continue;
                        tasks.Remove(pending);
                    }
                } else {
                    ApplyPolicy(Policy);
                    tasks.Add(new BTask[] { task });
                }
                // At most one worker is created; it is cleared when it stops idle or is joined by
                // Stop.
                if(worker == null) {
                    worker = new Thread(WorkerLoop);
                    worker.Start();
                }
            }
        }
        public void Cancel() {
            ApplyPolicy(QueuePolicy.AbortCurrent);
        }
        /// <summary>
        /// Cancel runs first so a running head task is aborted. If abort is requested and the
        /// worker's Abort call returns, the flag-and-join path is skipped.
        /// </summary>
        public void Stop(bool disable,bool abort = false) {
            if(disable)
                Disabled = true;
            Cancel();
            bool aborted = false;
            if(abort&&worker != null) {
                try {
                    worker.Abort();
                    aborted = true;
                } catch(Exception exception) {
                    Log.I(LN.H(0x811A),exception.Message);
                }
            }
            if(!aborted) {
                stopRequested = true;
                if(worker != null) {
                    // Join waits until the loop's next pass sees stopRequested, which can take up
                    // to one 100 ms sleep.
                    worker.Join();
                    worker = null;
                }
            }
        }
        public void Dispose() {
            Stop(true);
        }
        public override string ToString() {
            return GetHashCode().ToString() + LN.H(0x3713) + Name + LN.H(0x815D) + IsWorking.ToString();
        }
        /// <summary>
        /// Acts only on the head task. first keeps pointing at that same object, so the later
        /// checks test its state even after KX has been called.
        /// </summary>
        private void ApplyPolicy(QueuePolicy policy) {
            lock(this) {
                if(tasks.Count == 0)
                    return;
                BTask first = tasks[0];
                if(policy == QueuePolicy.AbortCurrent&&first.State == TaskState.Running) {
                    try {
                        first.WorkerThread.Abort();
                    } catch(ThreadAbortException) {
                    } catch(Exception exception) {
                        throw new Exception(LN.H(0x817E),exception);
                    }
                    tasks.KX();
                }
                if(first.State == TaskState.Waiting) {
                    tasks.KX();
                    return;
                }
                if(policy == QueuePolicy.KeepCurrent&&tasks.Count>1)
                    tasks.YX();
            }
        }
        /// <summary>
        /// Only the head is ever started. A due task behind a head that is not yet due keeps
        /// waiting.
        /// </summary>
        private void WorkerLoop() {
            while(true) {
                lock(this) {
                    if(tasks.Count>0) {
                        BTask first = tasks.First;
                        if(first.State == TaskState.Waiting&&first.IsDue) {
                            // Each task runs on its own thread so the loop keeps polling and
                            // ApplyPolicy can abort the task. State is set to Running under the
                            // lock so the next pass does not start it again.
                            first.WorkerThread = new Thread(() => Execute(first));
                            first.State = TaskState.Running;
                            first.WorkerThread.Start();
                        }
                    } else if(StopWhenIdle) {
                        worker = null;
                        break;
                    }
                }
                if(stopRequested)
                    return;
                Thread.Sleep(100);
            }
        }
        /// <summary>
        /// Runs on the task's own thread. The worker starts the head only while it is Waiting, so
        /// nothing else starts while this task is Running or Posting.
        /// </summary>
        private void Execute(BTask task) {
            task.State = TaskState.Running;
            try {
                Running_Task = task;
                Action run = task.Run;
                if(run != null)
                    run();
            } catch(ThreadAbortException) {
                Log.O(LN.H(0x81BB),task);
            } catch(Exception exception) {
                // A failed task skips its post action and releases the head at once.
                Log.P(exception,LN.H(0x81FA),task);
                task.State = TaskState.Failed;
                Running_Task = null;
                RemoveFirst();
            }
            if(task.State != TaskState.Failed) {
                if(task.Post != null) {
                    lock(this) {
                        // With a post action, RunPost on the context releases the head later;
                        // otherwise it is released right away.
                        postContext.Post(state => RunPost(task),null);
                    }
                } else {
                    Running_Task = null;
                    RemoveFirst();
                }
            }
        }
        /// <summary>
        /// Runs on postContext. The head is released whether the post action succeeds or fails.
        /// </summary>
        private void RunPost(BTask task) {
            task.State = TaskState.Posting;
            try {
                task.Post();
                task.State = TaskState.Completed;
            } catch(Exception exception) {
                Log.P(exception,LN.H(0x8339),task);
                task.State = TaskState.Failed;
            }
            Running_Task = null;
            RemoveFirst();
        }
        private void RemoveFirst() {
            lock(this) {
                if(tasks.Length>0) {
                    tasks.KX();
                }
            }
        }
        /// <summary>
        /// Throws when no handler is attached, so a Select manager needs a subscriber before a
        /// second task is added.
        /// </summary>
        protected virtual void OnSelectTask(TaskSelectEventArgs e) {
            EventHandler<TaskSelectEventArgs> eventHandler = SelectTask;
            if(eventHandler == null) {
                throw new Exception(LN.H(0x821F));
            }
            eventHandler(this,e);
        }
        public class BTask {
            /// <summary>
            /// Shared by all tasks, so Ids count up from 1 across every manager.
            /// </summary>
            private static ulong lastId;
            public readonly string Description;
            public readonly object Tag;
            internal readonly Action Run;
            internal readonly Action Post;
            internal TaskState State;
            internal Thread WorkerThread;
            private readonly DateTimeOffset created;
            public readonly DateTimeOffset DueTime;
            public readonly ulong Id;
            public BTask(string description,object tag,TimeSpan delay,Action run,Action post) {
                Description = description;
                Tag = tag;
                Run = run;
                Post = post;
                created = DateTimeOffset.Now;
                DateTimeOffset dateTimeOffset = created;
                // DueTime is the creation time plus the span returned by NumberHelpers.T for this
                // delay.
                TimeSpan timeSpan = NumberHelpers.T(TimeSpan.Zero,delay,delay);
                DueTime = dateTimeOffset.Add(timeSpan);
                Id = ++lastId;
            }
            internal bool IsDue {
                get {
                    return DueTime<=DateTimeOffset.Now;
                }
            }
            /// <summary>
            /// text stays empty when there is no description.
            /// </summary>
            public override string ToString() {
                string text = string.Empty;
                if(!string.IsNullOrEmpty(Description))
                    text = LN.H(0x8313);
                return string.Format(LN.H(0x831A),Id,text,Description);
            }
        }
        public class TaskSelectEventArgs : EventArgs {
            /// <summary>
            /// A deferred filter over the live queue, so it shows whichever tasks are Waiting when
            /// it is enumerated. Add matches Selected by reference.
            /// </summary>
            public readonly IEnumerable<BTask> Pending;
            public BTask Selected;
            public TaskSelectEventArgs(IEnumerable<BTask> pending) {
                Pending = pending;
            }
        }
        /// <summary>
        /// A task goes Waiting, Running, then Posting only if it has a post action. Completed is
        /// set only after a post action succeeds, and Failed after any exception.
        /// </summary>
        public enum TaskState {
            Waiting,
            Running,
            Posting,
            Completed,
            Failed
        }
        public enum QueuePolicy {
            AbortCurrent,
            KeepCurrent,
            Select
        }
    }
}
