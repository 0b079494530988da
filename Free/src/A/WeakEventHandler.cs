namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public abstract class WeakEventHandler<TSender, TEventArgs> : IDisposable where TEventArgs: EventArgs
    {
        /// <summary>
        /// Each closed generic type has its own list and counter, and neither is locked.
        /// </summary>
        private static List<WeakEventHandler<TSender, TEventArgs>> instances = new List<WeakEventHandler<TSender, TEventArgs>>();
        private WeakReference target;
        private WeakReference source;
        private MethodInfo method;
        private static int creationCount;

        protected abstract void Attach(TSender sender);
        protected void OnEvent(object sender, TEventArgs e)
        {
            object target = this.target.Target;
            if (target != null)
            {
                try
                {
                    // The handler is invoked by reflection, and any exception it throws is
                    // swallowed.
                    this.method.Invoke(target, new object[] { sender, e });
                }
                catch (Exception)
                {
                }
            }
        }

        protected abstract void Detach(TSender sender);
        protected WeakEventHandler(TSender sender, EventHandler<TEventArgs> handler)
        {
            if (sender == null)
            {
                throw new ArgumentNullException();
            }
            this.method = handler.Method;
            this.target = new WeakReference(handler.Target);
            this.source = new WeakReference(sender);
            creationCount++;
            // Every 100th construction sweeps the list, disposing and removing handlers whose
            // target has been collected.
            if (creationCount >= 100)
            {
                for (int i = 0; i < instances.Count; i++)
                {
                    WeakEventHandler<TSender, TEventArgs> handlerEntry = instances[i];
                    if ((handlerEntry != null) && (handlerEntry.target != null))
                    {
                        if (!handlerEntry.target.IsAlive)
                        {
                            handlerEntry.Dispose();
                            instances.RemoveAt(i);
                            // Steps back one so the entry that shifted into slot i is not skipped.
                            i--;
                        }
                        continue;
                    }
                }
                creationCount = 0;
            }
            instances.Add(this);
            this.Attach(sender);
        }

        /// <summary>
        /// Detaches only while the source is alive. The instance stays in the list until a sweep
        /// finds its target collected.
        /// </summary>
        public void Dispose()
        {
            object target = this.source.Target;
            if (target != null)
            {
                this.Detach((TSender) target);
            }
        }
    }
}
