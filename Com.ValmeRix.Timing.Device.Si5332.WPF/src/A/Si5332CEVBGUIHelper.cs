using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace A
{
    /// <summary>
    /// The EVB GUI of a Si5332 part on a CEVB (Si5332UIService.Create_EVB_GUI_Helper): the
    /// settings editor and the register view of the DUT.
    /// </summary>
    internal class Si5332CEVBGUIHelper : CEVBGUIHelper<Si5332API, Si5332CEVB>
    {
        public Si5332CEVBGUIHelper(Si5332API api, Si5332CEVB cevb) : base(api, cevb)
        {
        }

        public override IEnumerable<EVBGUIPanel> Create_Main_Panels()
        {
            yield return this.Create_Settings_Editor_Panel();

            yield return new EVBGUIPanel()
            {
                Control = new SimpleRegistorEditor(this, this.API.RP),
                Allow_DUT_Polling_When_Active = false,
                Caption = "Register View"
            };
        }
    }
}
