using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Validation;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Factory;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Validation;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal.NonStateless
{
    [DesignTimeVisible(false)] // Define this to false so the Designer implicitly ignores the control and all derived classes where this attribute is not overridden.
    internal partial class Si538xOutputsControl : UserControl, ISi538xBindDesign
    {
        public Si538xOutputsControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Same layout and binding as the class of the same name in the Internal namespace. The
        /// NonStateless namespace keeps the two types apart, so changes to either must be mirrored
        /// by hand.
        /// </summary>
        public void Bind(Si538xDesign design)
        {
            Si538xUIUtils.Bind_Output_Controls(design, this.gridOutput);
        }
    }
}
