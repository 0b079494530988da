/*
 * Wraps the application's common file and device workflows in dialog-driven helpers: picking,
 * opening and saving project files, loading settings and register scripts, writing designs or
 * scripts to a device, choosing a device API, and rewriting placeholder text in WPF views. Each
 * open or save helper shows a file dialog and reports the outcome as a result object holding
 * Opened/Saved, Cancelled or Error, plus the filename and any caught exception, after already
 * showing the error to the user. The "open and write" helpers chain an open helper with a
 * background write. That write runs under the device API's lock while a progress window stays open
 * on the UI thread. The remaining helpers walk a visual or logical tree and replace tagged text or
 * bind clock controls to a design.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Ookii.Dialogs.Wpf;




namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// Stateless helpers; the only shared state is the public static strings below, which every
    /// dialog here reads when it is created, so changing one affects all later dialogs.
    /// </summary>
    public static class TimingUIUtils
    {

        /// <summary>
        /// Dialog filter in "label|patterns" pairs separated by '|'; this one lists three project
        /// extensions in its first pair and a catch-all second pair, so the dialog can still show
        /// any file.
        /// </summary>
        public static string Project_File_Filter =
            "Project Files (*.cbpro2*)|*.cbpro2;*.cbpro2e;*.cbpro2ex|" +
            "All Files (*.*)|*.*";

        /// <summary>
        /// Used by Open_Settings_File; a single pair, so only .settings files are listed.
        /// </summary>
        public static string Settings_File_Filter =
            "Settings Files (*.settings)|*.settings";

        /// <summary>
        /// Used by Open_Register_Script; the user can switch between the register-file and CSV
        /// pairs.
        /// </summary>
        public static string Registers_File_Filter =
            "Register Files (*.slabreg)|*.slabreg|" +
            "CSV Files (*.csv)|*.csv";

        /// <summary>
        /// Used by Open_NVM_File.
        /// </summary>
        public static string Nvm_File_Filter =
            "NVM Files (*.nvm)|*.nvm|" +
            "All Files (*.*)|*.*";

        public static string EVB_GUI_Tooltip =
            "The device's EVB GUI. The GUI's primary purpose is offline " +
            "initial-bringup optimizations.";


        /// <summary>
        /// Returns every chosen path, or only one when multi-select is off; a cancelled dialog
        /// yields an empty array rather than null, so callers can loop over the result without a
        /// null check.
        /// </summary>
        public static string[] Select_Projects(bool allow_multi_project_files)
        {
            var OFD = new OpenFileDialog();
            OFD.Filter = Project_File_Filter;
            OFD.Multiselect = allow_multi_project_files;
            // ShowDialog2 returns a nullable bool; GetValueOrDefault turns null into false, so a
            // null result is handled the same as Cancel.
            if (OFD.ShowDialog2().GetValueOrDefault())
            {
                return OFD.FileNames;
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Convenience overload that resolves the bundled installation-instructions page through
        /// the engine's auxiliary-item lookup and passes its URL to the overload below.
        /// </summary>
        public static SimpleHtmlWindow Create_CBPro_Version_Installation_Help_Window()
        {
            return Create_CBPro_Version_Installation_Help_Window(SiApp.Engine.Aux_Item_URL("cbpro_v3_installation_instructions.html"));
        }

        /// <summary>
        /// Builds and configures the help window but does not show it; the caller decides whether
        /// to show it modally or not.
        /// </summary>
        public static SimpleHtmlWindow Create_CBPro_Version_Installation_Help_Window(
            string help_file_url)
        {
            var result = new SimpleHtmlWindow();
            result.Title = "CBPro Version Installation";
            result.Width = 700;
            result.Height = 700;
            result.Show_Save_Button = false;
            result.Open_URL(help_file_url);
            return result;
        }


        /// <summary>
        /// Runs the untyped Open_Project and narrows the loaded design to TDesign. The project,
        /// filename, result and exception are copied first, so a type mismatch still hands back the
        /// loaded project, with Design left null and Result set to Error. When the open was
        /// cancelled or failed, Design is null and the copied Result is returned unchanged.
        /// </summary>
        public async static Task<OpenDesignResult<TDesign>> Open_Project<TDesign>()
            where TDesign : class, ISingleDeviceDesign
        {
            var o = await Open_Project();
            var t = new OpenDesignResult<TDesign>();
            t.Exception = o.Exception;
            t.Filename = o.Filename;
            t.Project = o.Project;
            t.Result = o.Result;
            if (o.Design != null)
            {
                // 'as' yields null instead of throwing when the first device is a different design
                // class, which sends control to the error branch.
                var d = o.Design as TDesign;
                if (d != null)
                {
                    t.Design = d;
                }
                else
                {
                    t.Result = OpenFileResultID.Error;
                    // When a part-family service is registered for TDesign, its label gives a
                    // readable name in the message; otherwise the CLR type name is shown.
                    var s = PartFamilyServices.Service<TDesign>();
                    MessageWindow.Do_Show_Error_Dialog(
                        (s != null)
                        ? ("A design of type " +   s.Part_Family.Label+" is required.")
                        : ("A design of type " + typeof(TDesign).Name + " is required."),
                        "", "");
                    t.Result = OpenFileResultID.Error;
                    return t;
                }
            }
            return t;
        }


        /// <summary>
        /// Returns the chosen path, or an empty string (not null) when the dialog is cancelled.
        /// </summary>
        public static string Open_NVM_File(string title)
        {
            var OFD = new OpenFileDialog();
            OFD.Filter = TimingUIUtils.Nvm_File_Filter;
            OFD.Title = title;
            OFD.Multiselect = false;
            if (OFD.ShowDialog2().GetValueOrDefault())
            {
                try
                {
                    return OFD.FileName;
                }
                catch (Exception)
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// Shows the project file dialog and, when deserialize is true, loads the file off the UI
        /// thread and takes its first device as the design. With deserialize false, only the
        /// filename is recorded and Project and Design stay null while Result is Opened. Any
        /// exception during loading is reported, shown to the user and returned in the result; it
        /// is not rethrown.
        /// </summary>
        public async static Task<OpenDesignResult> Open_Project(bool deserialize = true)
        {
            var OFD = new OpenFileDialog();
            OFD.Filter = Project_File_Filter;
            OFD.Title = "Select a Project File";
            var result = new OpenDesignResult();

            if (OFD.ShowDialog2().GetValueOrDefault())
            {
                try
                {
                    if (deserialize)
                    {
                        // The busy cursor is restored after the load and also in the catch block,
                        // so a failed deserialize does not leave the cursor stuck as busy.
                        UIUtils.Cursor_Busy();
                        // XmlSerializableClass.Load runs on a thread-pool thread so that a large
                        // project does not freeze the UI; result.Project is read only after the
                        // await, once the load has finished.
                        await Task.Run(
                            () =>
                            {
                                result.Project =
                                    XmlSerializableClass<TimingProject>.Load(OFD.FileName);
                            });
                        UIUtils.Cursor_Normal();

                        // Only the first device is used. A null list, an empty list, or a first
                        // entry that is not a single-device design all give the same "no devices"
                        // error and an Error result; no exception is raised.
                        if (result.Project.Devices == null ||
                            result.Project.Devices.Count == 0 ||
                            !(result.Project.Devices[0] is ISingleDeviceDesign))
                        {
                            MessageWindow.Do_Show_Error_Dialog(
                                "This project does not contain any devices! Unable to open it.",
                                "", "");
                            result.Result = OpenFileResultID.Error;
                            return result;
                        }
                        else
                        {
                            result.Design = ((ISingleDeviceDesign)result.Project.Devices[0]);
                        }
                    }
                    // Filename is set only on success, so it stays unset on the Error and
                    // Cancelled paths.
                    result.Filename = OFD.FileName;

                    result.Result = OpenFileResultID.Opened;
                    return result;
                }
                catch (Exception e)
                {
                    UIUtils.Cursor_Normal();
                    UnhandledExceptionService.Report(e, "Ignorable File Load Failure");
                    MessageWindow.Do_Show_Ex_Messages_Dialog(
                        "Unable to load " + OFD.FileName + '.',
                       e,
                       "",
                       "",
                       "");
                    result.Exception = e;
                    result.Result = OpenFileResultID.Error;
                    return result;
                }
            }
            else
            {
                result.Result = OpenFileResultID.Cancelled;
                return result;
            }
        }

        /// <summary>
        /// Saves a single design as a one-device project file. When a default path is given, it is
        /// split into the starting folder and file name. Otherwise the dialog proposes the part
        /// name plus ".cbpro2", for example "SI5341.cbpro2" for a part named SI5341. Save failures
        /// are reported and returned as Error rather than thrown.
        /// </summary>
        public static SaveProjectResult Save_Project(
            ISingleDeviceDesign design,
            string default_filename = "",
            bool encrypt = true)
        {
            // AddExtension with DefaultExt appends ".cbpro2" when the typed name has no extension.
            SaveFileDialog d = new SaveFileDialog() {
                Filter = TimingUIUtils.Project_File_Filter,
                AddExtension = true,
                DefaultExt = ".cbpro2"
            };
            if (!String.IsNullOrEmpty(default_filename))
            {
                d.InitialDirectory = Path.GetDirectoryName(default_filename);
                d.FileName = Path.GetFileName(default_filename);
            }
            else
            {
                d.FileName = design.Part_Name + ".cbpro2";
            }
            var result = new SaveProjectResult();
            if (d.ShowDialog2().GetValueOrDefault())
            {
                try
                {
                    var project = new TimingProject();
                    // Before_Save is called before the design is added and serialized, so anything
                    // it updates on the design is included in the saved file.
                    design.Before_Save();
                    project.Devices.Add(design);
                    // The encrypt flag is passed through to TimingProject.Save, which decides the
                    // on-disk format.
                    project.Save(d.FileName, encrypt);
                    result.Filename = d.FileName;
                    result.Result = SaveProjectResultID.Saved;
                }
                catch (Exception e)
                {
                    UnhandledExceptionService.Report(e, "Ignorable File Save Failure");
                    MessageWindow.Do_Show_Ex_Messages_Dialog(
                        "Unable to save " + d.FileName + '.',
                        e,
                        "",
                        "",
                        "");
                    result.Result = SaveProjectResultID.Error;
                    result.Exception = e;
                }
            }
            else
            {
                result.Result = SaveProjectResultID.Cancelled;
            }
            return result;
        }

        /// <summary>
        /// Opens a project with deserialization on, then writes its first device to the device. A
        /// cancel or open error is returned as-is and nothing is written. A write failure turns the
        /// Opened result into Error, and the exception returned by Write_Project is stored in it.
        /// </summary>
        public async static Task<OpenProjectResult> Open_And_Write_Project(
            IDUTEVBDeviceAPI api,
            DeviceTarget target,
            DUTWriteValidationMode validation_mode,
            Window center_on = null,
            Action run_before_write = null,
            Action<ISingleDeviceDesign> run_after_write = null)
        {
            var r = await TimingUIUtils.Open_Project();
            if (r.Result == OpenFileResultID.Opened)
            {
                // This cast is safe here because Open_Project only returns Opened with a project
                // after checking that Devices[0] is an ISingleDeviceDesign.
                var design = (ISingleDeviceDesign)r.Project.Devices[0];
                r.Exception =
                    await Write_Project(design, api, target, validation_mode,
                        center_on, run_before_write, run_after_write);
                if (r.Exception != null)
                {
                    r.Result = OpenFileResultID.Error;
                }
            }
            return r;
        }



        /// <summary>
        /// Writes a design to the device on a background thread while a progress window is shown.
        /// It returns null on success or the caught exception on failure, and never throws. The
        /// progress window is closed on both paths. Both optional callbacks run on the background
        /// thread inside the API lock, so they must not touch WPF objects directly.
        /// </summary>
        public async static Task<Exception> Write_Project(
            ISingleDeviceDesign design,
            IDUTEVBDeviceAPI api,
            DeviceTarget target,
            DUTWriteValidationMode validation_mode,
            Window center_on = null,
            Action run_before_write = null,
            Action<ISingleDeviceDesign> run_after_write = null)
        {
            TimingLoggerProgressWindow lw = null;
            Exception e = null;
            try
            {
                lw = new TimingLoggerProgressWindow();
                lw.Title = design.Part_Name + " Write";
                lw.Header1 = "Writing " + design.Part_Name + " Parameters";
                lw.Header2 = "Please Wait...";
                // With an owner window, the progress window centers on it and stays above it;
                // otherwise it centers on the screen.
                if (center_on != null)
                {
                    lw.Owner = center_on;
                    lw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    lw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                // Show is non-modal, so the following await can yield back to the message loop and
                // the progress window keeps rendering during the write.
                lw.Show();
                await Task.Run(
                    () =>
                    {
                        // The lock is held across the before-hook, the write and the after-hook,
                        // so no other locked user of the API can interleave between these three
                        // steps.
                        using (((IDeviceAPI)api).Lock())
                        {
                            if (run_before_write != null)
                            {
                                run_before_write();
                            }
                            // The design's metadata chooses which Write overload is used: the full
                            // EVB API or only its DUT. The two overloads take validation_mode and
                            // target in different orders.
                            if (design.Meta.Timing_UI_Utils_Write_Scheme ==
                                TimingUIUtilsWriteTarget.DeviceAPI)
                            {
                                design.Write(api, validation_mode, target);
                            }
                            else
                            {
                                design.Write(api.DUT, target, validation_mode);
                            }
                            if (run_after_write != null)
                            {
                                run_after_write(design);
                            }
                        }
                    });
            }
            catch (Exception e2)
            {
                // The try also covers creating and showing the progress window, so a failure there
                // is reported the same way as a write failure.
                UnhandledExceptionService.Report(e2, "Ignorable Write Design Failure");
                MessageWindow.Do_Show_Ex_Messages_Dialog(e2,
                    "There was an error when writing to the device. " +
                    "Therefore, the design as not been written to the device. " +
                    "Restarting the GUI, and then trying again usually resolves this problem. ", "");
                e = e2;
            }
            // lw can still be null here if the window constructor itself threw.
            if (lw != null)
            {
                lw.Close();
            }
            return e;
        }

        /// <summary>
        /// Parses the chosen settings file against the given part ID and register map. Parse errors
        /// are reported and returned as an Error result with the exception, and a cancelled dialog
        /// returns Cancelled.
        /// </summary>
        public static OpenSettingsScriptResult Open_Settings_File(
            PartID part_id,
            IDUTRegisterMap reg_map)
        {
            var OFD = new OpenFileDialog();
            OFD.Filter = TimingUIUtils.Settings_File_Filter;
            var result = new OpenSettingsScriptResult();
            if (OFD.ShowDialog2().GetValueOrDefault())
            {
                try
                {
                    result.Script = TimingUtils.Parse_Settings_File(part_id, reg_map, OFD.FileName);
                    result.Filename = OFD.FileName;
                    result.Result = OpenFileResultID.Opened;
                    return result;
                }
                catch (Exception e)
                {
                    UnhandledExceptionService.Report(e, "Ignorable File Load Failure");
                    MessageWindow.Do_Show_Ex_Messages_Dialog(
                        "Unable to load " + OFD.FileName + '.', e, "", "", "");
                    result.Exception = e;
                    result.Result = OpenFileResultID.Error;
                    return result;
                }
            }
            else
            {
                result.Result = OpenFileResultID.Cancelled;
                return result;
            }
        }

        /// <summary>
        /// Reads the part ID and register map from the API's DUT to parse the file, then writes the
        /// parsed script under the API lock on a background thread while a progress window is
        /// shown.
        /// </summary>
        public async static Task<OpenSettingsScriptResult> Open_And_Write_Settings_File(
            IDUTEVBDeviceAPI api,
            Window center_on = null)
        {
            var result = TimingUIUtils.Open_Settings_File(api.DUT.Part_ID, api.DUT.Reg_Map);
            // Cancel and parse errors return immediately; a parse error has already been shown by
            // Open_Settings_File, so it is not shown again here.
            if (result.Result != OpenFileResultID.Opened)
            {
                return result;
            }
            TimingLoggerProgressWindow lw = null;
            try
            {
                lw = new TimingLoggerProgressWindow();
                lw.Title = "Writing Settings";
                lw.Header1 = "Writing " + Path.GetFileName(result.Filename);
                lw.Header2 = "Please Wait...";
                if (center_on != null)
                {
                    lw.Owner = center_on;
                    lw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    lw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                lw.Show();



                await Task.Run(
                    () =>
                    {
                        using (((IDeviceAPI)api).Lock())
                        {
                            // The two false flags are passed straight through to the DUT's
                            // Write_Settings.
                            api.DUT.Write_Settings(result.Script, false, false);
                        }
                    });
            }
            catch (Exception e)
            {
                // A write failure overwrites the Opened result with Error, but Script and Filename
                // from the successful parse are kept.
                result.Exception = e;
                result.Result = OpenFileResultID.Error;
                UnhandledExceptionService.Report(e, "Ignorable Settings File Write Failure");
                MessageWindow.Do_Show_Ex_Messages_Dialog(e,
                    "There was an error when writing to the device. " +
                    "Therefore, the design as not been written to the device. " +
                    "Restarting the GUI, and then trying again usually resolves this problem. ", "");
            }
            if (lw != null) {
                lw.Close(); }
            return result;
        }


        /// <summary>
        /// Parses the chosen register or CSV file for the given part family, passing true as the
        /// third argument to the parser. Like Open_Settings_File, it never throws; it returns
        /// Opened, Error or Cancelled.
        /// </summary>
        public static OpenRegisterScriptResult Open_Register_Script(
            PartFamilyID part_family_id)
        {
            var OFD = new OpenFileDialog();
            OFD.Filter = TimingUIUtils.Registers_File_Filter;
            var result = new OpenRegisterScriptResult();
            if (OFD.ShowDialog2().GetValueOrDefault())
            {
                try
                {
                    result.Script =
                        TimingUtils.Parse_Registers_File(part_family_id, OFD.FileName, true);
                    result.Filename = OFD.FileName;
                    result.Result = OpenFileResultID.Opened;
                    return result;
                }
                catch (Exception e)
                {
                    UnhandledExceptionService.Report(e, "Ignorable File Load Failure");
                    MessageWindow.Do_Show_Ex_Messages_Dialog(
                        "Unable to load " + OFD.FileName + '.', e, "", "", "");
                    result.Exception = e;
                    result.Result = OpenFileResultID.Error;
                    return result;
                }
            }
            else
            {
                result.Result = OpenFileResultID.Cancelled;
                return result;
            }
        }

        /// <summary>
        /// Register-script counterpart of Open_And_Write_Settings_File: it parses using the DUT's
        /// part family ID, then writes the registers under the API lock while a progress window is
        /// shown. A cancel or parse error returns before any window is created.
        /// </summary>
        public async static Task<OpenRegisterScriptResult> Open_And_Write_Registers_File(
            IDUTEVBDeviceAPI api,
            Window center_on = null)
        {
            var result = TimingUIUtils.Open_Register_Script(api.DUT.Part_Family.ID);
            if (result.Result != OpenFileResultID.Opened)
            {
                return result;
            }
            TimingLoggerProgressWindow lw = null;
            try
            {
                lw = new TimingLoggerProgressWindow();
                lw.Title = "Writing Registers";
                lw.Header1 = "Writing " + Path.GetFileName(result.Filename);
                lw.Header2 = "Please Wait...";
                if (center_on != null)
                {
                    lw.Owner = center_on;
                    lw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    lw.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                lw.Show();
                await Task.Run(
                    () =>
                    {
                        using (((IDeviceAPI)api).Lock())
                        {
                            // The two false flags are passed straight through to the DUT's
                            // Write_Registers.
                            api.DUT.Write_Registers(result.Script, false, false);
                        }
                    });
            }
            catch (Exception e)
            {
                result.Exception = e;
                result.Result = OpenFileResultID.Error;
                UnhandledExceptionService.Report(e, "Ignorable Register Script File Write Failure");
                MessageWindow.Do_Show_Ex_Messages_Dialog(e,
                    "There was an error when writing to the device. " +
                    "Therefore, the design as not been written to the device. " +
                    "Restarting the GUI, and then trying again usually resolves this problem. ", "");
            }
            if (lw != null) { 
                lw.Close(); }
            return result;
        }

        /// <summary>
        /// Shows the API selector and lists only APIs whose runtime type is T or is assignable to
        /// it, then casts the chosen one to T. A null return from the untyped overload (on cancel
        /// or failure) passes through the cast.
        /// </summary>
        public static T Bootstrap_API<T>()
            where T : IDeviceAPI
        {
            return (T)Bootstrap_API(
                api => TypeUtils.Is_Of_Type(api.GetType(), typeof(T)));
        }

        public static IDeviceAPI Bootstrap_API()
        {
            return Bootstrap_API(DeviceAPI.Any_API_Selector);
        }

        public static IDeviceAPI Bootstrap_FP_API()
        {
            return Bootstrap_API(DeviceAPI.FP_API_Selector);
        }

        /// <summary>
        /// Shows the API selector modally, with only APIs that satisfy the predicate. Any exception
        /// is shown to the user and turned into a null result. Full stack traces appear only in
        /// diagnostics mode; otherwise only the messages are shown.
        /// </summary>
        public static IDeviceAPI Bootstrap_API(
            Func<IDeviceAPI, bool> selector)
        {
            try
            {
                var result = APISelectorWindow.Do_Show_Dialog(true, selector);

                return result;
            }
            catch (Exception e)
            {
                if (Miscellaneous.Is_Diagnostics_Mode_Active)
                {
                    MessageWindow.Do_Show_Ex_Stack_Traces_Dialog(
                        "A Fatal programming exception was encountered.",
                        e,
                        "After clickig OK, the application will shutdown.",
                        "Please report this error to your EvvaDor support contact.",
                        "");
                }
                else
                {
                    MessageWindow.Do_Show_Ex_Messages_Dialog(
                       "A Fatal programming exception was encountered.",
                       e,
                       "After clickig OK, the application will shutdown.",
                       "Please report this error to your EvvaDor support contact.",
                       "");
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces two placeholder tokens in the text blocks under parent. USERW1LEN becomes the
        /// user scratch length and USERW2LEN becomes one less; for a length of 8 they read "8" and
        /// "7".
        /// </summary>
        public static void Replace_Design_ID_Text_Macros(this UIElement parent, IUserScratchBasedDesignID data)
        {
            var str = data.User_Scratch_Length.ToString();
            var str2 = (data.User_Scratch_Length - 1).ToString();
            UIUtils.Edit_TextBlock_Substring(parent, "USERW1LEN", str, false);
            UIUtils.Edit_TextBlock_Substring(parent, "USERW2LEN", str2, false);
        }

        /// <summary>
        /// Finds every control under parent_panel that implements IBindClock for this design type
        /// and uses its Tag as the clock name. A clock the design's metadata does not know is
        /// hidden, and a known clock is bound to the design. Controls whose Tag is not a string, or
        /// is an empty string, are left untouched.
        /// </summary>
        public static void Bind_Clock_Controls<TDesign>(this TDesign design, Panel parent_panel)

            where TDesign : ISingleDeviceDesign

        {
            foreach (var clk_view in UIUtils.Find_Controls<IBindClock<TDesign>>(parent_panel))
            {
                var b = clk_view.Tag;
                if (b is String)
                {
                    var bs = (string)clk_view.Tag;
                    if (!String.IsNullOrEmpty(bs))
                    {
                        switch (clk_view)
                        {
                            default:
                                {
                                    var lv = (IBindClock<TDesign>)clk_view;
                                    // A null from Input_Or_Output means this design has no input
                                    // or output with that name, so the control is hidden and not
                                    // bound.
                                    if (design.Meta.Input_Or_Output(bs) == null)
                                    {
                                        UIUtils.Set_Visible(false, (UIElement)clk_view);
                                    }
                                    else
                                    {
                                        lv.Bind(design, bs);
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Replaces the whole text of any TextBlock that contains a tagged part-number placeholder;
        /// the true argument is passed to Find_Logical_Children. The patterns are unanchored, so
        /// the tag can appear anywhere in the text, but the entire Text is overwritten, not just
        /// the tag.
        /// </summary>
        public static void Replace_Part_Num(
            this FrameworkElement parent,
            string part_name)
        {
            foreach (var b in parent.Find_Logical_Children<TextBlock>(true))
            {
                // Checked first: any lowercase tag wrapping text that begins with "Si". For part
                // "SI5341", "<part_num>Si5341</part_num>" matches here and becomes "5341", not the
                // full name, even though it would also match the second pattern.
                if (Regex.IsMatch(b.Text, "<[a-z]+>Si.*</[a-z]+>"))
                {
                    switch (b.Text)
                    {
                        default:
                            // Replace is case-sensitive, so only the upper-case "SI" is removed; a
                            // name such as "Si5341" would remain unchanged.
                            b.Text = part_name.Replace("SI", "");
                            break;
                    }
                }
                else if (Regex.IsMatch(b.Text, "<part_num>.*</part_num>"))
                {
                    // Reached only when the text does not match the "Si" pattern above; here the
                    // full part name is used unchanged.
                    b.Text = part_name;
                }
            }
        }


        /// <summary>
        /// Asks where to save, renders the draft addendum PDF off the UI thread, and optionally
        /// opens it in the system's default viewer. It returns the saved path, or null on cancel or
        /// when the PDF could not be written. A failure to launch the viewer is only shown to the
        /// user; the path is still returned because the file exists.
        /// </summary>
        public static async Task<String> Create_Draft_Datasheet_Addendum(
            ISingleDeviceDesignWithPlan design,
            string default_filename,
            bool open_in_default_pdf_viewer_on_success)
        {
            var save_dialog = new Microsoft.Win32.SaveFileDialog();
            save_dialog.Filter = "Portable Document Format (*.pdf)|*.pdf";
            save_dialog.AddExtension = true;
            save_dialog.DefaultExt = ".pdf";
            // default_filename is split into the dialog's starting folder and its proposed file
            // name.
            save_dialog.InitialDirectory = System.IO.Path.GetDirectoryName(default_filename);
            save_dialog.FileName = System.IO.Path.GetFileName(default_filename);
            if (!save_dialog.ShowDialog2().GetValueOrDefault())
            {
                return null;
            }
            var filename = save_dialog.FileName;
            UIUtils.Cursor_Busy();
            try
            {
                // filename is copied to a local before the lambda, so the background work does not
                // read the dialog object.
                await Task.Run(() => DatasheetAddendumPDF.Write_PDF(design, filename, DatasheetAddendumType.Draft_Dist));
                if (open_in_default_pdf_viewer_on_success)
                {
                    try
                    {
                        UIUtils.Start_Process(filename);
                    }
                    catch (Exception e)
                    {
                        MessageWindow.Do_Show_Ex_Messages_Dialog(
                            "Unable to automatically launch default PDF application for viewing this PDF.",
                            e,
                            "The PDF has been generated to: " + filename,
                            "Click OK to continue.", "");
                    }
                }
                // The cursor is restored on the success path here and in the catch below; there is
                // no finally block.
                UIUtils.Cursor_Normal();
                return filename;
            }
            catch (Exception ex)
            {
                UIUtils.Cursor_Normal();
                UnhandledExceptionService.Report(ex, "Ignorable Draft Datasheet Addendum Failure");
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex,
                    "Unable to create the draft datasheet addendum.", "");
                return null;
            }
        }

        /// <summary>
        /// Overwrites a profile's design with the design from a standalone project file. A warning
        /// dialog comes first unless the user has turned it off. Open errors are shown by
        /// Open_Project and end the import silently here, and import errors are shown with a
        /// message saying the existing block should be unchanged.
        /// </summary>
        public static async Task Import_Project_To_Profile(IDesignProfile dest_profile)
        {
            var prefs = CBProUIUtils.Prefs.Misc;
            if (!prefs.Dont_Show_Profile_Project_Import_Warning)
            {
                var d = new MessageWindow();
                d.Width = 500;
                d.Picture = DialogPictureID.Info;
                d.Buttons = MessageWindow.MessageButtons.OKCancel;
                d.Display_Dont_Show_Next_Time_Checkbox = true;
                d.Dont_Show_Next_Time_Text = "Don't show this message again.";
                d.Header = "Overwrite Project Construction Block";
                d.Markup = "All unsaved changes you have made to the project contruction block " +
                           "will be lost. To continue importing design from <b>another standalone project " +
                           "file</b>, press <b>OK<b/>, otherwise press Cancel.";
                d.Markup_Mode = DynamicFlowDocument.ContentMode.HTML;
                var r = d.Show_Dialog();
                // The "don't show again" choice is saved even when the user presses Cancel.
                prefs.Dont_Show_Profile_Project_Import_Warning = d.Dont_Show_Next_Time;
                if (r != MessageWindow.ResultID.OK)
                {
                    return;
                }
            }

            var result = await Open_Project();
            if (result.Result != OpenFileResultID.Opened)
            {
                return;
            }
            var s = "Failed to import the selected standalone project file. " +
                                "The existing project construction block should be unchanged. ";
            try
            {

                // A direct cast, so a design without a plan throws InvalidCastException, which the
                // catch below turns into the import-failure message.
                var design =
                    (ISingleDeviceDesignWithPlan)result.Design;
                dest_profile.Parent.Import_Profile_Design(design, dest_profile.Index);
            }
            catch (Exception ex)
            {   
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, s, "");
            }
        }

        /// <summary>
        /// Copies one profile's design over another by index; any failure from Copy_Profile_Design
        /// is only shown to the user, not rethrown.
        /// </summary>
        public static void Copy_Profile(
            IDesignProfiles profiles,
            int source_profile_i,
            int dest_profile_i)
        {
            try
            {
                profiles.Copy_Profile_Design(source_profile_i, dest_profile_i);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex, 
                    "Failed to overwrite project construction block.", "");
            }
        }

        /// <summary>
        /// Shows a modal report for the profile's design, owned by and centered on the wizard's
        /// host window for the parent design.
        /// </summary>
        public static void Show_Profile_Design_Report(
            IDesignProfile profile)
        {

            var wiz = CBProUIUtils.Wizard(profile.Parent.Design);
            var wnd = new DesignReportWindow(profile.Design);
            wnd.Owner = wiz.Host_Window;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
        }

        /// <summary>
        /// Clones the profile's design into a non-multiprofile design and saves it through
        /// Save_Project, with the profile's default filename and encryption on. Save_Project
        /// already handles cancel and save errors itself; this catch handles exceptions raised
        /// outside it, such as while creating the clone.
        /// </summary>
        public static void Save_Profile_Design_To_Standalone_Project_File(
            IDesignProfile profile)
        {
            try
            {
                var result = TimingUIUtils.Save_Project(
                    profile.Design.Create_Non_Multiprofile_Clone(),
                    profile.Design.Default_Project_Filename, true);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(ex,
                    ("Unable to save project construction block " +
                     "to a standalone project file"), "");
            }
        }

        /// <summary>
        /// Unlike Replace_Part_Num, this replaces only the tagged span inside each TextBlock and
        /// keeps the text around it. For "Device
        /// &lt;part_name_ungraded&gt;x&lt;/part_name_ungraded&gt;" and ungraded name "SI5341", the
        /// text becomes "Device 5341".
        /// </summary>
        public static void Update_Diagram_Device_Labels(ISingleDeviceDesign design, DependencyObject root)
        {
            foreach (var b in root.Find_Logical_Children<TextBlock>())
            {
                // .* is greedy, so with two tags in one text the match runs from the first opening
                // tag to the last closing tag, and everything between them is replaced.
                b.Text = Regex.Replace(b.Text, @"<part_name_ungraded>.*</part_name_ungraded>", design.Part_Name_Ungraded.Replace("SI", ""));
            }
        }
    }
}
