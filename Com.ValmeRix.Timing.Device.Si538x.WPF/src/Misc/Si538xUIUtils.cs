/*
 * Shared WPF helpers for one clock-device family. The file holds fixed label and tooltip text,
 * binds output editors to a design, and writes an NVM file straight to the device on a background
 * task. Most of it is a long pre-write gate. Check_DUT_Programming_Compatability runs a fixed
 * order of steps: an optional project open, then the BASELINE_ID and revision reads, revision
 * compatibility, a plan recompute and resave, the part match, the pre-production warning, the ZDB
 * register setup, the HCSL note, and a firmware match with an optional download. It returns at the
 * first abort or failure with Success still false. Allow_Design_Write runs that gate with the
 * shared Prefs, Download_Firmware shows the download window modally and returns its final state,
 * and the remaining methods build tooltip and label text from a design's Meta flags and Part data.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.IO.Engine;
using Free.Ports.USB.API;
using Com.ValmeRix.Timing.Device.Common1.Options;
using System.Collections.Generic;
using Com.ValmeRix.Timing.WPF;
using BinRecordDocument = A.FirmwareImage;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    public static class Si538xUIUtils
    {
        /// <summary>
        /// A plain public static field, not readonly like the tooltips further down, so any code
        /// can reassign it at run time.
        /// </summary>
        public static string Reserved_For_ZDB_Label = "Reserved for ZDB";
        /// <summary>
        /// A file-dialog filter made of description and pattern pairs separated by '|'. The first
        /// pair matches both NVM extensions at once, and the second matches every file.
        /// Open_And_Write_PTE_NVM_File assigns it to its OpenFileDialog.
        /// </summary>
        public static string PTE_NVM_File_Filter = "Pre-Test Engineering NVM File (*.pte_nvm; *.nvm)|*.pte_nvm;*.nvm|All Files (*.*)|*.*";
        /// <summary>The placeholder of a value not calculated yet (the phase delay editor's without a plan).</summary>
        public static string Tbd = "TBD";

        /// <summary>
        /// Outcome of Open_And_Write_PTE_NVM_File. Cancelled covers a cancel at the warning or at
        /// the file dialog. Error covers a file that fails to load or a write that throws. Wrote is
        /// returned only after the background write finishes without an exception.
        /// </summary>
        public enum WritePTENVMResultID
        {
            Wrote,
            Cancelled,
            Error
        }

        public static readonly string Gapped_Clock_Tooltip = 
              "Gapped clock mode is an advanced, dual-PLL, alarm/warning feature used to update frequency, amplitude, frequency deviation (SSC), and/or IO standard on-the-fly.";

        /// <summary>
        /// Environment.NewLine is added twice between the sentences, so the tooltip shows blank
        /// lines between its three paragraphs.
        /// </summary>
        public static readonly string LOL_Auto_Set_Tooltip = "When Automatic Setting is enabled, Clear Timer Value and SYNC_SLAVED will be adjusted based on the lock detect configuration."
            + Environment.NewLine + Environment.NewLine
            + "To override the automatic value, uncheck the automatic setting checkbox and enter a custom Clear Timer Value and set SYNC_SLAVED yourself."
            + Environment.NewLine + Environment.NewLine
            + "See \"Advanced Lock and Holdover Features\" section of the Reference Manual (RM) for more information.";

        public static readonly string DSPLLB_Input_Switch_Impacts_DSPLLACD_Note = "Note: Switching the DSPLL B input also impacts DSPLL A, C and D.";

        /// <summary>
        /// Fetches the UI service registered for PartFamilyID.Si538x_4x on every access. The hard
        /// cast throws InvalidCastException if the registered service is some other type.
        /// </summary>
        public static Si538xPartFamilyUIService Service
        {
            get
            {
                return (Si538xPartFamilyUIService)PartFamilyUIServices.Service(PartFamilyID.Si538x_4x);
            }
        }

        /// <summary>
        /// Goes through Service on each read, so this class keeps no copy of the preferences of its
        /// own.
        /// </summary>
        public static Si538xUIPrefs Prefs { get { return Service.Prefs; } }

        /// <summary>
        /// Input to Check_DUT_Programming_Compatability. API must be set, because the board serial
        /// number is read from it before any null check. Design may be null, and then every
        /// design-dependent step is skipped. A null Prefs means the lower-revision and HCSL
        /// warnings are shown every time and no don't-ask choice is stored.
        /// </summary>
        public class CheckDUTProgrammingCompatabilityOptions
        {
            public IDUTEVBDeviceAPI API;
            public Si538xDesign Design;
            public bool Prompt_For_Design_If_Null;
            public Window Owner;
            public Si538xUIPrefs Prefs;
        }

        /// <summary>
        /// Design may differ from the one passed in when the user was prompted to open a project,
        /// so callers should take the design from here. Success is set only on the last line of the
        /// check, after every step has passed.
        /// </summary>
        public class CheckDUTProgrammingCompatabilityResult
        {
            public Si538xDesign Design { get; internal set; }
            public bool Success { get; internal set; }
        }

        /// <summary>Static helper to bind Si538x output controls to panels</summary>
        public static void Bind_Output_Controls(Si538xDesign design, Panel parent_panel)
        {
            // Clock Outputs
            Bind_Clock_Controls(design, parent_panel);

            // Drivers overview tool tips
            var tool_tips = UIUtils.Find_Controls<Si538xOutputDriverOverviewToolTip>(parent_panel);
            // Configures each overview tooltip found anywhere under parent_panel with the same
            // design. If the search finds no controls, nothing happens.
            foreach (var tool_tip in tool_tips)
            {
                tool_tip.Configure(design);
            }

            // The divider offset controls are found the same way and bound to the design after the
            // clock editors and tooltips have been handled.
            var divider_bug_controls = UIUtils.Find_Controls<Si538xRevBDividerBugOffsetControl>(parent_panel);
            foreach (var divider_bug in divider_bug_controls)
            {
                divider_bug.Bind(design);
            }
        }

        /// <summary>
        /// Binds clock editors through both TimingUIUtils overloads, the plain one first and then
        /// the generic one typed on ISingleDeviceDesign.
        /// </summary>
        public static void Bind_Clock_Controls(
            Si538xDesign design, Panel parent_panel)
        {
            // Bind both the generic and Si538x editors
            TimingUIUtils.Bind_Clock_Controls(design, parent_panel);
            TimingUIUtils.Bind_Clock_Controls<ISingleDeviceDesign>(design, parent_panel);
        }

        /// <summary>Warns the user then opens window, reads and writes PTE NVM file</summary>
        public static async Task<WritePTENVMResultID> Open_And_Write_PTE_NVM_File(
            Window parent_window, Si538xAPI api)
        {
            // Three-button warning before anything touches the device. Only a Cancel result ends
            // the method here; every other result goes on to the file dialog.
            var result = MessageWindow.Do_Show_Dialog(
                MessageWindow.MessageButtons.YesNoCancel, DialogPictureID.Help,
                "This operation will bypass standard Timing Explorer firmware and read/write settings to the device directly." + Environment.NewLine + Environment.NewLine +
                "You should generally only proceed if you are instructed by an Applications Engineer because bypassing standard Timing Explorer firmware can lead to unpredictable failures" + Environment.NewLine + Environment.NewLine +
                "Aborting a write operation will likely cause the device to least respond." + Environment.NewLine + Environment.NewLine +
                "Do you want to proceed?", "", "");

            if (result == MessageWindow.ResultID.Cancel)
            {
                return WritePTENVMResultID.Cancelled;
            }

            // Only a Custom1 result includes the write-locked registers; any other result that is
            // not a cancel writes unlocked locations only. The same flag picks the wording of the
            // progress header below.
            bool wrote_locked_registers = (result == MessageWindow.ResultID.Custom1);

            // Open the file
            var fod = new OpenFileDialog();
            fod.Filter = PTE_NVM_File_Filter;
            // ShowDialog2 returns a nullable bool, so both null and false count as a cancel.
            var show_res = fod.ShowDialog2();
            if (!show_res.GetValueOrDefault(false)) return WritePTENVMResultID.Cancelled;

            Si538xPTENVMFile pte_nvm = null;
            try
            {
                // The constructor loads and parses the file. Any exception is logged, shown to the
                // user with the file name, and returns Error before the progress window is
                // created.
                pte_nvm = new Si538xPTENVMFile(fod.FileName);
            }
            catch (Exception ex)
            {
                EventLogger.Log_Error(ex, "Unable to write PTE NVM file");

                MessageWindow.Do_Show_Ex_Messages_Dialog("Unable to load \"" + fod.FileName + "\" as a PTE NVM file", ex);

                return WritePTENVMResultID.Error;
            }

            // Open the write progress window
            var wait_box = new TimingLoggerProgressWindow();
            // Example: when wrote_locked_registers is false, the header reads "Writing Unlocked
            // Timing Explorer / Device Volatile Memory Locations ...".
            string write_type_str = wrote_locked_registers ? "All (including write-locked)" : "Unlocked";
            wait_box.Title = "Working";
            wait_box.Header1 = "Writing " + write_type_str + " Timing Explorer / Device Volatile Memory Locations from PTE NVM File to Device...";
            wait_box.Owner = parent_window;
            wait_box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Show is modeless, so the UI thread stays free to redraw the window while the write
            // runs on a pool thread.
            wait_box.Show();

            // Write
            try
            {
                // The device write runs off the UI thread. The await resumes on the calling WPF
                // context, which is why the wait box can be closed right after it.
                await Task.Run(() =>
                {
                    // Trim settings are always left out of this write. Only the locked-register
                    // choice comes from the user.
                    var write_options = new Si538xPTENVMFile.WriteOptions()
                    {
                        Write_Locked_Registers = wrote_locked_registers,
                        Write_Trim_Settings = false
                    };
                    // Any exception thrown inside the lambda comes back through the await and
                    // reaches the catch below.
                    pte_nvm.Write_Volatile(api, write_options);
                });

                // Dismiss the wait box
                wait_box.Close();

                return WritePTENVMResultID.Wrote;
            }
            catch (Exception ex)
            {
                // Dismiss the wait box
                wait_box.Close();

                // The wait box is closed on both the success and the failure path before this
                // dialog or the return, so it never stays open after the method ends.
                MessageWindow.Do_Show_Ex_Messages_Dialog(
                    ex, "Unable to write PTE NVM File to device", "");

                return WritePTENVMResultID.Error;
            }
        }

        /// <summary>
        /// A null Design with the prompt flag off, or a project open that is not Opened, skips
        /// every design-dependent step. The reads and any firmware download still need the device
        /// to respond.
        /// </summary>
        public static async Task<CheckDUTProgrammingCompatabilityResult> Check_DUT_Programming_Compatability(
            CheckDUTProgrammingCompatabilityOptions opts)
        {
            // Success starts false, so every early return below reports failure and still carries
            // whatever design has been chosen so far.
            CheckDUTProgrammingCompatabilityResult result = new CheckDUTProgrammingCompatabilityResult()
            {
                Design = opts.Design,
                Success = false
            };

            // Prompt the user for a project
            if (opts.Prompt_For_Design_If_Null)
            {
                // The user is asked for a project only when the flag is set and no design was
                // passed in. If the open is cancelled or fails, the method returns with Design
                // still null.
                if (result.Design == null)
                {
                    var open_result = await TimingUIUtils.Open_Project<Si538xDesign>();
                    if (open_result.Result != OpenFileResultID.Opened)
                        return result;
                    result.Design = open_result.Design;
                }
            }

            // The serial number is the key for the per-board don't-ask preferences used by the
            // later warnings.
            string board_serial_number = opts.API.Board.MCU_Board_Serial_Number;
            // The wrapper serves the DUT reads and supplies FP_Prefs for a firmware download.
            // Register writes and board information go through opts.API directly.
            var api = new Si538xAPIWrapper(opts.API);

            /////////////////////////////////////////////////////////////
            // BASELINE ID
            int next_project_baseline_id = -1;
            // These are assigned inside the try block. Every path through the catch returns, so
            // they are definitely assigned when the compatibility and ZDB steps read them later.
            Si538xIdentifierSettings id_settings;
            Si538xDieRevision die_revision;
            Si538xDeviceRevision device_revision;
            try
            {
                // Only the BASELINE_ID read is moved to a pool thread. The ID-settings read after
                // it runs on the calling thread.
                await Task.Run(() =>
                {
                    next_project_baseline_id = api.DUT.Read_BASELINE_ID();
                });

                // BASELINE_ID values 0xFF, 0x7F and 0xFE stop the write outright, with no option to
                // continue. Lower-than-minimum values only ask for confirmation further down.
                if (next_project_baseline_id == 0xFF || next_project_baseline_id == 0x7F || next_project_baseline_id == 0xFE)
                {
                    MessageWindow.Do_Show_Error_Html_Dialog(
                        "Unable to program device: Device BASELINE_ID is " + next_project_baseline_id + " (0xFE may indicate that a future BASELINE_ID was programmed to the device so it's not supported in Timing Explorer).  The device needs to be replaced with another device to proceed.",
                        "Device BASELINE_ID Error");
                    return result;
                }

                // A missing DIE_REV or DEVICE_REV throws here. The catch below shows that error
                // under the BASELINE_ID caption and returns failure.
                id_settings = api.DUT.Read_ID_Settings();
                if (!id_settings.DIE_REV.HasValue)
                {
                    throw new Exception("Unable to read DIE_REV from device");
                }
                die_revision = id_settings.DIE_REV.Value;
                if (!id_settings.DEVICE_REV.HasValue)
                {
                    throw new Exception("Unable to read DEVICE_REV from device");
                }
                device_revision = id_settings.DEVICE_REV.Value;

                // The minimum depends on the register map revision derived from the die revision.
                // Example: if the minimum is 3 and the device reports 2, the user is asked to
                // confirm, and a Cancel result aborts.
                int min_baseline_id = Si538xGlobals.Min_Baseline_ID_For_Project_Write(Si538xGlobals.Revisions.Regmap_Rev(die_revision));
                if (next_project_baseline_id < min_baseline_id)
                {
                    // The Custom1 button is captioned "No". Only a Cancel result is tested, so any
                    // other result lets the write continue.
                    var dia = new MessageWindow()
                    {
                        Width = 500,
                        Picture = DialogPictureID.Alert,
                        Buttons = MessageWindow.MessageButtons.YesNo,
                        Custom1_Caption = "No",
                        Header = "Confirmation Required",
                        Markup = "<p>Device BASELINE_ID " + next_project_baseline_id + " is lower than the minimum BASELINE_ID (" + min_baseline_id + ") required to write this project.</p><p>Do you want to proceed with the write operation?</p>",
                        Markup_Mode = DynamicFlowDocument.ContentMode.HTML
                    };
                    if (dia.Show_Dialog() == MessageWindow.ResultID.Cancel)
                    {
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // One handler covers the BASELINE_ID read, the ID-settings read and the
                // confirmation dialog. All of them return failure.
                MessageWindow.Do_Show_Ex_Messages_Dialog(
                    ex, "Unable to read device BASELINE_ID", "");
                return result;
            }

            // Device compatability check
            if (result.Design != null)
            {
                bool is_incompatible;
                // For PartID.Si5385 the revisions must match, or the device may be revision E with
                // a project built for revision A.
                if (result.Design.Part_ID == PartID.Si5385)
                {
                    is_incompatible = !(result.Design.Device_Revision == device_revision
                        || (device_revision == Si538xDeviceRevision.E && result.Design.Device_Revision == Si538xDeviceRevision.A));
                }
                else
                {
                    // For every other part the revisions must match, or revisions A and B may
                    // stand in for each other in either direction. Example: a revision B device
                    // with a revision A project passes, but a revision C device with a revision A
                    // project fails.
                    is_incompatible = !(result.Design.Device_Revision == device_revision
                        || (device_revision == Si538xDeviceRevision.A && result.Design.Device_Revision == Si538xDeviceRevision.B)
                        || (device_revision == Si538xDeviceRevision.B && result.Design.Device_Revision == Si538xDeviceRevision.A));
                }

                if (is_incompatible)
                {
                    // {0} is the graded part name read from the device, {1} and {2} are the
                    // project's revision and graded name, and {3} is the device revision. For
                    // example, {0}-{3} gives "part-revision".
                    string error_msg = string.Format(@"This project was created for {0}-{1} ({2}) and is invalid for loading onto {0}-{3}.  Please open a project that was created for {0}-{3}.",
                        id_settings.Part_And_Grade.Part_Name_With_Grade, result.Design.Device_Revision, result.Design.Part_Name_Graded, device_revision);

                    // Only EVB boards get the extra sentence about downloading firmware.
                    if (opts.API.Board_Type == BoardTypeID.SLAB_EVB)
                    {
                        error_msg += " Alternatively, you may download firmware to this board if you are using a device BC that has not yet been programmed with firmware.";
                    }

                    MessageWindow.Do_Show_Error_Html_Dialog(error_msg, "Corrupt Project File");
                    return result;
                }

                // Only pairs that passed the compatibility check reach this block. It compares
                // revisions by their enum order, not by name.
                if (device_revision >= Si538xDeviceRevision.C)
                {
                    if (result.Design.Device_Revision < Si538xDeviceRevision.C)
                    {
                        // Skipped when Prefs exists and holds true for this board's serial number.
                        // With no Prefs the check always runs.
                        if (opts.Prefs == null || !opts.Prefs.Dont_Warn_About_Project_Lower_Rev_Than_EVB.Get_Value_Or_Default(board_serial_number, false))
                        {
                            // On a test board a lower project revision is a hard stop with no
                            // dialog choice.
                            if (opts.API.Board_Type == BoardTypeID.SLAB_TEST_BOARD)
                            {
                                    MessageWindow.Do_Show_Error_Html_Dialog(
                                        "Unable to program device: This board contains device revision " + device_revision
                                        + ", but the project you're attempting to write is device revision "
                                        + result.Design.Device_Revision + ".  You must select a project that has the same or higher device revision as this board (device revision "
                                        + device_revision + ").",
                                        "Project Device Revision Error");
                                    return result;
                            }

                            // OK-only warning. Its result is not tested, so on boards other than
                            // the test board the write always goes on after it.
                            var dia = new MessageWindow()
                            {
                                Width = 500,
                                Picture = DialogPictureID.Alert,
                                Buttons = MessageWindow.MessageButtons.OK,
                                Display_Dont_Show_Next_Time_Checkbox = true,
                                Dont_Show_Next_Time_Text = "Don't ask again for board " + board_serial_number,
                                Header = "Project Device Revision Error",
                                Markup =
                                    "<p>Device revision " + device_revision +
                                        " device detected.  The project that you're trying to open contains device revision "
                                        + result.Design.Device_Revision + ".  You should only use device revision " +
                                        device_revision + " project files with this board.</p>" +
                                    "<p>Setting incorrect Device Revision in Timing Explorer(\"" + result.Design.Part_Name + "\")" +
                                    " will corrupt the EEPROMs. Please select the correct device according to the device revision (" + device_revision + ").</p>",
                                Markup_Mode = DynamicFlowDocument.ContentMode.HTML
                            };
                            dia.Show_Dialog();
                            if (opts.Prefs != null)
                            {
                                // The checkbox state is stored for this serial number, so leaving
                                // the box unchecked turns the warning back on for the board.
                                opts.Prefs.Dont_Warn_About_Project_Lower_Rev_Than_EVB[board_serial_number] = dia.Dont_Show_Next_Time;
                            }
                        }
                    }
                }
            }

            /////////////////////////////////////////////////////////////
            // Freq Plan

            if (result.Design != null)
            {
                // The plan is recomputed only when the design has a planner, is ready to
                // calculate, and has either no plan or a plan made by a different solver version.
                if (result.Design.Has_Planner)
                {
                    if (result.Design.Is_Ready_To_Calculate_Plan())
                    {
                        if (result.Design.Plan == null || result.Design.Plan.Algo_Version != Si538xFreqPlanSolver.Version)
                        {
                            // Save old plan so we can compare to see if we should prompt the user to save
                            Si538xFreqPlan old_plan = result.Design.Plan;

                            // Solve
                            try
                            {
                                // Compute_Freq_Plan replaces result.Design.Plan. The old reference
                                // kept above is what the change test below compares against.
                                result.Design.Compute_Freq_Plan();
                            }
                            catch (Exception ex)
                            {
                                MessageWindow.Do_Show_Ex_Messages_Dialog("An error occurred while Timing Explorer was attempting to calculate the design plan", ex);
                                return result;
                            }

                            // Prompt the user to resave
                            if (old_plan == null || !old_plan.Equals(result.Design.Plan))
                            {
                                // Shown when there was no old plan or the new plan differs from
                                // it. A true result from ShowDialog means the user chose to save,
                                // and the project is saved back to its own Filename.
                                var res = new PlanUpgradedActionWindow(old_plan, result.Design.Plan, result.Design.Other_Filename) { Owner = opts.Owner }.ShowDialog();
                                bool saved = false;
                                if (res.GetValueOrDefault())
                                {
                                    // Save
                                    saved = TimingUIUtils.Save_Project(result.Design, result.Design.Filename, true).Result == SaveProjectResultID.Saved;
                                }
                                // A declined or failed save aborts. A changed plan therefore has
                                // to be saved to disk before the check can pass.
                                if (!saved)
                                {
                                    MessageWindow.Do_Show_Dialog(
                                        MessageWindow.MessageButtons.OK, DialogPictureID.Alert,
                                        "Aborting read/write", "", "");
                                    return result;
                                }
                            }
                        }
                    }
                }
            }

            /////////////////////////////////////////////////////////////
            // Part check

            PartID part_id = PartID.Unknown;
            // The part read runs on a pool thread, and any exception is swallowed. part_id then
            // stays Unknown, which skips the part check below.
            await Task.Run(() =>
            {
                try
                {
                    part_id = opts.API.DUT.Read_Part_And_Grade().Part_ID;
                }
                catch { }
            });

            // The check runs only when the part is known, a design exists, and the design reports
            // it is not compatible for writing to this DUT.
            if (part_id != PartID.Unknown && result.Design != null && !result.Design.Is_Device_Compatible_For_DUT_Write(opts.API))
            {
                // Only a Cancel result aborts. The part name in the text comes from the device,
                // looked up in TimingDeviceGlobals.Parts.
                var dia = new MessageWindow()
                {
                    Width = 500,
                    Picture = DialogPictureID.Alert,
                    Buttons = MessageWindow.MessageButtons.YesNo,
                    Custom1_Caption = "No",
                    Header = "Confirmation Required",
                    Markup = "<p>The project you are writing was created for " + result.Design.Part_Name + ", but the board contains " + TimingDeviceGlobals.Parts[part_id].Name + ".  Do you want to proceed with the write operation?</p>",
                    Markup_Mode = DynamicFlowDocument.ContentMode.HTML
                };
                if (dia.Show_Dialog() == MessageWindow.ResultID.Cancel)
                {
                    return result;
                }
            }

            /////////////////////////////////////////////////////////////
            // Ask user to confirm pre-release parts

            if (result.Design == null || (result.Design.Plan?.Is_Susceptible_To_Early_Test_Program_Gain_Cal_Issue ?? false) || (opts.Prefs != null && !opts.Prefs.Dont_Warn_About_Pre_Production_Silicon1.Get_Value_Or_Default(board_serial_number, false)))
            {
                // This step runs when there is no design, when the plan is marked susceptible, or
                // when Prefs exists and this board has not opted out. With a null Prefs and a
                // design whose plan is not marked, the step is skipped.
                try
                {
                    bool is_pre_production = false;
                    await Task.Run(() =>
                    {
                        // Only a test program release below 2 can mark the device as
                        // pre-production. A value of 2 or more leaves the flag false.
                        int test_program_release = api.DUT.Read_PTE_TPREL1();
                        if (test_program_release < 2)
                        {
                            // With no design there is no plan to compare, so a low release always
                            // warns.
                            if (result.Design == null)
                            {
                                is_pre_production = true;
                                return;
                            }
                            // A design whose plan equals the default evaluation-board plan for its
                            // part is not flagged. A missing default design, or any other plan, is
                            // flagged. object.Equals also handles a null plan.
                            Si538xDesign default_design = Si538xDesign.CEVB_Default_Plan(result.Design.Part_ID);
                            is_pre_production = default_design == null || !object.Equals(result.Design.Plan, default_design.Plan);
                        }
                    });

                    if (is_pre_production)
                    {
                        // The don't-ask checkbox is hidden on test boards, so on those boards the
                        // stored value written below is whatever Dont_Show_Next_Time holds without
                        // the checkbox.
                        var dia = new MessageWindow()
                        {
                            Width = 500,
                            Picture = DialogPictureID.Alert,
                            Buttons = MessageWindow.MessageButtons.YesNo,
                            Custom1_Caption = "No",
                            Dont_Show_Next_Time_Text = "Don't ask again for board " + board_serial_number,
                            Display_Dont_Show_Next_Time_Checkbox = (!(opts.API.Board_Type == BoardTypeID.SLAB_TEST_BOARD)),
                            Header = "Pre-Production Silicon Detected",
                            Markup = "The device on your board has not received a final trim in production. $markup:raw<...>Hardware+featuresPre-Production+silicon+detected...</phrase>" +
                            "<phrase color=\"orange\" class=\"bold\">" +
                                                  "    phantoms" +
                                            "  squelch failures" +
                                      "        test+program+umode" +
                                    "          undetectable" +
                                    "               squelch+failures" +
                                    "                  or+noise2+clock" +
                                    "                      noise+higher+than+normal" +
                                    "                         failures If+your" +
                                                "                 design+uses+PLL+free-run" +
                                               "                             at+any+time" +
                                                   "                            during" +
                                                "                    normal+operation" +
                                                 "                     with+PLL+VCO" +
                            "                                              free+running" +
                                 "                             at+its+natural+frequency...</phrase>" +
                            "You should not validate, qualify, or use Pre-Production Silicon in customer systems. Do you want to proceed with the write operation?",
                            Markup_Mode = DynamicFlowDocument.ContentMode.HTML
                        };
                        // Only a Cancel result aborts. Any other result continues and then records
                        // the checkbox state.
                        if (dia.Show_Dialog() == MessageWindow.ResultID.Cancel)
                        {
                            return result;
                        }

                        if (opts.Prefs != null)
                        {
                            opts.Prefs.Dont_Warn_About_Pre_Production_Silicon1[board_serial_number] = dia.Dont_Show_Next_Time;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed release read or plan lookup aborts the whole check, not just this
                    // warning.
                    MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Unable to check the device for pre-production silicon", "");
                    return result;
                }
            }

            // Make sure we're not writing a 5387/5382 project file that uses ZDB mode on input N to a device that doesn't support PMPdiv2, which is required to support IN5/IN6 to DPLLA|B path
            if (result.Design != null)
            {
                // Only designs with the VCO_Up_PD_Down architecture are checked for this input
                // case.
                if (result.Design.Arch_ID == Si538xArchID.VCO_Up_PD_Down)
                {
                    var plan = result.Design.Plan;
                    // True when any entry in plan.N has a Value above 5. A null plan counts as
                    // false.
                    bool has_zdb_in6 = plan == null ? false : plan.N.Any(n => n.Value > 5);
                    try
                    {
                        // The dialog and register writes happen only for such a plan on a die
                        // revision ordered before C0.
                        if (has_zdb_in6 && die_revision < Si538xDieRevision.C0)
                        {
                            var dia = new MessageWindow()
                            {
                                Width = 500,
                                Picture = DialogPictureID.Alert,
                                Buttons = MessageWindow.MessageButtons.YesNo,
                                Custom1_Caption = "No",
                                Header = "Confirmation Required",
                                Markup = "The device on your board has not been configured " + "properly for ZDB " + @"mode on IN5 or IN6. Timing Explorer will configure the performance on your board to emulate IN5 ZDB, however, IN6 ZDB even after the configuration will not meet the performance specified. Do you want to proceed with the write operation?",
                                Markup_Mode = DynamicFlowDocument.ContentMode.HTML
                            };

                            // Only a Cancel result aborts. Any other result goes on to the
                            // register writes.
                            if (dia.Show_Dialog() == MessageWindow.ResultID.Cancel)
                            {
                                return result;
                            }

                            // Configure PMPdiv2 for IN5/IN6 input ZDB
                            opts.API.DUT.Write_Register(0xF3F, 0xA3);
                            // The two writes to 0xF3F go out in this order, then 0xF40 is read
                            // back. Any value other than 1 throws, and the catch below turns that
                            // into a failure.
                            opts.API.DUT.Write_Register(0xF3F, 0x27);
                            if (opts.API.DUT.Read_Register(0xF40) != 1)
                            {
                                throw new Exception(@"Required PMPdiv2_SCJ (PDB[2] = 0xF30 register) to be restored to '1' but the configuration is not working.

This configuration is required in order to configure QFN parts in of IN5/IN6 input mode. Please reset the device and try again.");
                            }

                            // Reached only after the readback check has passed.
                            opts.API.DUT.Write_Register(0xF2B, 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures from the dialog, the register writes and the readback,
                        // and returns failure.
                        MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Board is incompatible\r\n\r\nUnable to restore proper operation of default SPI input receiver", "");
                        return result;
                    }
                }
            }

            /////////////////////////////////////////////////////////////
            // Write HCSL Warning
            if (result.Design != null)
            {
                // The HCSL note applies only on EVB boards.
                if (opts.API.Board_Type == BoardTypeID.SLAB_EVB)
                {
                    // Counts only outputs included in the frequency plan whose format mode is
                    // HCSL. One such output is enough to trigger the note.
                    bool has_hcsl = result.Design.Config.Outputs.Items.Any(clk_output => clk_output.Include_In_Freq_Plan && clk_output.Format.Mode == OutputModeID.HCSL);

                    if (has_hcsl)
                    {
                        // Shown every time when Prefs is null. Otherwise it is shown until the
                        // single board-independent flag is set.
                        if (opts.Prefs == null || !opts.Prefs.Dont_Warn_About_HCSL)
                        {
                            var markup = "The "  + opts.API.Board_Label_Short + " contains device support for pin compatibility with P306RC. To use P306RC compatible power levels, the outputs of the "  + opts.API.Part_ID_Or_Fallback.ToString() + " must be configured to have a true HCSL voltage swing.<br><br>To enable HCSL-compatible power levels, set the IO Standard of the output driver to HCSL.";
                            var dia = new MessageWindow()
                            {
                                Picture = DialogPictureID.Alert,
                                Width = 500,
                                Buttons = MessageWindow.MessageButtons.YesNo,
                                Custom1_Caption = "No",
                                Header = "HCSL Output Detected",
                                Markup = markup,
                                Markup_Mode = DynamicFlowDocument.ContentMode.HTML,
                                Display_Dont_Show_Next_Time_Checkbox = (!(opts.API.Board_Type == BoardTypeID.SLAB_TEST_BOARD))
                            };
                            // Only a Cancel result aborts the write.
                            if (dia.Show_Dialog() == MessageWindow.ResultID.Cancel)
                            {
                                return result;
                            }

                            if (opts.Prefs != null)
                            {
                                // Unlike the per-board flags above, this one is global, so opting
                                // out silences the HCSL note for every board.
                                opts.Prefs.Dont_Warn_About_HCSL = dia.Dont_Show_Next_Time;
                            }
                        }
                    }
                }
            }

            /////////////////////////////////////////////////////////////
            // Firmware check

            // Firmware release needs to match the design we are opening
            if (result.Design != null && result.Design.FW != null && !result.Design.FW.Skip_Firmware)
            {
                // The firmware check runs only when the design has firmware settings and
                // Skip_Firmware is false.
                Si538xFirmwareSpecification actual_version;
                Si538xFirmwareSpecification expected_version;
                try
                {
                    // Both values are read on the calling thread. A failed device read aborts the
                    // check.
                    actual_version = api.DUT.Read_Firmware_Release();
                    expected_version = result.Design.Config.FW.Firmware_Release;
                }
                catch (Exception ex)
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog("An error occurred while Timing Explorer attempted to verify firmware", ex);
                    return result;
                }

                // If we should be prompting the user
                if (actual_version != expected_version && !(opts.Prefs != null && opts.Prefs.Firmware_Download.Dont_Warn_About_Firmware_Mismatch && ProgramFeatures.Is_Enabled(ProgramFeatureID.Firmware_Mismatch_Opt_Out)))
                {
                    // A Cancel result aborts. Custom2 downloads the expected firmware first. Any
                    // other result writes without updating.
                    var dia = new MessageWindow()
                    {
                        Picture = DialogPictureID.Alert,
                        Width = 550,
                        Buttons = MessageWindow.MessageButtons.OKCancel,
                        Custom1_Caption = "Write Without Updating",
                        Custom2_Caption = "Update Firmware",
                        Header = "Firmware Mismatch Detected"
                    };
                    // The null-conditional calls print an empty version instead of throwing when
                    // either version is null.
                    dia.Markup = "<p>Firmware mismatch detected on the " + opts.API.Part_ID_Or_Fallback.ToString()
                        + " between device (" + actual_version?.ToString()
                        + ") and file (" + expected_version?.ToString()
                        + ").</p><p>Click \"" + dia.Custom2_Caption
                        + "\" to upgrade the firmware on the device before writing the project.</p>";
                    dia.Markup_Mode = DynamicFlowDocument.ContentMode.HTML;
                    dia.Dont_Show_Next_Time_Text = "Don't warn about firmware mismatches" + Environment.NewLine + "(can be re-enabled in the preferences)";
                    // The checkbox is offered only when the opt-out feature is enabled, which is
                    // also required for the stored flag to suppress this prompt.
                    dia.Display_Dont_Show_Next_Time_Checkbox = ProgramFeatures.Is_Enabled(ProgramFeatureID.Firmware_Mismatch_Opt_Out);
                    var res = dia.Show_Dialog();

                    // Cancel, abort the operation
                    if (res == MessageWindow.ResultID.Cancel)
                    {
                        return result;
                    }

                    if (opts.Prefs != null)
                    {
                        // The flag is stored even when the feature is off. It only takes effect
                        // once Firmware_Mismatch_Opt_Out is enabled.
                        opts.Prefs.Firmware_Download.Dont_Warn_About_Firmware_Mismatch = dia.Dont_Show_Next_Time;
                    }

                    // Download the expected firmware
                    if (res == MessageWindow.ResultID.Custom2)
                    {
                        BinRecordDocument firmware_data;
                        try
                        {
                            // Loads the firmware image from the design's firmware settings. A
                            // failure to load aborts before the download window opens.
                            firmware_data = result.Design.FW.Firmware();
                        }
                        catch (Exception ex)
                        {
                            MessageWindow.Do_Show_Ex_Messages_Dialog("Unable to load firmware \"" + expected_version?.ToString() + "\"", ex);
                            return result;
                        }

                        // Boot_Record_Data and Download_Complete_Callback are left unset here.
                        // Has_Fixed_Bootloader_I2C_Address keeps its default of true.
                        var download_state = await Download_Firmware(new DownloadFirmwareAutomaticOptions()
                        {
                            API = opts.API,
                            Owner = opts.Owner,
                            Expected_Version = expected_version,
                            Firmware_Data = firmware_data,
                            FP_Prefs = api.FP_Prefs
                        });
                        // Any state other than Completed aborts, so a cancelled or failed download
                        // blocks the write.
                        if (download_state != Si538xFirmwareDownloadWindow.DownloadState.Completed)
                        {
                            return result;
                        }
                    }
                }
            }

            // Reached only when no step returned early.
            result.Success = true;
            return result;
        }

        /// <summary>
        /// A cancelled or dismissed dialog returns string.Empty rather than null, so callers test
        /// for an empty result.
        /// </summary>
        public static string Prompt_For_Firmware_File()
        {
            var fod = new OpenFileDialog();
            fod.Title = "Select Firmware File";
            fod.Filter = "Firmware Files (*.bin)|*.bin|All Files (*.*)|*.*";
            if (fod.ShowDialog2().GetValueOrDefault(false))
            {
                return fod.FileName;
            }
            return string.Empty;
        }

        /// <summary>Downloads firmware forcefully without asking the user, or providing a backout option</summary>
        public static async Task<Si538xFirmwareDownloadWindow.DownloadState> Download_Firmware(DownloadFirmwareAutomaticOptions opts)
        {
            // Copies every option into the window's automatic-download options. The window itself
            // performs the download.
            var dia = new Si538xFirmwareDownloadWindow(new Si538xFirmwareDownloadWindow.AutomaticDownloadOpts()
            {
                Firmware_Data = opts.Firmware_Data,
                Boot_Record_Data = opts.Boot_Record_Data,
                Has_Fixed_Bootloader_I2C_Address = opts.Has_Fixed_Bootloader_I2C_Address,
                Expected_Version = opts.Expected_Version,
                API = opts.API,
                FP_Prefs = opts.FP_Prefs,
                Download_Complete_Callback = opts.Download_Complete_Callback
            });
            dia.Owner = opts.Owner;
            // ShowDialog blocks until the window closes, and its return value is not used. Despite
            // the Task return type, the whole download runs inside this modal call, and the state
            // comes from dia.Result.
            var result = dia.ShowDialog();

            return dia.Result.State;
        }

        /// <summary>
        /// Options for Download_Firmware. Has_Fixed_Bootloader_I2C_Address is the only field with a
        /// default (true); every other field starts at its type's default unless the caller sets
        /// it.
        /// </summary>
        public class DownloadFirmwareAutomaticOptions
        {
            public Window Owner;
            public IDUTEVBDeviceAPI API;
            public BinRecordDocument Firmware_Data;
            public byte[] Boot_Record_Data;
            public bool Has_Fixed_Bootloader_I2C_Address = true;
            public FieldProgrammerInterfacePrefs FP_Prefs;
            public Si538xFirmwareSpecification Expected_Version;
            public Action<Si538xFirmwareDownloadWindow.DownloadResult> Download_Complete_Callback;
        }

        /// <summary>
        /// Runs the full check with the prompt flag off, so a null design skips the design steps
        /// instead of asking for a project. The cast throws if opts.Design is not an Si538xDesign,
        /// while a null design passes through the cast.
        /// </summary>
        public static async Task<bool> Allow_Design_Write(AllowDesignWriteOpts opts)
        {
            var d = await Check_DUT_Programming_Compatability(
                new CheckDUTProgrammingCompatabilityOptions()
                {
                    API = opts.API,
                    Design = (Si538xDesign)opts.Design,
                    Owner = opts.Owner,
                    Prefs = Prefs
                });
            return d.Success;
        }

        /// <summary>
        /// Example: a design without FINC/FDEC support and the Registers scheme gives "The DCO
        /// range sets the frequency step size and limits used by the DCO registers. (registers)
        /// Applies to all DCO paths." An unknown scheme throws ArgumentOutOfRangeException.
        /// </summary>
        public static string DCO_Range_Tooltip(Si538xDesign design)
        {
            string tooltip;
            if (design.Meta.Supports_DCO_FINC_FDEC)
            {
                tooltip = "The DCO range sets the frequency step size and limits used by the FINC/FDEC pins and registers.";
            }
            else
            {
                tooltip = "The DCO range sets the frequency step size and limits used by the DCO registers.";
            }

            switch (design.Meta.DCO_Scheme)
            {
                case Si538xDCOScheme.Pins:
                    tooltip += " (pins)";
                    break;
                case Si538xDCOScheme.Registers:
                    tooltip += " (registers)";
                    break;
                case Si538xDCOScheme.Pins_And_Registers:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(design));
            }

            tooltip += " Applies to all DCO paths.";
            if (design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled)
            {
                // The multi-bit note is appended after a blank line, so it sits as a separate
                // paragraph in the tooltip.
                tooltip = tooltip + Environment.NewLine + Environment.NewLine + "DSPLL B DCO multi-bit mode is enabled.";
            }
            return tooltip;
        }

        /// <summary>
        /// Example: with both DCO and ZDB supported the label is "N Divider/ DCO/ ZDB", with a
        /// non-breaking space (char 160) before each slash so a wrap never leaves a slash at the
        /// start of a line.
        /// </summary>
        public static string Divider_Column_Label(Si538xDesign design)
        {
            var labels = new List<string>() { "N Divider" };
            if (design.Meta.Supports_DCO)
            {
                labels.Add("DCO");
            }
            if (design.Meta.Supports_ZDB)
            {
                labels.Add("ZDB");
            }
            return string.Join(Convert.ToChar(160).ToString() + "/ ", labels);
        }

        /// <summary>
        /// The help group and the text header are shown in opposite cases. The jitter column's
        /// width is set to zero when the grade is not P-like, and it is not set back here when the
        /// grade is P-like.
        /// </summary>
        public static void Update_P_Like_Output_Editor_Visibility(Si538xDesign design, Control group_help, UserControl text_header, Grid grid_output, int jitter_check_col)
        {
            group_help.SetVisible(!design.Meta.Is_P_Like_Grade);
            text_header.SetVisible(design.Meta.Is_P_Like_Grade);
            if (!design.Meta.Is_P_Like_Grade)
            {
                UIUtils.Set_Grid_Col_Width(grid_output, jitter_check_col, "0");
            }
        }

        /// <summary>
        /// For a P-like grade the tooltip lists the valid HCSL frequencies. Otherwise it counts two
        /// pins per output driver, so a part with 4 outputs reports 8 output pins.
        /// </summary>
        public static string Driver_Tooltip(Si538xDesign design)
        {
            string part_name = design.Part_Name;
            int num_outputs = design.Part.Num_Outputs;
            int num_pins = num_outputs * 2;
            if (design.Meta.Is_P_Like_Grade)
            {
                return string.Format("The {0} has {1} output drivers. HCSL outputs support the following frequencies: {2}",
                    part_name, num_outputs, string.Join(", ", design.Meta.Valid_P_Like_Grade_HCSL_Frequencies));
            }
            return "The " + part_name + " has " + num_outputs.ToString() + " output drivers (" + num_pins.ToString() + " output pins).";
        }

        /// <summary>
        /// A design with 0 or 1 available PLLs gets "on the DSPLL"; two or more get "on each
        /// DSPLL".
        /// </summary>
        public static string LOL_Clear_Timer_Auto_Set_Tooltip(Si538xLOLConfig lol)
        {
            return "When Automatic Setting is enabled, the clear timer is enabled when the loop bandwidth is below "
                + lol.Auto_Set_Clear_Timer_Enable_Bandwidth_Threshold.ToString()
                + " Hz "
                + (lol.Design.Meta.Num_PLLs_Avail <= 1 ? "on the DSPLL" : "on each DSPLL")
                + ".";
        }

        /// <summary>
        /// The text is the range's own ToString output after a fixed prefix.
        /// </summary>
        public static string LOL_Clear_Timer_Value_Auto_Set_Tooltip(Si538xLOLConfig lol)
        {
            return "Valid range: " + lol.Clear_Timer_Value_Range.ToString();
        }

        /// <summary>
        /// The ADPLL_APLL architecture returns a fixed sentence. Other architectures join the
        /// part's input names, for example "The IN0, IN1 inputs can be selected."
        /// </summary>
        internal static string Input_Names_Tooltip(Si538xDesign design)
        {
            if (design.Arch_ID == Si538xArchID.ADPLL_APLL)
            {
                return "The inputs are not used in this architecture.";
            }
            string input_names = string.Join(", ", design.Part.Inputs.Names);
            return "The " + input_names + " inputs can be selected.";
        }
    }
}
