/*
 * Shows a button that opens an FOTF information dialog. The button is visible only for designs
 * whose metadata reports FOTF tool support. Bind stores the design and reruns the visibility
 * check. Clicking the button builds one markup string from fixed text, the part name, the PLL
 * count, DCO support and two auxiliary file paths, then hands it to the HTML message dialog.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Misc
{
    /// <summary>
    /// Interaction logic for FOTFSupportedButtonControl.xaml
    /// </summary>
    public partial class FOTFSupportedButtonControl : System.Windows.Controls.UserControl
    {
        private Si538xDesign design = null;

        public FOTFSupportedButtonControl()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            this.design = design;
            this.Update();
        }

        private void Update()
        {
            // A null design hides the button instead of reading its metadata. Update runs only
            // from Bind, so visibility follows the design given at bind time.
            this.SetVisible(this.design != null && this.design.Meta.Supports_FOTF_Tool());
        }

        private void Button_FOTF_Window_Click(object sender, RoutedEventArgs e)
        {
            string pn = this.design.Part_Name;
            // The keys are resolved through the app engine into paths of auxiliary items, and
            // those paths become the link targets in the resources list below.
            string path_video = "C000a.Si538x-FOTF-Videos.File";
            path_video = SiApp.Engine.Aux_Item_Path(path_video);
            string path_paper = "C000a.Si538x-FOTF-Files.File";
            path_paper = SiApp.Engine.Aux_Item_Path(path_paper);
            // The pieces depend on their order: intro opens the paragraph and info closes it, so
            // they must be joined as intro, for_type, devices, info.
            string intro = "<p>" + "For a dual-loop system, where repeatability of phase and latency across a complete system is strived for, FOTF or MOTF projects that utilize a Si538x and an FPGA require the system to run the Northwind Time Setup Utility for programming Framecounters." + "<LineBreak/>" +
                           "" + "<LineBreak/>" + "What type of projects:" + "" +
                           "" + "<LineBreak/>" +
                           "Applications that require FrameCounter operation." +
                           "<LineBreak/>" + "";
            string for_type = "" + "<LineBreak/>" + "For example:" + "" +
                              "<LineBreak/>" + "<List><ListItem><Paragraph>" + "Recommended by silicon vendor" + "</Paragraph></ListItem>" +
                              "<ListItem><Paragraph>" + "Video streaming, no one to one information with ASIC" + "</Paragraph></ListItem>" +
                              "<ListItem><Paragraph>" + "Carrier ethernet" + "</Paragraph></ListItem>" +
                              "</List>";
            string devices;
            // The listed part depends on PLL count: with more than one PLL the entry is "*" + pn +
            // "PXY", otherwise "*" + pn + "PXB".
            if (this.design.Meta.Num_PLLs_Avail > 1)
            {
                devices = "<LineBreak/>" + "Choose from the following approved part numbers for reliable performance:" + "" +
                          "<LineBreak/>" + "   <Bold>*" + pn + "PXY" + "</Bold>" +
                          "<LineBreak/>";
            }
            else
            {
                devices = "<LineBreak/>" + "Choose from the following approved part numbers for reliable performance:" + "" +
                          "<LineBreak/>" + "   <Bold>*" + pn + "PXB" + "</Bold>" +
                          "<LineBreak/>";
            }
            string info = "Resources for Si538x<LineBreak/>" + "<List><ListItem><Paragraph>" + "<A Href=" + path_video + " Alt=\"A Si538x Timing Configurations File\">Si538x FOTF video</A>" + "</Paragraph></ListItem>" +
                          "<ListItem><Paragraph>" + "<A Href=" + path_paper + " Alt=\"Various FOTF Paper Designs\">Si538x FOTF Paper Designs</A>" + "</Paragraph></ListItem>" +
                          "</List>" +
                          "Project settings that the Device User Interface doesn’t support<LineBreak/>" + "<List><ListItem><Paragraph>" + "Si538x FOTF Programming Guide" + "</Paragraph></ListItem>" +
                          "</List>" +
                          "</p>";
            // The DCO note is a separate paragraph appended after info's closing tag. It is added
            // only for parts whose metadata reports DCO support.
            if (this.design.Meta.Supports_DCO)
            {
                info = info + "<p>For the " + pn + ", individual clock-to-clock phase alignment without using IPS (Si539x) will require DCO mode." +
                       "</p>";
            }

            MessageWindow.ResultID res = MessageWindow.Do_Show_Html_Dialog(intro + for_type + devices + info, "", "");
        }
    }
}
