using System.Windows.Controls;
using System.Windows.Data;

using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Si535xCBPro.WizardPages.PR535x
{
    /// <summary>
    /// The package-type choice of the Package Type page, bound to the configuration's Package_Type.
    /// </summary>
    public class Si535xPackageTypeControl : ComboBox
    {
        public void Init(Si535xDesign design)
        {
            // the packages the design knows (its part names cover these three)
            this.ItemsSource = new[] { Si535xPackageType.QFN_20, Si535xPackageType.QFN_16, Si535xPackageType.MSOP_10 };
            this.SetBinding(SelectedItemProperty, new Binding(nameof(Si535xConfig.Package_Type)) { Source = design.Config, Mode = BindingMode.TwoWay });
        }
    }

    /// <summary>
    /// The inputs of the input pages: lists the configuration's inputs.
    /// </summary>
    public class Si535xInputsControl : ItemsControl
    {
        public void Init(Si535xConfig config)
        {
            this.ItemsSource = config.Inputs.Items;
        }

        public void Init(Si535xDesign design)
        {
            this.Init(design.Config);
        }
    }

    /// <summary>
    /// The outputs of the output pages (frequencies, skews, drivers, OE): lists the configuration's outputs.
    /// </summary>
    public class Si535xOutputsControl : ItemsControl
    {
        /// <summary>The wizard that hosts the page; set by the OE page on its first Show.</summary>
        public IWizard Wizard { get; set; }

        public void Init(Si535xDesign design)
        {
            this.ItemsSource = design.Config.Outputs.Items;
        }
    }

    /// <summary>
    /// The design notes of the Notes page, bound to the design's Notes.
    /// </summary>
    public class Si535xNotesControl : TextBox
    {
        public Si535xNotesControl()
        {
            this.AcceptsReturn = true;
            this.TextWrapping = System.Windows.TextWrapping.Wrap;
        }

        public void Bind(ISingleDeviceDesign design)
        {
            this.SetBinding(TextProperty, new Binding(SingleDeviceDesign.Notes_Key) { Source = design, Mode = BindingMode.TwoWay });
        }
    }
}
