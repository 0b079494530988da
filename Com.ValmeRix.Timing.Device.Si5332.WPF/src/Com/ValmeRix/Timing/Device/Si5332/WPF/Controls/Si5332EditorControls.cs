using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
    /// <summary>
    /// The Design ID page's view: the part name, the device revision and the design ID (the design
    /// stores it in its user scratch, Design_ID).
    /// </summary>
    public class Si5332DesignIDControl : StackPanel
    {
        private readonly TextBlock Part_Name = new TextBlock();
        private readonly Si5332RevisionIDEditor Revision = new Si5332RevisionIDEditor();
        private readonly TextBox Design_ID = new TextBox();

        public Si5332DesignIDControl()
        {
            this.Children.Add(this.Part_Name);
            this.Children.Add(this.Revision);
            this.Children.Add(new TextBlock() { Text = "Design ID:" });
            this.Children.Add(this.Design_ID);
        }

        public void Bind(Si5332Design design)
        {
            this.Part_Name.Text = design.Part_Name;
            this.Revision.Bind(design);
            this.Design_ID.SetBinding(TextBox.TextProperty, new Binding(nameof(Si5332Design.Design_ID)) { Source = design, Mode = BindingMode.TwoWay });
        }
    }

    /// <summary>
    /// The input clock page's view: lists the configuration's inputs.
    /// </summary>
    public class Si5332InputClockControl : ItemsControl
    {
        public void Bind(Si5332Design design, bool enabled)
        {
            this.IsEnabled = enabled;
            this.ItemsSource = design.Config.Inputs.Items;
        }
    }

    /// <summary>
    /// The output clock page's view: one output clock editor per output of the configuration.
    /// </summary>
    public class Si5332OutputClockControl : StackPanel
    {
        public void Bind(Si5332Design design)
        {
            this.Children.Clear();
            foreach (Si5332ClockOutputConfig clock in design.Config.Outputs.Items)
            {
                OutputClockEditor editor = new OutputClockEditor();
                editor.Bind(clock);
                this.Children.Add(editor);
            }
        }
    }

    /// <summary>
    /// The output skew page's view: each output's name with its skew steps.
    /// </summary>
    public class Si5332SkewControl : StackPanel
    {
        public void Bind(Si5332Design design)
        {
            this.Children.Clear();
            foreach (Si5332ClockOutputConfig clock in design.Config.Outputs.Items)
            {
                DockPanel row = new DockPanel();
                row.Children.Add(new TextBlock() { Text = clock.Name, MinWidth = 80 });
                TextBox steps = new TextBox();
                steps.SetBinding(TextBox.TextProperty, new Binding("[" + Si5332ClockOutputConfig.Skew_Steps_Key + "]") { Source = clock, Mode = BindingMode.TwoWay });
                row.Children.Add(steps);
                this.Children.Add(row);
            }
        }
    }

    /// <summary>
    /// The pin configuration page's view: lists the configuration's input pins.
    /// </summary>
    public class Si5332PinConfigControl : ItemsControl
    {
        public void Bind(Si5332Design design)
        {
            this.ItemsSource = design.Config.Misc.Input_Pins;
        }
    }

    /// <summary>
    /// The summary page's view: the design's text report, read-only.
    /// </summary>
    public class Si5332SummaryControl : TextBox
    {
        public Si5332SummaryControl()
        {
            this.IsReadOnly = true;
            this.TextWrapping = TextWrapping.NoWrap;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public void Bind(Si5332Design design)
        {
            this.Text = design.ToDetailedString();
        }
    }

    /// <summary>
    /// The register editor page's view: lists the settings of the design's register map.
    /// </summary>
    public class Si5332RegisterEditorControl : ItemsControl
    {
        public void Bind(Si5332Design design)
        {
            this.ItemsSource = design.Reg_Map.Settings;
        }
    }

    /// <summary>
    /// The PAR generation page's view: shows the design it is bound to.
    /// </summary>
    public class Si5332PARGenControl : ContentControl
    {
        public void Bind(Si5332Design design)
        {
            this.Content = design;
        }
    }

    /// <summary>
    /// The test PAR generation page's view: shows the design it is bound to.
    /// </summary>
    public class Si5332TestPARGenControl : ContentControl
    {
        public void Bind(Si5332Design design)
        {
            this.Content = design;
        }
    }
}
