/*
 * Lets the user pick a crystal or an external clock as the XA/XB reference of a Si538x design.
 * Bind must run first. It stores the design, binds the child controls, listens for changes to the
 * XA/XB config and sets the radio buttons from that config. Radio clicks write the choice back
 * into the config. Update then refreshes the input-needed flags and the crystal label from the
 * config.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.AGile
{
    internal partial class AGileXA_XB : UserControl, ISi538xBindDesign
    {
        /// <summary>
        /// Null until Bind runs, so Update and the XA_XB property can only be used after binding.
        /// </summary>
        private Si538xDesign Design;
        /// <summary>
        /// Reads through Design on every access instead of caching, so it follows whatever config
        /// the design holds at that moment.
        /// </summary>
        private Si538xXAXBConfig XA_XB { get { return Design.Config.XA_XB ; } }

        public AGileXA_XB()
        {
            InitializeComponent();
        }

        public void Bind(Si538xDesign design)
        {
            Design = design;

            UserControl_ExtRefMode.Bind(design);

            XAXB_Frequency.Bind(design, design.Config.XA_XB);

            // Any change to the config's properties, whether made by this control or elsewhere,
            // re-runs Update.
            XA_XB.Add_PropertyChanged_Weak_Handler(XA_XB_PropertyChanged);

            // With NoSelection neither radio is checked, and Update then marks both as needing
            // input.
            if (XA_XB.Reference_ID == Si538xXAXBConfig.ReferenceID.XTAL)
            {
                Radio_XTAL.IsChecked = true;
            }

            if (XA_XB.Reference_ID == Si538xXAXBConfig.ReferenceID.External)
            {
                Radio_External.IsChecked = true;
            }

            Subset_Freq_Config(Radio_XTAL,     Si538xXAXBConfig.LocationID.XA_XB);
            Subset_Freq_Config(Radio_External, Si538xXAXBConfig.LocationID.External);

            Update();
        }

        void XA_XB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        private void Radio_Checked(object sender, RoutedEventArgs arg)
        {
            // Each choice sets the reference and its matching location together, so the two fields
            // stay paired.
            if (Radio_External.IsChecked == true)
            {
                XA_XB.Reference_ID = Si538xXAXBConfig.ReferenceID.External;
                XA_XB.Location_ID  = Si538xXAXBConfig.LocationID.External;
            }

            if (Radio_XTAL.IsChecked == true)
            {
                XA_XB.Reference_ID = Si538xXAXBConfig.ReferenceID.XTAL;
                XA_XB.Location_ID  = Si538xXAXBConfig.LocationID.XA_XB;
            }

            Update();
        }

        private void Update()
        {
            var xaxb = Design.Config.XA_XB;

            Radio_XTAL.Input_Needed = Radio_External.Input_Needed = (xaxb.Reference_ID == Si538xXAXBConfig.ReferenceID.NoSelection);

            LB_XAXB.SetVisible(xaxb.Reference_ID == Si538xXAXBConfig.ReferenceID.XTAL);

            Radio_XTAL.Show_Radio = Radio_External.Show_Radio = true;

            Radio_External.SetVisible(true);
        }

        /// <summary>
        /// Appends the grades whose reference location matches loc to the button text. For example,
        /// Text1 "XTAL" with matching grades A and B becomes "XTAL,grade(s)=A,B [MHz]".
        /// </summary>
        private void Subset_Freq_Config(RadioButtonWithTextWrap rbutton, Si538xXAXBConfig.LocationID loc)
        {
            string firstText = rbutton.Text1 + ",";

            var freqs = Design.Part.Grades
                                .Where(grade => grade.Ref_Loc == loc);

            rbutton.Text1 = firstText + "grade(s)="
                                + freqs.Select((grade)=> grade.Grade)
                                    .Join(",")
                                + " [MHz]";
        }
    }
}
