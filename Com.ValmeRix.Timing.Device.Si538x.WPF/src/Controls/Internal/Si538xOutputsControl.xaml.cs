using System.ComponentModel;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [DesignTimeVisible(false)] // Define this to false so the Designer implicitly ignores the control and all derived classes where this attribute is not overridden.
    internal partial class Si538xOutputsControl : UserControl, ISi538xBindDesign
    {
        public Si538xOutputsControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only gridOutput is bound; gridRight and the tooltip are not touched here.
        /// </summary>
        public void Bind(Si538xDesign design)
        {
            Si538xUIUtils.Bind_Output_Controls(design, this.gridOutput);
        }
    }
}
