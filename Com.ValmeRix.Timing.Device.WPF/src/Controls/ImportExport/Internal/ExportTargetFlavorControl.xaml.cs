using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport.Internal
{
    /// <summary>
    /// Allows to select between "default" and "pre-prod".  Usually displayed next to an export control
    /// Allows to mark a checkbox for "pre_prod export"
    /// Made to accept a binding
    /// </summary>
    public partial class ExportTargetFlavorControl : UserControl
    {
        /// <summary>
        /// The CBE_Checkbox is bound by the host; this control holds no state of its own.
        /// </summary>
        public ExportTargetFlavorControl()
        {
            InitializeComponent();
        }

        // The export controls' name for the flavor checkbox.
        public Com.ValmeRix.Timing.WPF.Controls.SiCheckEdit cbox_include_baseline_patch => CBE_Checkbox;
    }
}
