using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>The input's mode editor under the name the Si5348 inputs view gives it (Controls.Si538xInputClockConfigStatePopupEdit).</summary>
    public class Si538xInputClockConfigStatePopupEdit : Controls.Si538xInputClockConfigStatePopupEdit
    {
    }

    /// <summary>The input's PLL choice under the name the Si5348 inputs view gives it (Controls.Si538xClockInputPLLSelectPopupEdit).</summary>
    public class Si538xClockInputPLLSelectPopupEdit : Controls.Si538xClockInputPLLSelectPopupEdit
    {
    }

    /// <summary>
    /// A clock input's line on the Si5348 inputs view: its name and frequency, bound by the clock name
    /// (Si538xUIUtils.Bind_Clock_Controls).
    /// </summary>
    public class Si538xClockInputInfoControl : TextBlock, IBindClock<Si538xDesign>
    {
        public void Bind(Si538xDesign design, string clock_name)
        {
            var clock = design.Config.Inputs[clock_name];
            Text = clock.Name + ": " + clock.Frequency;
        }
    }

    /// <summary>
    /// The clock that the crystal pins (XA/XB) take on the Si5341 inputs view: the pins' mode and frequency.
    /// </summary>
    public class ConnectedClockInspectorControl : TextBlock
    {
        public void Bind(Si538xDesign design, Si538xXAXBConfig xaxb)
        {
            Text = xaxb.Name + ": " + xaxb.Mode + ", " + xaxb.Frequency;
        }
    }
}
