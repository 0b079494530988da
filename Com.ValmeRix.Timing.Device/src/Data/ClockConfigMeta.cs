namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>What the frequency planners tell of a clock: its name in a design.</summary>
    public class ClockConfigMeta
    {
        private readonly IClockConfig clock;

        public ClockConfigMeta(IClockConfig clock) { this.clock = clock; }

        /// <summary>The clock's name (the same in every design).</summary>
        public string Name(object design) { return clock.Name; }
    }
}
