using Com.ValmeRix.Timing.Device.Si55xx.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
    public interface ISi55xxDesignBind
    {
        /// <summary>
        /// Gives the view the design it should show and edit.
        /// </summary>
        void Bind(Si55xxDesign design);
    }
}

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
    public interface ISi55xxBindClock
    {
        /// <summary>
        /// Gives the view the design and the name of the clock it should show and edit.
        /// </summary>
        void Bind(Si55xxDesign design, string clock_name);
    }
}
