using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// A Si533x view that shows and edits the design it is bound to.
    /// </summary>
    public interface IBindDesign
    {
        void Bind_Design(Si533xDesign design);
    }

    /// <summary>
    /// A Si533x view of one output clock, bound by the clock's name in a design or by its config.
    /// </summary>
    public interface IBindOutputClock
    {
        void Bind(Si533xDesign design, string clock_name);

        void Bind(Si533xClockOutputConfig output);
    }
}

namespace Com.ValmeRix.Timing.Device.Common1.WPF.Si533x
{
    /// <summary>
    /// A Si533x panel that shows and edits the design it is bound to.
    /// </summary>
    public interface IBind_Si533x_Design
    {
        void Bind(Si533xDesign design);
    }
}
