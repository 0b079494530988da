/*
 * Builds the wizard's introduction page as a XAML string and hands it to the wizard_markup control
 * created from the XAML file. Init must run after the constructor, because wizard_markup exists
 * only once InitializeComponent has run. The page holds a bold title naming the design's part, a
 * description, a list of the coming steps, an image and a prompt to click Next.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.Controls
{
    /// <summary>
    /// Interaction logic for PTPModuleNewDesignIntroControl.xaml
    /// </summary>
    public partial class PTPModuleNewDesignIntroControl : System.Windows.Controls.UserControl
    {

        public PTPModuleNewDesignIntroControl()
        {
            InitializeComponent();



        }


        public void Init(ISingleDeviceDesign design)
        {

            // string.Format puts design.Part_Name in place of {0}. The string opens a StackPanel
            // that declares the WPF namespace and the dlg prefix used by every later element.
            string markup = string.Format(@"
<StackPanel 
    xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' 
    xmlns:dlg='clr-namespace:Com.ValmeRix.Timing.WPF.Controls;assembly=Com.ValmeRix.Timing.WPF'>

    <dlg:StandardBoldTextParagraph Text='A {0} Design' />
", design.Part_Name);
            markup += @"
    <dlg:StandardTextParagraph Text = 'This introduction covers the configuration of the device.  This introduction will help you understand what the device does and the overall features supported.' />
";
            markup += @"
    <Label></Label>
";

            markup += @"
    <dlg:StandardBoldTextParagraph Text = 'Design Summary:' />
";

            markup += @"
    <dlg:StandardTextParagraph Text='The following actions will now happen:' />
";

            markup += @"
    <dlg:StandardTextParagraph Text = '   •  Define the frequency plan and design (which resides in PTP-Module).' />
";

            markup += @"
    <dlg:StandardTextParagraph Text = '   •  Design and configure (using PTP-Module) all external components (such as external oscillators).' />
";

            markup += @"
    <dlg:StandardTextParagraph Text = '   •  Perform simulations and generate configuration files.' />
";


            // The image source is a relative path, so it resolves against the application's
            // resources at display time.
            markup += @"
<dlg:StandardImageParagraph VerticalAlignment='Center' Source='Resources/ClockBuilder/FullPath.png' Width='72'/>
";

            markup += @"
    <dlg:StandardTextParagraph Text = 'Click the Next button (below) to continue.  To learn more, click Help.' />
";

            markup += @"
    <Label></Label>
";



            // Closes the root StackPanel, so every fragment must be appended before this line.
            markup += "</StackPanel>";

            // Assigning the finished string passes the whole page to the control in one step.
            wizard_markup.Markup = markup;



        }
    }
}
