/*
 * Edits the clock-output profile settings of a design. Bind hooks the FSEL bits editor to the
 * design's misc config and binds the pin-function controls only while First_Bind is set. It then
 * adapts the label text to the part. A link opens the FSEL truth table as a modal dialog centered
 * on the owning window.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    internal partial class Si533xClockOutputsProfile : UserControl, ISi533xDesignControl
    {
        private Si533xDesign _design;
        public Si533xClockOutputsProfile()
        {
            InitializeComponent();
        }

        public bool First_Bind { get; set; }

        public void Bind(Si533xDesign design)
        {
            _design = design;
            FSELBits_Edit.Bind(_design.Config.Misc, "FSEL_Bits");
            // The flag is cleared after use, so later Bind calls rebind the FSEL editor but do not
            // bind the pin-function controls again.
            if(First_Bind)
            {
                Pin_Function_Control.Bind(design);
                First_Bind = false;
            }
            Adjust_Page_Based_On_Part(design.Part_ID);
        }

        private void Adjust_Page_Based_On_Part(PartID part)
        {
            if (part == PartID.Si5342)
            {
                // After the first replacement no "FSEL0" text is left, so repeating this on each
                // Bind changes nothing.
                FSELBits_Run.Text = FSELBits_Run.Text.Replace("FSEL0", "FS");
                FSELBits_Label.Text = FSELBits_Label.Text.Replace("FSEL0", "FS");
                FSELBits_Definition_Run.Text = FSELBits_Definition_Run.Text.Replace("FSEL0", "FS");
            }
        }

        private void FSEL_Truth_Table_Link_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new Si533xFSELTruthTableDialog()
                            {
                                Owner = this.Parent_Window(),
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
            var result = dialog.ShowDialog();
        }
    }
}
