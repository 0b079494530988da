using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    // The views and helpers that the Si533x input, profile, output and design controls name, in their
    // plainest working form.

    /// <summary>
    /// Binds the clock controls inside a panel (each names its clock in its Tag) to the design.
    /// </summary>
    internal static class ClockBindUtils
    {
        public static void Bind_Controls(Si533xDesign design, Panel panel)
        {
            TimingUIUtils.Bind_Clock_Controls(design, panel);
        }
    }

    /// <summary>
    /// Binds the clock controls of the timing block diagram (each names its clock in its Tag) to the design.
    /// </summary>
    internal static class BlockDiagramUtils
    {
        public static void Bind_Diagram(Si533xDesign design, Panel panel)
        {
            TimingUIUtils.Bind_Clock_Controls(design, panel);
        }
    }

    /// <summary>
    /// The input's mode (its input type): the input-mode combo of the Si533x input panels.
    /// </summary>
    public class ClockInputModeControl : Com.ValmeRix.Timing.Device.Common1.WPF.Si533x.Control_Panel.ComboTwoInputModesEdit533x5332_5338
    {
    }

    /// <summary>
    /// The input's details: its frequency, whose choices and ranges follow the input type (the callers bind
    /// it again when the type changes).
    /// </summary>
    public class ClockInputDetailsControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl
    {
    }

    /// <summary>
    /// The settings of each profile: its name and the loop bandwidth of the profile's input (the input of
    /// the profile's index).
    /// </summary>
    public class ProfileSettingsControl : StackPanel, IBindDesign
    {
        public void Bind_Design(Si533xDesign design)
        {
            Children.Clear();
            for (int i = 0; i < design.Config.Misc.Profiles.Count; i++)
            {
                var input = design.Config.Inputs.Items.FirstOrDefault(x => x.Index == i);
                if (input == null)
                    continue;
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new TextBlock { Text = design.Config.Misc.Profiles[i].Profile, VerticalAlignment = VerticalAlignment.Center });
                var loop_bandwidth = new LoopBandwidthControl();
                row.Children.Add(loop_bandwidth);
                loop_bandwidth.Bind_Profile(design, input.Name, i);
                Children.Add(row);
            }
        }
    }

    /// <summary>
    /// The output channels of one profile: the output clocks view (a row per output).
    /// </summary>
    internal class Si533xClockOutputChannelsControl : Controls.DesignOutputClocksControl
    {
    }

    /// <summary>
    /// The design view of a part inside Si533xDesignControl: its inputs, then its outputs.
    /// </summary>
    internal class Si533xPartDesignControl : UserControl, ISi533xDesignControl
    {
        private readonly A.Si533xInputClocksView Inputs = new A.Si533xInputClocksView();
        private readonly A.Si533xOutputClocksView Outputs = new A.Si533xOutputClocksView();

        public Si533xPartDesignControl()
        {
            var panel = new StackPanel();
            panel.Children.Add(Inputs);
            panel.Children.Add(Outputs);
            Content = panel;
        }

        public void Bind(Si533xDesign design)
        {
            Inputs.Bind_Design(design);
            Outputs.Bind_Design(design);
        }
    }

    /// <summary>
    /// The design view of si5332.
    /// </summary>
    internal class Si5332DesignControl : Si533xPartDesignControl
    {
    }

    /// <summary>
    /// The design view of si5330.
    /// </summary>
    internal class Si5330DesignControl : Si533xPartDesignControl
    {
    }

    /// <summary>
    /// The FSEL truth table that the outputs' profile page opens. The table (which FSEL levels select
    /// which profile) is chip data the code does not hold: the dialog shows it blank.
    /// </summary>
    internal class Si533xFSELTruthTableDialog : Window
    {
        public Si533xFSELTruthTableDialog()
        {
            Title = "FSEL truth table";
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new Grid { MinWidth = 200, MinHeight = 60 });
            var close = new Button { Content = "Close", IsCancel = true, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 75 };
            panel.Children.Add(close);
            Content = panel;
        }
    }
}

namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using System.Collections.Generic;
    using Com.ValmeRix.Timing.WPF.Controls;

    /// <summary>
    /// The frequency of a clock (the framework's clock frequency control) under the name the block diagram uses.
    /// </summary>
    public class ClockFrequencyControl : Com.ValmeRix.Timing.Device.WPF.Controls.ClockFrequencyControl
    {
    }

    /// <summary>
    /// The multisynth frame of the block diagram: bound to an output clock by its name.
    /// </summary>
    internal interface IMultSynthFrame
    {
        void Bind(Si533xDesign design, string clock_name);
    }

    /// <summary>
    /// The outputs of the multiply/divide view: the output clocks view (a row per output).
    /// </summary>
    internal class OutputClocksControl : DesignOutputClocksControl
    {
        public void Bind_Outputs(Si533xClockOutputConfig[] outputs)
        {
            Bind(outputs);
        }
    }

    /// <summary>
    /// The value of an output clock in the output clocks view: its frequency.
    /// </summary>
    internal class DesignOutputClockValueControl : ClockFrequencyControl
    {
    }

    /// <summary>
    /// The profile an output clock belongs to (its profile index), one choice per profile of the design,
    /// shown by the profile's name.
    /// </summary>
    internal class DesignProfileComboControl : ComboEditControl<int>
    {
        private Si533xClockOutputConfig output;

        public void Bind(Si533xClockOutputConfig output)
        {
            this.output = output;
            var indexes = new List<int>();
            foreach (Si533xProfile profile in output.Design.Config.Misc.Profiles)
                indexes.Add(profile.Profile_Index);
            Bind(output, nameof(Si533xClockOutputConfig.Profile_Index), indexes, false, false);
        }

        protected override string Caption_Fixed(ComboEditCaptionMode mode, int item)
        {
            foreach (Si533xProfile profile in this.output.Design.Config.Misc.Profiles)
                if (profile.Profile_Index == item)
                    return profile.Profile;
            return base.Caption_Fixed(mode, item);
        }
    }

    /// <summary>
    /// The frequency an output clock shows when measured: with spread spectrum up, the top of the spread.
    /// </summary>
    internal class DesignOutputWhenMeasuringControl : DesignOutputClockControl
    {
        public void Bind(Si533xClockOutputConfig output)
        {
            Bind(output, true);
        }
    }

    /// <summary>
    /// The low-jitter output choice of the output's profile, bound from the output.
    /// </summary>
    internal class DesignLipsInputClocksControl : DesignLipsInputClockControl
    {
        public void Bind(Si533xClockOutputConfig output)
        {
            Bind(output.Design, output.Profile_Index);
        }
    }

    /// <summary>
    /// The configuration of an output clock in the output clocks view: its source.
    /// </summary>
    internal class DesignOutputClockConfigControl : DesignOutputClockSourceControl
    {
    }
}
