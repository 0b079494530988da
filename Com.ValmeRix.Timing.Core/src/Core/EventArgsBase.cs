namespace Com.ValmeRix.Timing.Core
{
    /// <summary>The base of the device log's event data: a message that the derived data fill in (A.MessageEventArgs).</summary>
    public class EventArgsBase : global::A.MessageEventArgs
    {
        public EventArgsBase() { }
    }
}
