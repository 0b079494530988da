using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.WPF;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.Si533x.Control_Panel
{
    // The parts of the Si5332/Si5338 inputs control panel that its markup names, in their plainest
    // working form.

    /// <summary>
    /// The source of the input (its input pin): the input pin selector.
    /// </summary>
    internal class Clock_Source_533x_Si5332_Si5338 : UIClockInputPin
    {
    }

    /// <summary>
    /// The input's information: its frequency, whose choices and ranges follow the input type (the panel
    /// binds it again when the type changes).
    /// </summary>
    internal class ClockInputInfoPanel : ClockInputDetailsControl
    {
    }

    /// <summary>
    /// The input's settings in one profile: the profile's loop bandwidth.
    /// </summary>
    internal class Input_Profile_533x_Si5332_Si5338 : StackPanel
    {
        private readonly LoopBandwidthControl Loop_Bandwidth_Edit = new LoopBandwidthControl();

        public Input_Profile_533x_Si5332_Si5338()
        {
            Children.Add(Loop_Bandwidth_Edit);
        }

        public void Bind(Si533xDesign design, string clock_name, int profile)
        {
            Loop_Bandwidth_Edit.Bind_Profile(design, clock_name, profile);
        }
    }

    /// <summary>
    /// The resync source: one of the profile's outputs, chosen by name.
    /// </summary>
    internal class ResyncSourceEdit533x : ComboEditControl<string>
    {
        public void Bind(Si533xClockOutputConfig[] outputs)
        {
            Init(outputs.Select(o => o.User_Name).ToArray(), false, false);
        }
    }

    /// <summary>
    /// The inputs of the design, each with its name and its input mode (which two inputs a profile shows is
    /// not stated: every input is shown, whatever the profile).
    /// </summary>
    internal class Two_Inputs_Clock_533x_Si5332_Si5338 : StackPanel
    {
        public void Bind(Si533xDesign design, int profile)
        {
            Children.Clear();
            foreach (var input in design.Config.Inputs.Items)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                var name = new Single_Clock_Input_533x_Si5332_Si5338();
                name.Bind(input);
                row.Children.Add(name);
                var mode = new ComboTwoInputModesEdit533x5332_5338();
                mode.Bind(input);
                row.Children.Add(mode);
                Children.Add(row);
            }
        }
    }
}
