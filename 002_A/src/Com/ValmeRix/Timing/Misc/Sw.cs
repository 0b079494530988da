namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>A stopwatch that runs from its creation.</summary>
    public class Sw : Stopwatch
    {
        public Sw() : base(true) { }
    }
}
