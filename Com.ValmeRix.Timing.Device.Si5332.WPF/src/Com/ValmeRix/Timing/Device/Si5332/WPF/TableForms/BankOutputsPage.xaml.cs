/*
 * Lays out a page of six bank-output controls for a Si5332 design. Update_Design first shows or
 * collapses a second header and sizes grid columns according to the part ID. It then hands the
 * design to a message writer and to each of six input controls, giving each control its bank index
 * 0 to 5 and the output names for that bank under the design's package type.
 */
using System.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Model;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc.Validation;
using DevExpress.Xpf.Core;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.TableForms
{
    /// <summary>
    /// Interaction logic for BankOutputsPage.xaml
    /// </summary>
    public partial class BankOutputsPage : UserControl, IDesignView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BankOutputsPage()
        {
            InitializeComponent();
        }
        
        public void Update_Design(Si5332Design design)
        {
            // Only the two D part IDs show the second header and give the chip package and
            // configuration options columns a width; every other part sets both of them to zero,
            // hiding those columns.
            if ((design.Part_ID == PartID.Si5332_D_Updated) || (design.Part_ID == PartID.Si5332_D))
            {
                header_2.Visibility = Visibility.Visible;
                chip_package_width.Width = new GridLength(99);
                configuration_options_width.Width = new GridLength(8);
                ppm_configuration_width.Width = new GridLength(54);
                end_gap_width.Width = new GridLength(8);
            }
            else
            {
                header_2.Visibility = Visibility.Collapsed;
                // chip_package_width_2 is set only in this branch, so in the D branch it keeps
                // whatever width it had before.
                chip_package_width_2.Width = new GridLength(10);
                chip_package_width.Width = new GridLength(0);
                configuration_options_width.Width = new GridLength(0);
                ppm_configuration_width.Width = new GridLength(54);
                end_gap_width.Width = new GridLength(8);
            }
            
            Message_Writer_Control.Update_Design(design);
            
            // Each control gets the same index as its name lookup, pairing Trim_Input with bank 0
            // and so on up to Trim_Input6 with bank 5.
            Trim_Input.Update_Design(design, 0,
                Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type,0));

            Trim_Input2.Update_Design(design, 1,
                Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 1));

            Trim_Input3.Update_Design(design, 2,
                Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 2));

            Trim_Input4.Update_Design(design, 3,
                Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 3));

            Trim_Input5.Update_Design(design, 4,
                Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 4));

            Trim_Input6.Update_Design(design, 5,
                Si5332Utils.Get_Bank_Output_Names(design.Config.Misc.Package_Type, 5));
        }
    }
}
