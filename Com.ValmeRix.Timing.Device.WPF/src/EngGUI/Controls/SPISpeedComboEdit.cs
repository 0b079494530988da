/*
 * Combo edit for SPI bus speeds in frequency units, whose Bind attaches a property to seven fixed
 * presets, from 1 MHz to 12 MHz.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using System;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    // Control for selecting frequencies for SPI bus communication.
    public class SPISpeedComboEdit : FormattedDoubleComboEditControl
    {
        public SPISpeedComboEdit()
        {
            this.Units = App.Unit_ID.Frequency;
        }
        public virtual void Bind(Object obj, String property)
        {
            base.Bind(obj, property, new Double[] { 1e6, 2e6, 4e6, 6e6, 8e6, 10e6, 12e6 }, false, false);
        }
    }
}
