/*
 * Two helpers that decide which engineering-GUI panels appear for an Si538x board, one for the
 * CEVB board and one for the EEVB board. The CEVB helper yields its panel list lazily. It filters
 * panels by part ID, die revision and board type, and an AOX board loses the MCU-info status panel
 * and the regulator, voltage and GPIO panels. The EEVB helper fills in hooks that its base class
 * calls: the regulator note, the DUT part label, the DUT info control, a replacement
 * status-register panel, and a warning once the GUI is up if DUT autodetect failed. Both helpers
 * build their control panel and status-register panel through the shared Si538xEVBGUI factory,
 * passing themselves as the helper.
 */
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls.Graph;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Common;
using Com.ValmeRix.Timing.Core.Data;
using Com.ValmeRix.Timing.Core.Data.Graph;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Script;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using Microsoft.Win32;
using Com.ValmeRix.Timing.Script;
using Com.ValmeRix.Timing.WPF.DepProp.Path;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Numerics;
using Com.ValmeRix.Timing.Core.Data.Enum;
using Com.ValmeRix.Timing.USBXp.Device._8051;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using static Com.ValmeRix.Timing.Device.Si538x.IO.Si538xCEVB;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Controls;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Script;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Controls.Tests;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.NumberTextBoxes;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Tools;
using Com.ValmeRix.Timing.WPF.DepProp.Path;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using System.Windows.Threading;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.EEVB {
    #region Si538xCEVBGUIHelper
    /// <summary>
    /// GUI helper for the CEVB board. The API and board are stored by the base class and read back
    /// here through API.
    /// </summary>
    public class Si538xCEVBGUIHelper : CEVBGUIHelper<Si538xAPI, IBoard> {
        #region 构造函数
        internal Si538xCEVBGUIHelper(Si538xAPI this_API, IBoard this_board) : base (this_API, this_board) { }
        #endregion

        #region Show_Status_Bar_Panel
        /// <summary>
        /// Returns false only for the EVB_MCU_Info panel on an AOX board. Every other panel is
        /// shown on every board type.
        /// </summary>
        public override bool Show_Status_Bar_Panel (StatusBarPanelID panel_id) {
            if (panel_id == StatusBarPanelID.EVB_MCU_Info &&
                API.Board_Type == BoardTypeID.AOX)
                return false;
            return true;
        }
        #endregion

        #region Create_Control_Panel
        /// <summary>
        /// Uses the same factory call as the EEVB helper, so both board kinds get the same control
        /// panel.
        /// </summary>
        public override EVBGUIPanel Create_Control_Panel () {
            return Si538xEVBGUI.Create_Control_Panel(this, this.API);
        }
        #endregion

        #region Create_Main_Panels
        // OVERRIDE
        public override IEnumerable<EVBGUIPanel> Create_Main_Panels () {
            // This is an iterator, so each panel and its control are built only when the caller
            // enumerates that far. The part ID, die revision and board type are read at that
            // moment. Panels come out in this order: info, SPI (skipped for Si5381B), settings
            // editor, register view, phase adjust when supported, the three non-AOX panels, then
            // status registers. For example, an Si5381B on an AOX board yields info, settings
            // editor, register view, the optional phase adjust panel and status registers.
            yield return new EVBGUIPanel() {
                Control = new Si538xCEVBInfoControl(this.API),
                Allow_DUT_Polling_When_Active = true,
                Caption = "MCU & Board Status" };

            // Do not show SPI Port for Si5381B-EVB
            if (API.Part_ID_Or_Fallback != PartID.Si5381B) {
                // Show 3-Wire SPI Port Read/Write Panel
                yield return new EVBGUIPanel() {
                    Control = new SPIReadWriteControl(this.API.MCU, this.Prefs.SPI),
                    Allow_DUT_Polling_When_Active = false,
                    Caption = "SPI Port"
                };
            }

            // Show Settings Editor Panel
            yield return this.Create_Settings_Editor_Panel();

            // Show Register View
            yield return new EVBGUIPanel() {
                Control = new SimpleRegistorEditor(this, this.API.RP),
                Allow_DUT_Polling_When_Active = false,
                Caption = "Register View"
            };

            // Show Phase Adjust Panel only if the device supports enhanced
            // phase adjustments.
            if (Si538xUtils.Supports_Enhanced_Phase_Delay (
                this.API.Part_ID_Or_Fallback, this.API.Die_Revision))
                yield return Si538xEVBGUI.Create_Phase_Adjust_Panel(this.API, this);

            // Regulators, voltage measurement and MCU GPIO are not shown for
            // this board type
            if (this.API.Board_Type != BoardTypeID.AOX) {
                // These three board-level panels allow DUT polling while they are active. The SPI
                // and register-view panels do not.
                yield return new EVBGUIPanel() {
                    Control = new Si538xCEVBRegulatorsControl(this.API),
                    Allow_DUT_Polling_When_Active = true,
                    Caption = "Voltage Regulators"
                };

                // Voltage measurement
                yield return new EVBGUIPanel() {
                    Control = new Si538xCEVBVoltageMeasurementControl(API.CEVB),
                    Allow_DUT_Polling_When_Active = true,
                    Caption = "Voltage Measurement"
                };

                // MCU GPIO
                var v = new CommonEVB1MCUGPIOControl();
                // The GPIO control has no API constructor, so it is bound to the CEVB interface
                // explicitly before the panel wrapping it is yielded.
                v.Bind(this.API.CEVB);

                yield return new EVBGUIPanel() {
                    Control = v,
                    Allow_DUT_Polling_When_Active = true,
                    Caption = "MGU GPIO" };
            }

            // Show Status Register Panel
            yield return Si538xEVBGUI.Create_Status_Register_Panel(this.API, this);
        }
        #endregion

    }
    #endregion

    #region Si538xEEVBGUIHelper
    /// <summary>
    /// GUI helper for the EEVB board. Unlike the CEVB helper, it changes the base panel set through
    /// individual hooks instead of listing every panel itself.
    /// </summary>
    public class Si538xEEVBGUIHelper :
        Device.Common1.WPF.EngGUI.EEVB.EEVBGUIHelper<Si538xAPI, Si538xEEVB> {
        #region 构造函数
        internal Si538xEEVBGUIHelper(Si538xAPI this_API, Si538xEEVB this_board) : base(this_API, this_board) { }
        #endregion

        #region Regulator_Note
        /// <summary>
        /// A fixed string that does not depend on the detected part, die revision or board type.
        /// </summary>
        public override string Regulator_Note {
            get {
                return "The Si5381/2/5/6 EVB does not include level-shifters " +
                    "to translate the VDDIO from 1.8V (or lower) to 2.5 or " +
                    "3.3V.  In order to use these extended voltages with " +
                    "this EVB, it will be necessary to add level-shifters in " +
                    "the appropriate places to convert the DUT's 1.8V output " +
                    "signals to the appropriate extended voltage.";
            }
        }
        #endregion

        #region Adjust_MCU_And_DUT_Board_Status_Panel
        public override void Adjust_MCU_And_DUT_Board_Status_Panel(
            EEVBInfoControl info_control
        ) {
            // Replaces the DUT part label with the part ID read from the EEVB's DUT board.
            info_control.Text_DUT_Part.Text =
                this.API.EEVB.DUT_Board.Part_ID.ToString();
        }
        #endregion

        #region Create_DUT_Info_Control
        /// <summary>
        /// Supplies the Si538x identifier-registers control, built on this helper's API, as the DUT
        /// info control.
        /// </summary>
        public override IRefreshableEVBControl Create_DUT_Info_Control() {
            return new Si538xIdentifierRegistersControl(this.API);
        }
        #endregion

        #region Create_Control_Panel
        // OVERRIDE
        public override EVBGUIPanel Create_Control_Panel () {
            return Si538xEVBGUI.Create_Control_Panel (this, this.API);
        }
        #endregion

        #region Create_Main_Panel
        public override EVBGUIPanel Create_Main_Panel (
            EVBGUIStandardPanelID panel_id
        ) {

            // Only Status_Registers is replaced with the shared Si538x panel. Every other standard
            // panel ID falls through to the base implementation unchanged.
            switch (panel_id) {
                // We define our own for this instead of default
                case EVBGUIStandardPanelID.Status_Registers:
                    return Si538xEVBGUI.Create_Status_Register_Panel (
                        API, this);

                default: return base.Create_Main_Panel (panel_id);
            }
        }
        #endregion

        #region GUI_Shown
        public override void GUI_Shown () {
            // The base GUI_Shown runs first, and the autodetect check follows it.
            base.GUI_Shown ();

            // If in Autodetect mode, but the DUT isn't detected, let the user
            // know we don't know the part they have
            if (this.API.Part_ID_Or_Fallback != PartID.None &&
                (this.API.EVB.Part_ID == PartID.Unknown ||
                this.API.EVB.Part_ID == PartID.None))
            {
                // The warning appears only when a part is being assumed (the fallback is not None)
                // but EVB detection returned Unknown or None. For example, EVB Part_ID Unknown
                // with fallback Si5381B produces a dialog saying the GUI shows the EVB as an
                // Si5381B. When the fallback itself is None, no warning is shown.
                MessageWindow.Do_Show_Dialog (
                    MessageWindow.MessageButtons.OK,
                    DialogPictureID.Critical,
                    "The EEVB was unable to autodetect the connected DUT " +
                    "board type.  The GUI is currently showing the EVB " +
                    "as a " + this.API.Part_ID_Or_Fallback.ToString() + ".",
                    "DUT Autodetect Issue",
                    "" );
            }
        }
        #endregion
    }
    #endregion
}
