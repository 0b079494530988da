/*
 * Shows eight spare GPIO rows for a board. Each row gets the API, its 1-based number and a
 * configuration array shared from the saved user preferences. Bind must run before any refresh
 * because it is what creates the rows. On boards older than revision 3 the control is hidden and
 * no rows exist, so the refresh button then does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal;


namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    /// <summary>
    /// Interaction logic for CommonEEVB1SpareGPIOControl.xaml
    /// </summary>
    public partial class CommonEEVB1SpareGPIOControl : CommonEEVB1UserControl
    {
        // ----------------------------------------------------------------
        [XmlType("SpareGPIOControlUserPrefs")]
        public class UserPrefs : NotifyPropertyChanged
        {
            public static string GPIO_Configurations_Key;
            /// <summary>
            /// Defaults to eight "INPUT" entries, one per spare GPIO, matching the eight rows that
            /// Bind creates.
            /// </summary>
            public UserPrefs() { GPIO_Configurations = new string[] { "INPUT", "INPUT", "INPUT", "INPUT", "INPUT", "INPUT", "INPUT", "INPUT" }; }

            public string[] GPIO_Configurations
            {
                // The value is kept by the NotifyPropertyChanged base's Get and Set rather than by
                // a field of this class.
                get { return Get<string[]>(); }
                set { Set(value); }
            }
        }
        // ----------------------------------------------------------------

        public CommonEEVB1SpareGPIOControl()
        {
            InitializeComponent();
        }

        // ----------------------------------------------------------------
        public void Bind(ICommonEEVBAPI1 api, UserPrefs user_prefs)
        {
            // api.EEVB goes to the board overload of Bind, which sets EVB but not API. The api
            // itself is handed to each row below.
            base.Bind(api.EEVB);

            // Support only last board revision
            if (api.EEVB.Board_Revision < 3)
            {
                // Collapsed takes the control out of the layout entirely. Returning here leaves
                // the stack panel with no rows.
                base.Visibility = Visibility.Collapsed;
                return;
            }

            // spare GPIO[1..8]
            for (int i = 0; i < 8; i++)
            {
                CommonEEVB1_SpareGPIOi this_control;

                // bind
                this_control = new CommonEEVB1_SpareGPIOi(api, i + 1, user_prefs.GPIO_Configurations);

                // add to StackPanel
                int index = StackPanel_GPIOs.Children.Add(this_control);
            }
        }
        // ----------------------------------------------------------------
        public void Refresh_All()
        {
            // get all the child
            IEnumerable<CommonEEVB1_SpareGPIOi> children = UIUtils.Find_Logical_Children<CommonEEVB1_SpareGPIOi>(StackPanel_GPIOs);

            // read them
            foreach (CommonEEVB1_SpareGPIOi child in children)
                child.Refresh(false);
        }
        // ----------------------------------------------------------------
        private void Button_Refresh_All_Click(object sender, EventArgs e)
        {
            // Passes false to each row's Refresh. Only rows created by Bind are found, so nothing
            // is read before Bind or on older boards.
            Refresh_All();
        }
        // ----------------------------------------------------------------
    }
}
