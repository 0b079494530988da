using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Event data that carries one value (the Si538x views take the unlocked features' change so).</summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value) { Value = value; }

        public T Value { get; private set; }
    }
}
