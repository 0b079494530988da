using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// The input config's key under the name the input type editor binds and watches: the
    /// Si5332 input's type is its Clock_Input_Type.
    /// </summary>
    internal static class ClockInputConfig
    {
        public static readonly string Type_Key = nameof(Si5332ClockInputConfig.Clock_Input_Type);
    }

    /// <summary>
    /// The editor of an input clock's parameters: the clock it is bound to, by name.
    /// </summary>
    public class GlobalParamControlsEditor : ContentControl
    {
        protected ISingleDeviceDesign Design { get; private set; }
        protected IClock Clock { get; private set; }

        public virtual void Bind(ISingleDeviceDesign design, IClock clock)
        {
            this.Design = design;
            this.Clock = clock;
            this.Content = clock.Name;
        }
    }
}
