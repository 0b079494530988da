/*
 * Shows a checkbox bound to the design's avoid-RevB-divider setting when the design asks for that
 * information, and hides the control otherwise.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
    /// <summary>
    /// Interaction logic for Si538xRevBDividerBugOffsetControl.xaml
    /// </summary>
    public partial class Si538xRevBDividerBugOffsetControl : UserControl
    {
        public Si538xRevBDividerBugOffsetControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            if(design.Show_RevB_Px_Mx_Bug_Info)
            {
                // Binding happens only in this branch, so a hidden control's checkbox stays
                // unbound.
                this.checkEdit_avoid_revB_px_mx_bug.Bind(design.Config.Misc, Si538xMiscConfig.Avoid_RevB_Px_Mx_Bug_Key);
                this.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed keeps the control's layout space reserved.
                this.Visibility = Visibility.Hidden;
            }

            
        }
    }
}
