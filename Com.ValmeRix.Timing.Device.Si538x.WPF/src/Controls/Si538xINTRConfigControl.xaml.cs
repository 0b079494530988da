/*
 * User control whose Bind passes a design straight to its IntrMaskControl child, which exists only
 * after InitializeComponent runs in the constructor.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public partial class Si538xINTRConfigControl : UserControl
    {
        public Si538xINTRConfigControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            IntrMaskControl.Bind(design);
        }
    }
}
