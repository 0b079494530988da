/*
 * Exposes named text entries of the device library through a ResourceManager, with one static
 * property per entry name. Each property looks up its own name on every read, in Culture or, while
 * Culture is null, in the current UI culture. A property never returns null. Log_Element_Key sends
 * an already localized format line to Log.Info.
 */
using System.Globalization;
using System.Resources;

namespace Com.ValmeRix.Timing.Misc.Localization
{
    /// <summary>
    /// The device library's localized texts, by name. Their resource (TimingDeviceStrings.resources)
    /// is not shipped: a name with no resource entry reads as an empty text.
    /// </summary>
    public static class TimingDeviceStrings
    {
        /// <summary>
        /// The base name must match the embedded resource's full name in this assembly. If no
        /// resource is found, lookups raise MissingManifestResourceException, which Get turns into
        /// an empty text.
        /// </summary>
        static readonly ResourceManager resources = new ResourceManager("Com.ValmeRix.Timing.Misc.Localization.TimingDeviceStrings", typeof(TimingDeviceStrings).Assembly);

        /// <summary>
        /// Null leaves the choice to ResourceManager, which then uses the thread's current UI
        /// culture. Setting it changes every later read, since nothing is cached here.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        static string Get(string name)
        {
            try
            {
                // GetString returns null for a name the resource set lacks; that also reads as
                // empty, so callers cannot tell a missing entry from an empty one.
                return resources.GetString(name, Culture) ?? "";
            }
            catch (MissingManifestResourceException)
            {
                // Only the missing-resource case is caught; any other exception from the lookup
                // reaches the caller.
                return "";
            }
        }

        /// <summary>
        /// The key is the property's own name through nameof, so renaming a property changes which
        /// resource entry it reads.
        /// </summary>
        public static string Automation_Misc_BundledProject_Base_Filename => Get(nameof(Automation_Misc_BundledProject_Base_Filename));
        public static string Automation_Misc_BundledProject_Long_Descr => Get(nameof(Automation_Misc_BundledProject_Long_Descr));
        public static string Automation_Misc_BundledProject_Package => Get(nameof(Automation_Misc_BundledProject_Package));
        public static string Automation_Misc_BundledProject_Part_ID => Get(nameof(Automation_Misc_BundledProject_Part_ID));
        public static string Automation_Misc_BundledProject_Sample_Frequencies => Get(nameof(Automation_Misc_BundledProject_Sample_Frequencies));
        public static string Automation_Misc_BundledProject_Typical_Application => Get(nameof(Automation_Misc_BundledProject_Typical_Application));
        public static string Automation_Misc_BundledProject_typical_application_prefix => Get(nameof(Automation_Misc_BundledProject_typical_application_prefix));
        public static string Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_EVBs_no_airflow => Get(nameof(Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_EVBs_no_airflow));
        public static string Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_1m_s_airflow => Get(nameof(Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_1m_s_airflow));
        public static string Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_2m_s_airflow => Get(nameof(Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_2m_s_airflow));
        public static string Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_no_airflow => Get(nameof(Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_JEDEC_no_airflow));
        public static string Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_processing_X => Get(nameof(Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_processing_X));
        public static string Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_xlsx => Get(nameof(Automation_Misc_EstimatedPowerTempAnalysisSpreadsheet_xlsx));
        public static string Automation_Misc_ImportMeasured_Expecting_No_Unit => Get(nameof(Automation_Misc_ImportMeasured_Expecting_No_Unit));
        public static string Automation_Misc_ImportMeasured_Invalid_Number => Get(nameof(Automation_Misc_ImportMeasured_Invalid_Number));
        public static string Automation_Misc_ImportMeasured_Parse_Error => Get(nameof(Automation_Misc_ImportMeasured_Parse_Error));
        public static string Automation_Misc_ImportMeasured_Regulator => Get(nameof(Automation_Misc_ImportMeasured_Regulator));
        public static string Automation_Misc_ImportMeasured_Regulator_Of_Interests => Get(nameof(Automation_Misc_ImportMeasured_Regulator_Of_Interests));
        public static string Automation_Misc_ImportMeasured_Unexpected_Number_Of_Columns => Get(nameof(Automation_Misc_ImportMeasured_Unexpected_Number_Of_Columns));
        /// <summary>
        /// The Common_ entries follow the same pattern: one lookup per read, and an empty text when
        /// the entry is absent.
        /// </summary>
        public static string Common_Board => Get(nameof(Common_Board));
        public static string Common_VDD => Get(nameof(Common_VDD));
        public static string Common_VDDA => Get(nameof(Common_VDDA));
        public static string Common_VDDO => Get(nameof(Common_VDDO));
        /// <summary>Logs one element's step: text is the localized line (a format), args fill it.</summary>
        public static void Log_Element_Key(string text, params object[] args) { Log.Info(text, args); }
    }
}
