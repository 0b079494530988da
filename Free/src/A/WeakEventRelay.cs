namespace A
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds the target and the owner only through weak references, so the relay keeps neither of
    /// them alive.
    /// </summary>
    public class WeakEventRelay<TTarget, TOwner, TArgs> where TTarget : class
    {
        private Action<TTarget, object, TArgs> sender = null;
        private Action<WeakEventRelay<TTarget, TOwner, TArgs>, TOwner> destroyer = null;
        private WeakReference target;
        private WeakReference owner;

        public WeakEventRelay(TTarget target, TOwner owner)
        {
            if (target == null)
            {
                throw new ArgumentNullException(UPL.ZZ(4390));
            }
            if (owner == null)
            {
                throw new ArgumentNullException(UPL.ZZ(4407));
            }
            this.target = new WeakReference(target);
            this.owner = new WeakReference(owner);
        }

        public void Raise(object source, TArgs args)
        {
            TTarget local = (TTarget) this.target.Target;
            // Once the target has been collected, raising detaches the relay instead of delivering
            // the event.
            if (local == null)
            {
                this.Detach();
            }
            else if (this.Sender != null)
            {
                this.Sender(local, source, args);
            }
        }

        public void Detach()
        {
            TOwner local = (TOwner) this.owner.Target;
            if (this.Destroyer != null)
            {
                // Destroyer runs at most once, and only while the owner is alive. If the owner is
                // already gone, Destroyer stays set.
                if (local != null)
                {
                    this.Destroyer(this, local);
                    this.Destroyer = null;
                }
            }
        }

        public Action<TTarget, object, TArgs> Sender
        {
            get => 
                this.sender;
            set
            {
                // Only static methods are accepted, because an instance delegate would hold its
                // object strongly and defeat the weak reference.
                if ((value != null) && !value.Method.IsStatic)
                {
                    throw new ArgumentException(UPL.ZZ(3934));
                }
                this.sender = value;
            }
        }

        public Action<WeakEventRelay<TTarget, TOwner, TArgs>, TOwner> Destroyer
        {
            get => 
                this.destroyer;
            set
            {
                if ((value != null) && !value.Method.IsStatic)
                {
                    throw new ArgumentException(UPL.ZZ(4154));
                }
                this.destroyer = value;
            }
        }
    }
}
