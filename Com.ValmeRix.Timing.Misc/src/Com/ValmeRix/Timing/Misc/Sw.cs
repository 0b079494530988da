namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A stopwatch that runs from its creation.</summary>
    public class Sw : Stopwatch
    {
        public Sw() : base(true) { }
    }

    /// <summary>The Si5332 multiprofile timing's name: a stopwatch started on creation when asked.</summary>
    public class AutoStopwatch : Stopwatch
    {
        public AutoStopwatch(bool start) : base(start) { }
    }

    /// <summary>The ClockBuilder app's dashboard's name for it: a stopwatch started on creation when asked.</summary>
    public class OperationDurationStopwatch : AutoStopwatch
    {
        public OperationDurationStopwatch(bool start) : base(start) { }
    }
}
