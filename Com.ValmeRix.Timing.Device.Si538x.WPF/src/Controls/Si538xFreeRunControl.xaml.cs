/*
 * Shows and edits the free-run setting of each PLL in an Si538x design. Bind picks a multi-PLL or
 * single-PLL layout, labels and enables one check box per PLL, and sets the explanatory notes. UI
 * links each check box to its PLL config. Checking a box may first raise a Yes/No warning, and the
 * PLL's Free_Run_Enable flag is set only after that step succeeds. Unchecking clears the flag at
 * once.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using static Com.ValmeRix.Timing.WPF.Windows.MessageWindow;
using Si538xArchID = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xArchID;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    [DesignTimeVisible(false)]

    public partial class Si538xFreeRunControl : UserControl, ISi538xBindDesign {

        public Si538xFreeRunControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the control from the design, so it must run before the check boxes can change any
        /// PLL config.
        /// </summary>
        public void Bind(Si538xDesign design) {

            // Multi-PLL devices

            bool is_multi = design.Meta.Num_PLLs_Avail > 1;

            // Exactly one of the two layouts is visible, chosen by whether the device has more
            // than one PLL.
            UIUtils.Set_Visible(is_multi, Multi_PLL_Panel, Multi_PLL_Notes);
            UIUtils.Set_Visible(!is_multi, Single_PLL_Grid, Single_PLL_Notes);

            // Part Name 

            UIUtils.Edit_TextBlock_Substring(this, "Part_Name", design.Part_Name, false);

            if (is_multi) {
                // The array position doubles as the PLL index, so box 2 is cast to Si538xPLLID 2.
                // Boxes for PLLs without the FreeRun feature are hidden.
                var CBs = new[] { PLL0_Free_Run, PLL1_Free_Run, PLL2_Free_Run, PLL3_Free_Run };
                for (int index = 0; index < CBs.Length; index++) {
                    var CB = CBs[index];
                    if (design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.FreeRun, index)) {
                        // Label
                        CB.CB.Content = design.Meta.PLL_User_Name(index);
                        // Visible
                        CB.SetVisible(true);
                        // Update UI state of the check box, as necessary
                        UI(design.Config.PLLs[(Si538xPLLID)index], CB.CB);
                        // Label
                        bool multiLBL = false;
                        // 1Hz input in 538x
                        if (design.Meta.Has_1Hz_Input && index == 3) {
                            // On parts with a 1Hz input, PLL index 3 gets a visible label with a
                            // tooltip, and its check box is disabled.
                            multiLBL = true;
                            CB.LB.ToolTip = "1Hz inputs are not assigned to 1Hz FreeRun PLL";
                        }
                        // Register mode of operation in 5388
                        // 5388 Reg-Controlled #3 can be free-run or not
                        else if (design.Config.Si5388?.Mode == Si5388ModeID.Reg_Controlled && index == 2) {
                            multiLBL = true;
                            CB.LB.ToolTip = "Main 156p25M PLL cannot be used as FreeRun PLL in Register Controlled mode";
                        }
                        // Visible
                        CB.LB.SetVisible(multiLBL);
                        // Checkbox
                        CB.CB.IsEnabled = !multiLBL;
                    }
                    else
                        CB.SetVisible(false);
                }
            }
            else
                UI(design.Config.PLLs[Si538xPLLID.A], Free_Run_CB);

            // Single Frequency - vs Multi

            Single_Frequency_Note.SetVisible(design.Arch_ID!=Si538xArchID.Si5348 && !design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled);
            // The single-frequency and multi-frequency notes are never both visible. Both are
            // hidden when DCO MB mode is on, and the OCXO note shows instead.
            Multi_Frequency_Note.SetVisible(design.Arch_ID == Si538xArchID.Si5348 && !design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled);

            // OCXO

            OCXO_Note.SetVisible(design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled);

        }

        /// <summary>
        /// Copies the stored flag into the box before handlers are attached, so this initial value
        /// does not trigger the enable or disable steps.
        /// </summary>
        void UI(Si538xPLLConfig pll, SiCheckEdit cb) {

            cb.IsChecked = pll.Free_Run_Enable;
            // The enable step goes through UIUtils.Run_On_UI_Thread_After_Delay with a zero delay
            // instead of running directly inside the Checked handler.
            cb.Checked += (_, _) => UIUtils.Run_On_UI_Thread_After_Delay(0, () => UI_Enable_Free_Run(pll, cb) );
            cb.Unchecked += (_, _) => UI_Disable_Free_Run(pll);

        }

        /// <summary>
        /// Asks for confirmation only when the PLL has assigned inputs or ZDB is enabled. With
        /// neither, the flag is set without a dialog.
        /// </summary>
        void UI_Enable_Free_Run(Si538xPLLConfig pll, SiCheckEdit cb) {

            var design = pll.Design;
            var inputs = pll.Assigned_Inputs;

            // Only pop up a warning when it's needed 
            if (inputs.Any() || design.Meta.Is_ZDB_Enabled) {

                var msg = new PelsaRel<string>();

                if (inputs.Any()) {

                    // Joins the names of the PLL's assigned inputs for display in the warning.
                    var _inputs = inputs.Select(_ => _.Name).ToQSV();

                    string msg2 =

                    design.Meta.Num_PLLs_Avail > 1 && (pll.Index != 3 || !inputs.Any(_ => _.Is_CMOS_Only))

                        ?

                      $"<br/>On <span style=\"color:red\">"+pll.User_Name+ "</span>, the following clocks cannot be used as <span style =\"color:red\">free-run input(s)</span> : <span style =\"color:red\">" + $"{_inputs}" + "</span>" +
                      "<br/><span style =\"color:red\">You should not enable Free-Run when using these inputs!</span> because doing so will force you into <span style=\"color:red\">loss of lock (LOL)</span> as soon as you select these clocks!" +
                      "<br/>If your use case requires these clocks, ignore this warning by clicking on <span style=\"color:red;\">Ok</span>, and continue!"

                        :

                      $"<br/>The following clock(s) cannot be used as <span style =\"color:red\">free-run input(s)</span> : <span style =\"color:red\">" + $"{_inputs}" + "</span>" +
                      "<br/><span style =\"color:red\">You should not enable Free-Run when using these inputs!</span> because doing so will force you into <span style=\"color:red\">loss of lock (LOL)</span> as soon as you select these clocks!" +
                      $"<br/>If your use case requires these clocks, ignore this warning by clicking on <span style=\"color:red;\">Ok</span>, and continue!";

                    msg.Add(msg2);

                }

                // This note is added even when no inputs are assigned, so ZDB alone is enough to
                // show the dialog.
                if (design.Meta.Is_ZDB_Enabled) {
                    msg.Add("<br/>Note that when <span style=\"color:red\">ZDB mode</span> is used, <br/>no clocks can be used as free-run input!");
                }

                // Any answer other than Yes, including closing the dialog, unchecks the box and
                // returns before the flag is written.
                if (MessageWindow.Do_Show_Html_Dialog(MessageButtons.YesNo | MessageButtons.YesNo, msg.ToQSV(""), "Warning") is not ResultID.Yes) {
                    cb.IsChecked = false;
                    return;
                }

            }

            // Reached only when no warning was needed or the user answered Yes.
            pll.Free_Run_Enable = true;

        }

        void UI_Disable_Free_Run(Si538xPLLConfig pll) {
            // Unchecking clears the flag without any prompt.
            pll.Free_Run_Enable = false;
        }

    }

}
