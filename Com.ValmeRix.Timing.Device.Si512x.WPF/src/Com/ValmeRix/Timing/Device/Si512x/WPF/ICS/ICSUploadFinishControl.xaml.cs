/*
 * Code-behind that only loads the control's XAML layout and holds no state.
 */
using System.Windows.Controls;


namespace Com.ValmeRix.Timing.Device.Si512x.WPF.ICS
{
    public partial class ICSUploadFinishControl : UserControl
    {
        public ICSUploadFinishControl()
        {
            this.InitializeComponent();
        }
    }
}
