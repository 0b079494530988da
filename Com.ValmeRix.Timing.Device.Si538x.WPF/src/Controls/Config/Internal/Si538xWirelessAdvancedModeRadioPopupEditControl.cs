/*
 * Radio-style popup editor for the wireless unlock mode, offering three choices: a free-running
 * NCO, a frozen NCO and an externally controlled NCO. Bind rebuilds the item list, sets a footnote
 * and then binds the editor to the design's configuration.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
    public class Si538xWirelessAdvancedModeRadioPopupEditControl : EnumRadioPopupEditControl<Si538xWirelessUnlockMode> {
        public Si538xWirelessAdvancedModeRadioPopupEditControl() {
            // Fixed popup width that leaves room for the long option descriptions.
            Popup_Width = 350;
        }

        public void Bind(Si538xDesign design) {
            // Emptying the list first keeps repeated Bind calls from adding each option a second
            // time.
            Clear_Items();
            // Each Add takes the enum value followed by three strings, the last of which holds the
            // long description.
            Add(Si538xWirelessUnlockMode.Allow_Main_NCO_To_Run_Free, "Free-Run NCO",
                "Free-Run NCO",
                "No DSPLL lock. The main NCO is used to generate the output clocks. The output clock is not exactly locked " +
                "to the input clock because it only uses the DSPLL's input clock to sample the phase and frequency offset" +
                " error terms and other housekeeping functions to ensure stable operation of the main NCO.");
            Add(Si538xWirelessUnlockMode.Force_Freeze, "Freeze",
                "Freeze",
                "No DSPLL lock. The main NCO is frozen and outputs a constant phase as defined by the NCO_FREQ parameters " +
                "so that there are no transitions on the output clocks that are generated from this NCO. Pick this mode to avoid jitter " +
                "accumulation when the input clock is missing for prolonged periods.");
            Add(Si538xWirelessUnlockMode.Enable_External_NCO_Control, "External NCO Control",
                "External NCO Control",
                "No DSPLL lock. The main NCO is frozen and will output a constant phase when FINELOCK_STATUS is 0. As soon as " +
                "the IN_LOCK bit goes to 1, indicating that the DSPLL has achieved frequency and phase lock, the FINELOCK_STATUS bit " +
                "goes to 1 and the main NCO is released to run against control from the DSPLL. If external Tri-state logic is used to " +
                "enable/disable the output clocks, an additional external pin can control the main NCO. If a rising edge is written to " +
                "the COHERENT_FREE_RUN_EN bit while external NCO control is enabled, the main NCO will gradually reduce to 0 and freeze " +
                "in the FREE_RUN_EN state the next time FINELOCK_STATUS goes to 0.");

            // Extra note shown alongside the three options.
            Footnote = "* PDET_LIMIT can be set to help manage snap-up conditions while in free-run.";
            // Binding comes last, after the options and the footnote are in place.
            Bind(design.Config, "Advanced_Mode_Radio_Popup_Edit.Any");
        }
    }
}
