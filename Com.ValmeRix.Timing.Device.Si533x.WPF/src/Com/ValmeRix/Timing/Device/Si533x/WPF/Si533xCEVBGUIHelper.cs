using System.Collections.Generic;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// The EVB window of a Si533x part on its CEVB (Si533xUIService.Create_EVB_GUI_Helper): the board's
    /// regulators, each with its voltage, enable and readback, and their total current and power.
    /// </summary>
    public class Si533xCEVBGUIHelper : CEVBGUIHelper<Si533xAPI, Si533xCEVB>
    {
        internal Si533xCEVBGUIHelper(Si533xAPI api) : base(api, api.CEVB)
        {
        }

        public override IEnumerable<EVBGUIPanel> Create_Main_Panels()
        {
            yield return new EVBGUIPanel(this)
            .Panel_Interface(new A.RegulatorSummaryControl(API))
            .Panel_Display(new PanelDisplay()
            .Title("Regulators (Readback)")
            .Prevent_Clipping(ScrollBarVisibility.Auto, ScrollBarVisibility.Auto));
        }
    }
}
