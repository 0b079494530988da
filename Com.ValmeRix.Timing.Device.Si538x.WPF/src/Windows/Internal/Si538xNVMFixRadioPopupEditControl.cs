/*
 * Radio-style popup editor for the NVM fix choice, offering a single option, Fix_All, shown with
 * one description and an auto-fix image.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows.Internal
{
    public class Si538xNVMFixRadioPopupEditControl : EnumRadioPopupEditControl<Si538xNVMFixer.FixID>
    {
        public Si538xNVMFixRadioPopupEditControl() : base()
        {
            // A fixed popup width of 300 is used for the option's description.
            Popup_Width = 300;

            string desc = $"Automatically fix the problem in all parts detected";
            Add(Si538xNVMFixer.FixID.Fix_All, desc, desc, "/Images/Main/autofix.png");
        }
    }
}
