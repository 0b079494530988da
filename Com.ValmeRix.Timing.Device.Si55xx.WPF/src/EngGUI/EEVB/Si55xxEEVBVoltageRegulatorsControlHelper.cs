/*
 * Binds the common EEVB voltage-regulator control helper to the Si55xx board's regulator ID type,
 * adding nothing beyond passing the EEVB to the base.
 */
using System.Windows;
using System.Windows.Controls;
 
using Com.ValmeRix.Timing.Device.Si55xx.IO; 
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.EEVB
{
	public class Si55xxEEVBVoltageRegulatorsControlHelper :
        CommonEEVB1VoltageRegulatorsControlHelper< Si55xxEEVB.RegulatorID >
	{
        public Si55xxEEVBVoltageRegulatorsControlHelper(
			Si55xxEEVB eevb)
            :
            base (eevb)
		{}
 
	}
}
