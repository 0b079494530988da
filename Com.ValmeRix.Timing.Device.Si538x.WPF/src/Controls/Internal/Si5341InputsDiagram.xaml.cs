using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [DesignTimeVisible(false)] // Define this to false so the Designer implicitly ignores the control and all derived classes where this attribute is not overridden.
    public partial class Si5341InputsDiagram : UserControl
    {
        /// <summary>
        /// Static input diagram. It is hidden from the designer toolbox by the attribute above,
        /// which derived classes inherit.
        /// </summary>
        public Si5341InputsDiagram()
        {
            InitializeComponent();
        }
    }
}
