using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Timing_Tool_Wizards.Wizard_Pages
{
    /// <summary>
    /// The device clock configuration: the design's input clocks, then its output clocks.
    /// </summary>
    public class Si5332_Clock_Configuration_Display : StackPanel, Si5332_Design_Display
    {
        private readonly Si5332InputClockControl Inputs = new Si5332InputClockControl();
        private readonly Si5332OutputClockControl Outputs = new Si5332OutputClockControl();

        public Si5332_Clock_Configuration_Display()
        {
            this.Children.Add(this.Inputs);
            this.Children.Add(this.Outputs);
        }

        public void Display(Si5332Design design)
        {
            this.Inputs.Bind(design, true);
            this.Outputs.Bind(design);
        }
    }

    /// <summary>
    /// The input clocks of the design.
    /// </summary>
    public class Si5332_Input_Clocks_Display : Si5332InputClockControl, Si5332_Design_Display
    {
        public void Display(Si5332Design design)
        {
            this.Bind(design, true);
        }
    }

    /// <summary>
    /// One output clock editor per output of the design.
    /// </summary>
    public class Si5332_Output_Clocks_Display : Si5332OutputClockControl, Si5332_Design_Display
    {
        public void Display(Si5332Design design)
        {
            this.Bind(design);
        }
    }

    /// <summary>
    /// The dynamic configuration: the number of profiles of the design.
    /// </summary>
    public class Si5332_Profiles_Display : StackPanel, Si5332_Design_Display
    {
        private readonly TextBox Num_Profiles = new TextBox();

        public Si5332_Profiles_Display()
        {
            this.Children.Add(new TextBlock() { Text = "Profiles:" });
            this.Children.Add(this.Num_Profiles);
        }

        public void Display(Si5332Design design)
        {
            this.Num_Profiles.SetBinding(TextBox.TextProperty, new Binding("Num_Profiles") { Source = design.Config.Profiles, Mode = BindingMode.TwoWay });
        }
    }

    /// <summary>
    /// The static configuration: the crystal or package choice, which the wizard needs set
    /// (None is no choice).
    /// </summary>
    public class Si5332_Static_Settings_Display : StackPanel, Si5332_Design_Display
    {
        private readonly ComboBox Crystal_Package_Selection = new ComboBox();

        public Si5332_Static_Settings_Display()
        {
            this.Crystal_Package_Selection.ItemsSource = Enum.GetValues(typeof(Si5332PackageSelection));
            this.Children.Add(new TextBlock() { Text = "Crystal/package:" });
            this.Children.Add(this.Crystal_Package_Selection);
        }

        public void Display(Si5332Design design)
        {
            this.Crystal_Package_Selection.SetBinding(ComboBox.SelectedItemProperty, new Binding(nameof(Si5332MiscConfig.Crystal_Package_Selection)) { Source = design.Config.Misc, Mode = BindingMode.TwoWay });
        }
    }

    /// <summary>
    /// The design's text report (its frequency plan included), read-only.
    /// </summary>
    public class Si5332_Design_Text_Display : Si5332SummaryControl, Si5332_Design_Display
    {
        public void Display(Si5332Design design)
        {
            this.Bind(design);
        }
    }
}
