/*
 * Adapts the shared evaluation-board GUI helper to an Si5332 board. It supplies a "General"
 * control panel built around the debugging control, hides regulators the board does not use, and
 * vetoes the standard panel. It also writes the part ID into the board status panel. Each override
 * reads the board through API.EEVB, so it depends on the API and board passed to the constructor.
 */
using A;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;
using Com.ValmeRix.Timing.Device.Misc.IrigSettings;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Misc
{
    public class Si5332EEVBGUIHelper : EEVBGUIHelper<Si5332API, ICommonEEVB1>
    {
        /// <summary>
        /// The Si5332EEVB argument goes to the base as its board interface, and no state is kept in
        /// this class.
        /// </summary>
        public Si5332EEVBGUIHelper(Si5332API eval_api, Si5332EEVB device_eval) : 
            base(eval_api, device_eval) 
        { 
        }

        public override EVBGUIPanel Create_Control_Panel()
        {
            // The trailing true is passed to the debugging control, while the field-programmer
            // helper passes false in the same position.
            return new EVBGUIPanel()
            {
                Caption = "General",
                Control = new Com.ValmeRix.Timing.WPF.OS.Device.Si5338_Si5332.Debugging_and_Forensics_Control(this, API, true),
                HAlignment = HorizontalAlignment.Center,
            };
        }

        public override bool Show_Regulator(CommonEEVB1.RegulatorID regulator_id)
        {
            return API.EEVB.Is_Regulator_Used(regulator_id);
        }

        /// <summary>
        /// Only the Standard panel is vetoed here, and every other ID defers to the base decision.
        /// </summary>
        public override bool Should_Create_Panel(EVBGUIStandardPanelID panel_id)
        {
            if(panel_id == EVBGUIStandardPanelID.Standard)
                return false;

            return base.Should_Create_Panel(panel_id);
        }

        public override void Adjust_MCU_And_DUT_Board_Status_Panel(EEVBInfoControl info_control)
        {
            // Only the DUT part text is touched, set from the part ID's ToString.
            info_control.Text_DUT_Part.Text = API.EEVB.Part_ID.ToString();
        }
    }
}
