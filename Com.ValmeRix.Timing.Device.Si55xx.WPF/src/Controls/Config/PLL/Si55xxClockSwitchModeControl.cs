/*
 * Offers the PLL clock switch mode as a popup of radio choices, AUTO and MANUAL, and ties the
 * chosen value to the Clock_Switch_Mode property of a PLL config.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PLL
{
    public class Si55xxClockSwitchModeControl : EnumRadioPopupEditControl<Si55xxClockSwitchMode>
    {
        public Si55xxClockSwitchModeControl()
        {
            Popup_Width = 350;
        }

        public void Bind(Si55xxPLLConfig pll)
        {
            // Items are cleared first so that repeated binds don't leave duplicate choices.
            Clear_Items();
            Make_Mode(Si55xxClockSwitchMode.AUTO, "From external oscillator and other effects");
            Make_Mode(Si55xxClockSwitchMode.MANUAL, "Manually execute switch using InitializePLL() method call");

            Bind(pll, "Clock_Switch_Mode");
        }

        private void Make_Mode(Si55xxClockSwitchMode mode, string help)
        {
            Add(mode, mode.ToStringLong(), mode.ToStringLong(), help);
        }
    }
}
