using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace A
{
    // The views of the Si533x wizard pages (each page shows one and binds it to the current design).

    /// <summary>
    /// The format of an output clock, following its changes.
    /// </summary>
    internal class Si533xOutputFormatLabel : Label
    {
        private Si533xClockOutputConfig Output;
        private bool Short;

        /// <summary>
        /// with_spread: the row also shows the spread-spectrum setting (OutputSpreadSpectrumPanel), so the mode takes its short name.
        /// </summary>
        public void Bind_Output(Si533xClockOutputConfig output, bool with_spread)
        {
            Output = output;
            Short = with_spread;
            Output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
            Update();
        }

        private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update();
        }

        private void Update()
        {
            var format = Output.Format;
            Content = format == null ? string.Empty : (Short ? format.Mode_String_Short : format.Mode_String) + " " + format.IO_Voltage + " V";
        }
    }

    /// <summary>
    /// A view of one row per clock of the design: the clock's name, then the controls that the row
    /// maker gives it. Each Bind_Design makes the rows again for the design given.
    /// </summary>
    public abstract class Si533xClockRowsView : StackPanel, ISi533xDesignControl
    {
        protected abstract IEnumerable<ClockConfig> Clocks(Si533xDesign design);

        protected abstract IEnumerable<FrameworkElement> Row(Si533xDesign design, ClockConfig clock);

        public void Bind_Design(Si533xDesign design)
        {
            Children.Clear();
            foreach (var clock in Clocks(design))
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                var name = new ClockNameControl();
                name.Bind(clock);
                row.Children.Add(name);
                foreach (var element in Row(design, clock))
                    row.Children.Add(element);
                Children.Add(row);
            }
        }
    }

    /// <summary>
    /// Input clocks: each input's use (reference or unused).
    /// </summary>
    public class Si533xInputClocksView : Si533xClockRowsView
    {
        public bool First_Bind { get; set; }

        protected override IEnumerable<ClockConfig> Clocks(Si533xDesign design)
        {
            return design.Config.Inputs.Cast<ClockConfig>();
        }

        protected override IEnumerable<FrameworkElement> Row(Si533xDesign design, ClockConfig clock)
        {
            var mode = new ClockInputConfigModeControl();
            mode.Bind(clock);
            yield return mode;
        }
    }

    /// <summary>
    /// Output clocks: each output's mode and its divider.
    /// </summary>
    public class Si533xOutputClocksView : Si533xClockRowsView
    {
        protected override IEnumerable<ClockConfig> Clocks(Si533xDesign design)
        {
            return design.Config.Outputs.Cast<ClockConfig>();
        }

        protected override IEnumerable<FrameworkElement> Row(Si533xDesign design, ClockConfig clock)
        {
            var mode = new Si533xOutputConfigModeControl();
            mode.Bind(clock);
            yield return mode;
            var divider = new DividerChoicePopup();
            divider.Bind(design, clock.Name);
            yield return divider;
        }
    }

    /// <summary>
    /// A profile's view (the profile pages, and the inputs page of Si5339B/C): the inputs, then each
    /// output's spread spectrum in that profile.
    /// </summary>
    internal class Si533xProfileView : Si533xInputClocksView
    {
        public int Profile { get; set; }

        protected override IEnumerable<ClockConfig> Clocks(Si533xDesign design)
        {
            return base.Clocks(design).Concat(design.Config.Outputs.Cast<ClockConfig>());
        }

        protected override IEnumerable<FrameworkElement> Row(Si533xDesign design, ClockConfig clock)
        {
            var output = clock as Si533xClockOutputConfig;
            if (output == null)
                return base.Row(design, clock);
            var spread = new SpreadSpectrumPopup();
            spread.SetOutput(output, Profile);
            return new FrameworkElement[] { spread };
        }
    }

    /// <summary>
    /// The universal pins of Si5338 and Si5310: each pin's function.
    /// </summary>
    internal class Si533xUniversalPinsView : StackPanel, ISi533xDesignControl
    {
        public void Bind_Design(Si533xDesign design)
        {
            Children.Clear();
            foreach (var pin in design.Config.Misc.Pins)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new Label { Content = pin.Name });
                var function = new Com.ValmeRix.Timing.WPF.Controls.ComboEditControl<Si533xPinControlledFunction>();
                function.Bind(pin, "Control_Function", pin.Available_Functions, false, false);
                row.Children.Add(function);
                Children.Add(row);
            }
        }
    }

    /// <summary>
    /// The universal pins of Si5339 and Si5311.
    /// </summary>
    internal class Si5339UniversalPinsView : Si533xUniversalPinsView
    {
        public bool First_Bind { get; set; }
    }

    /// <summary>
    /// The configuration part of OutputFreqsView: each output's format and spread spectrum (OutputSpreadSpectrumPanel).
    /// </summary>
    internal class Si533xOutputConfigsView : StackPanel
    {
        public void Bind_Design(Si533xDesign design)
        {
            Children.Clear();
            foreach (var output in design.Config.Outputs)
            {
                var panel = new OutputSpreadSpectrumPanel();
                panel.SetOutput(output);
                Children.Add(panel);
            }
        }
    }

    /// <summary>
    /// The output driver page's view: a driver panel (drive, format, mode, disabled state) per output.
    /// </summary>
    internal class Si533xOutputDriversView : StackPanel
    {
        public void Bind_Design(Si533xDesign design)
        {
            Children.Clear();
            foreach (var output in design.Config.Outputs)
            {
                var panel = new OutputClockPanel();
                panel.Bind_Output(output);
                Children.Add(panel);
            }
        }
    }

    /// <summary>
    /// The outputs of the supply page's diagram: each output's format and slew rate (SupplyOutputPanel).
    /// </summary>
    internal class Si533xSupplyOutputsView : StackPanel
    {
        public void Bind_Design(Si533xDesign design)
        {
            Children.Clear();
            foreach (var output in design.Config.Outputs)
            {
                var panel = new SupplyOutputPanel();
                panel.SetOutput(output);
                Children.Add(panel);
            }
        }
    }
}
