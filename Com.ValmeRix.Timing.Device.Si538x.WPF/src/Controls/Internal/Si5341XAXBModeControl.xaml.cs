/*
 * Offers three radio-button choices for the XAXB clock mode and links them to one mode property of
 * a bound object through a shared binder. The constructor pairs each button with a ModeID and sets
 * its caption and description text. Bind then hands the target object and property name to that
 * binder.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si5341XAXBModeControl.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class Si5341XAXBModeControl
    {
        RadioButtonWithTextWrapBinder<Si538xXAXBConfig.ModeID> Binder = new RadioButtonWithTextWrapBinder<Si538xXAXBConfig.ModeID>();

        public Si5341XAXBModeControl()
        {
            InitializeComponent();

            // Each button is paired with one ModeID value; the XO button maps to ExtClock and
            // CLKIN to ClockBuffer, so captions and enum names differ.
            Binder.Add(RadioButtonModeXO, Si538xXAXBConfig.ModeID.ExtClock);
            Binder.Add(RadioButtonModeCLKIN, Si538xXAXBConfig.ModeID.ClockBuffer);
            Binder.Add(RadioButtonModeVCXO, Si538xXAXBConfig.ModeID.VCXO);

            RadioButtonModeXO.Text1 = "XO";
            RadioButtonModeCLKIN.Text1 = "CLKIN";
            RadioButtonModeVCXO.Text1 = "VCXO";

            RadioButtonModeXO.Text2 = "On-board 48 MHz crystal oscillator.";
            RadioButtonModeCLKIN.Text2 = "Apply an external clock between 2 and 200 MHz to XA.";
            RadioButtonModeVCXO.Text2 = "Tune XA using DAC9/SMBus, adjustable to -50 ppm to +27 ppm.";
        }

        /// <summary>
        /// Forwards the target object and its property name to the binder, which already holds the
        /// three button-to-mode pairs added in the constructor.
        /// </summary>
        public void Bind(object obj, string property)
        {
            Binder.Bind(obj, property);
        }
    }
}
