/*
 * Shows the XA/XB reference settings of a design and keeps them in step with locked-feature
 * changes. Bind stores the design, binds the frequency button and the external-reference control,
 * then runs UpdateDisplay and builds a warning when the XA/XB config reports ideal frequencies.
 * UpdateDisplay reads the stored design, so Bind must come before it. It runs again whenever the
 * TimingAPI locked-feature event fires while the control is loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using LockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    public partial class Si538xXAXBOnlyControl : UserControl, ISi538xBindDesign
    {
        private Si538xDesign design;

        public Si538xXAXBOnlyControl()
        {
            InitializeComponent();

            Loaded += This_Loaded;
            // The handler is attached on Loaded and removed on Unloaded, so the static TimingAPI
            // event neither keeps an unloaded control reachable nor updates it.
            Unloaded += This_Unloaded;
        }

        public void Bind(Si538xDesign design)
        {
            this.design = design;

            buttonXAXBFreq.Bind(design, design.Config.XA_XB);

            externalReferenceControl.Bind(design);

            UpdateDisplay();

            if (design.Part.Supports_Embedded_XAXB)
            {
                txtBlkExternalReference.Text = Constants.STR_Section_Caption_XAXB_Controls_Embedded_Ext_Ref;
            }
            IEnumerable<double> ideal_freqs =
                design.Config.XA_XB.Ideal_Frequencies();

            txtBlkWarningCustomFrequency.SetVisible(ideal_freqs.Any());
            if (ideal_freqs.Any())
            {
                // With one ideal frequency the sentence uses " is " and the singular restriction
                // word; with two or more it uses " are " and the plural word.
                string freqWord = ideal_freqs.Count() == 1 ? " is " : " are ";
                string isAn = ideal_freqs.Count() == 1 ? Constants.STR_Restriction_Word_Singular : Constants.STR_Restriction_Word_Plural;
                txtBlkWarningCustomFrequency.Text =
                    design.Config.XA_XB.Ideal_Frequencies_String(true) +
                    " " +
                    freqWord +
                    Constants.STR_XTAL_Custom_Warning_Message_Part_Two +
                    isAn +
                    Constants.STR_XTAL_Custom_Warning_Message_Part_Three;
            }
        }

        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged += TimingAPI_LockedFeatureEnableChanged;
        }
        private void This_Unloaded(object sender, RoutedEventArgs e)
        {
            TimingAPI.LockedFeatureEnableChanged -= TimingAPI_LockedFeatureEnableChanged;
        }

        private void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.LockedFeatureEnableChangedEventArgs e)
        {
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            var xtalMode = design.Config.XA_XB.XTAL_Mode == Si538xXTALMode.Mode_4_Cap_Only;
            // True only in cap-only crystal mode while the extended XTAL feature is locked. In
            // that case the frequency button is hidden and the frequency appears only in the
            // warning text.
            var embeddedClockDisconnected = xtalMode && !TimingAPI.Is_Locked_Feature_Enabled(LockedFeature.Extended_XTAL_Features_KiT);

            // External reference is disabled for W parts. It is also disabled for
            // second-generation parts with embedded XA/XB while the extended XTAL feature is
            // locked.
            var supports_ext_ref =
                !(design.Meta.Is_W_Part ||
                  (design.Part.Supports_Embedded_XAXB &&
                  !TimingAPI.Is_Locked_Feature_Enabled(LockedFeature.Extended_XTAL_Features_KiT)
                  &&
                  design.Part.Gen_ID == Si538xGenerationID.Second)
                 );
            externalReferenceControl.IsEnabled = supports_ext_ref;

            if (embeddedClockDisconnected)
            {
                txtBlkCustomFrequency.Text =
                    Constants.STR_XAXB_Force_Disconnect_Warning_Hidden_Frequency +
                    (design.Config.XA_XB.Frequency).ToFreqString() +
                    Constants.STR_XAXB_Force_Disconnect_Warning_Hidden_Frequency_Part_B;
                txtBlkCustomFrequency.SetVisible(true);
                buttonXAXBFreq.SetVisible(false);
            }
            else
            {
                txtBlkCustomFrequency.Text = Constants.STR_XAXB_Frequency_Caption;
                // Reaching here in cap-only mode means the extended feature is enabled, so the
                // plain frequency caption is shown; every other mode hides it.
                txtBlkCustomFrequency.SetVisible(xtalMode);
                buttonXAXBFreq.SetVisible(true);
            }
        }
    }
}
