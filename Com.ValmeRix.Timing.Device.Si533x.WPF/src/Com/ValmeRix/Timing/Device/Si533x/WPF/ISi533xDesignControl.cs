using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// A part-specific design view inside Si533xDesignControl: bound to the current design.
    /// </summary>
    internal interface ISi533xDesignControl
    {
        void Bind(Si533xDesign design);
    }
}
