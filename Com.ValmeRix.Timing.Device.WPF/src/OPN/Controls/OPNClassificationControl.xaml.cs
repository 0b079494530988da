/*
 * Binds four radio buttons to one ServicePrefs object in two pairs. The radios in each pair share
 * a single preference key, and each radio is given the value it stands for under that key: false
 * or true for the third-party flag, Production or Sample for the order type.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using Com.ValmeRix.Timing.Device.WPF.Services.Common.Controls;


namespace Com.ValmeRix.Timing.Device.WPF.OPN.Controls
{
    /// <summary>
    /// Interaction logic for OPNClassificationControl.xaml
    /// </summary>
    public partial class OPNClassificationControl : UserControl
    {
        public OPNClassificationControl()
        {
            InitializeComponent();
        }


        public void Bind(ServicePrefs classification)
        {
            // Both radios use Order_Is_For_Third_Party_Key, so whichever is chosen decides the one
            // stored value; false means the order is for the user.
            ForMyself_Radio.Bind(classification, ServicePrefs.Order_Is_For_Third_Party_Key, false);
            ForSomeoneElse_Radio.Bind(classification, ServicePrefs.Order_Is_For_Third_Party_Key, true);
            
            Production_Radio.Bind(classification, ServicePrefs.Order_Type_Key, OrderType.Production);
            Sample_Radio.Bind(classification, ServicePrefs.Order_Type_Key, OrderType.Sample);
        }
    }
}
