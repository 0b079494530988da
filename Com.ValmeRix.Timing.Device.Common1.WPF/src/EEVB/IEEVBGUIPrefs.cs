/*
 * Extends the general EVB GUI preferences with the user preference sets for the spare GPIO and
 * FGTM controls.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB
{
    public interface IEEVBGUIPrefs : Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIPrefs
    {
        CommonEEVB1SpareGPIOControl.UserPrefs Spare_GPIO { get; }

        CommonEEVB1FGTMControl.UserPrefs      FGTM       { get; }
    }
}
