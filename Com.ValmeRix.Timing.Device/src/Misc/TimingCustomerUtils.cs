/*
 * Customer-facing export and report helpers for a single-device design. Each public two-argument
 * overload wraps its arguments in an options object that keeps its field defaults, then passes it
 * to the options overload. That overload runs Argument_Check first, copies the caller's choices
 * into the lower-level export or report options, and fixes the remaining values for a customer
 * volatile target. The design object does the actual export. Only the text report is written to
 * disk here, with File.WriteAllText.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using System;
using System.IO;

namespace Com.ValmeRix.Timing.Device.Misc
{

    public static class TimingCustomerUtils
    {
        #region Export Register Utilities

        /// <summary>
        /// Every export method maps this the same way: AllUserSettings becomes
        /// Export_Registers_All_User_Settings, and DesignRelatedOnly becomes
        /// Export_Registers_Only_Existing_Register_Default_Values.
        /// </summary>
        public enum ExportMode
        {
            DesignRelatedOnly,
            AllUserSettings
        }

        #region Nested Options Classes

        /// <summary>
        /// Argument_Check needs a design and a non-empty output path before any export or report is
        /// made.
        /// </summary>
        public abstract class DesignOutfileOptions
        {
            public ISingleDeviceDesign Design;
            public string Outfile;
        }


        public class SaveDesignReportOptions : DesignOutfileOptions
        {
            public bool Include_Settings;
        }

        public class SaveDesignRegistersOptions : DesignOutfileOptions
        {
            /// <summary>
            /// These defaults are what the two-argument overload gets: all user settings, config
            /// load writes and a header.
            /// </summary>
            public ExportMode Mode = ExportMode.AllUserSettings;
            public bool Include_Config_Load_Writes = true;
            public bool Include_Header = true;
        }

        public class SaveDesignSettingsOptions : DesignOutfileOptions
        {
            /// <summary>
            /// Same defaults as the register options, minus the config load writes flag, which the
            /// settings export does not take.
            /// </summary>
            public ExportMode Mode = ExportMode.AllUserSettings;
            public bool Include_Header = true;
        }

        /// <summary>
        /// Not derived from DesignOutfileOptions because there is no output path, and it has no
        /// header flag since nothing is written as text here.
        /// </summary>
        public class DesignExportOptions
        {
            public ISingleDeviceDesign Design;
            public ExportMode Mode = ExportMode.AllUserSettings;
            public bool Include_Config_Load_Writes = true;
        }
        #endregion

        /// <summary>
        /// Fills only Design and Outfile, so Mode, Include_Config_Load_Writes and Include_Header
        /// keep their field defaults.
        /// </summary>
        public static void Save_Design_Registers (ISingleDeviceDesign design, string outfile)
        {
            Save_Design_Registers(new SaveDesignRegistersOptions()
            {
                Design = design,
                Outfile = outfile
            });
        }

        /// <summary>
        /// Customer register export never includes internal settings. Hidden settings that are not
        /// written are dropped, and output is aimed at the customer volatile target.
        /// </summary>
        public static void Save_Design_Registers (SaveDesignRegistersOptions opts)
        {
            // Runs before any export options are built, so a missing design or path throws before
            // the design is touched. An empty Outfile also throws ArgumentNullException, not
            // ArgumentException.
            Argument_Check(opts);
            var src = new ExportRegistersOptions()
            {
                Always_Include_Internal_Baseline_Patch_Writes = false,
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                Include_Config_Load_Writes = opts.Include_Config_Load_Writes,
                Include_Internal = false,
                Include_Header = opts.Include_Header,
                Mode = opts.Mode == ExportMode.AllUserSettings ? ExportRegistersModeID.Export_Registers_All_User_Settings : ExportRegistersModeID.Export_Registers_Only_Existing_Register_Default_Values,
                Target = DeviceTarget.CustomerVolatile
            };

            // The file is written by the design itself; this method only picks the options.
            opts.Design.Export_Registers_File(src, opts.Outfile);
        }

        public static void Save_Design_Settings (ISingleDeviceDesign design, string outfile)
        {
            Save_Design_Settings(new SaveDesignSettingsOptions()
            {
                Design = design,
                Outfile = outfile
            });
        }

        /// <summary>
        /// Unlike the register export, this includes internal settings and has no config load
        /// writes option.
        /// </summary>
        public static void Save_Design_Settings (SaveDesignSettingsOptions opts)
        {
            // Same checks as the register export, so the same exceptions come out for a missing
            // design or path.
            Argument_Check(opts);
            var src = new ExportSettingsOptions()
            {
                Always_Include_Internal_Baseline_Patch_Writes = false,
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                Include_Internal = true,
                Include_Header = opts.Include_Header,
                Mode = opts.Mode == ExportMode.AllUserSettings ? ExportRegistersModeID.Export_Registers_All_User_Settings : ExportRegistersModeID.Export_Registers_Only_Existing_Register_Default_Values,
                Target = DeviceTarget.CustomerVolatile
            };

            opts.Design.Export_Settings_File(src, opts.Outfile);
        }

        /// <summary>
        /// Checks only the design, because no file is written; the caller gets the export object
        /// instead.
        /// </summary>
        public static DUTRegistersAndSettingsExport Export_Design (DesignExportOptions opts)
        {
            // A null opts throws NullReferenceException on this line, before any option is read.
            if (opts.Design == null)
            {
                throw new ArgumentNullException("Design==null");
            }

            // Uses the same fixed customer values as Save_Design_Registers, so the object returned
            // matches what that method would write.
            var exp_opts = new DUTRegisterExportOptions()
            {
                Always_Include_Internal_Baseline_Patch_Writes = false,
                Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true,
                Include_Config_Load_Writes = opts.Include_Config_Load_Writes,
                Include_Internal = false,
                Mode = opts.Mode == ExportMode.AllUserSettings ? ExportRegistersModeID.Export_Registers_All_User_Settings : ExportRegistersModeID.Export_Registers_Only_Existing_Register_Default_Values,
                Target = DeviceTarget.CustomerVolatile
            };
            // The caller owns the returned export object and decides how or whether to store it.
            return opts.Design.Export_Registers_And_Settings(exp_opts);
        }

        #endregion

        #region Report Utilities

        public static void Save_Design_Report (ISingleDeviceDesign design, string outfile)
        {
            // Include_Settings is left false here, so the short overload writes the report without
            // its settings section.
            Save_Design_Report(new SaveDesignReportOptions()
            {
                Design = design,
                Outfile = outfile
            });
        }

        /// <summary>
        /// The report is in customer mode and includes customer confidential details and the
        /// summary. Only the settings section is optional.
        /// </summary>
        public static void Save_Design_Report (SaveDesignReportOptions opts)
        {
            // Checked before ToDetailedString, so no report text is built for a call that would
            // fail.
            Argument_Check(opts);
            var dtro = new DesignTextReportOpts()
            {
                Include_Customer_Confidential_Details = true,
                Include_Settings = opts.Include_Settings,
                Include_Summary = true,
                Limit_Config_To_Plan_Related = false,
                Report_Mode = DesignTextReportOpts.ReportMode.Customer,
                Report_Use = DesignTextReportOpts.ReportUse.Standard,
                Show_Filename = false
            };

            // WriteAllText overwrites an existing file at this path.
            File.WriteAllText(opts.Outfile, opts.Design.ToDetailedString(dtro));
        }

        #endregion

        #region Utilities

        /// <summary>
        /// A null options object is not checked here; it fails when its design is read.
        /// </summary>
        private static void Argument_Check (DesignOutfileOptions opts)
        {
            // The design is checked first, so when both the design and the path are missing, the
            // error names the design.
            if (opts.Design == null)
            {
                throw new ArgumentNullException("Design==null");
            }

            // A path made only of whitespace passes this check.
            if (string.IsNullOrEmpty(opts.Outfile))
            {
                throw new ArgumentNullException("Outfile isNullOrEmpty");
            }
        }
        #endregion
    }
}
