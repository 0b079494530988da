/*
 * Holds the plan-file reader's messages in two forms. Fixed messages are static readonly fields.
 * Messages that take values are methods with a params object[] parameter, so callers pass whatever
 * belongs in the text at the call. The class is static and internal, so only code in this assembly
 * uses it, always as SR.Name with no instance. Every field holds an empty string and every method
 * returns one, whatever it is passed.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// The messages of the frequency-override (FOTF) plan-file reader, a hidden resource. The resource
    /// isn't shipped: this is its blank placeholder, every message empty.
    /// </summary>
    internal static class SR
    {
        /// <summary>
        /// Being static readonly, each field is set once, when SR is first used, and every reader
        /// shares it.
        /// </summary>
        internal static readonly string Frequency_Plans_Clock_Is_Input_For_NDivider_Edit = "";
        internal static readonly string Plan_File_Alt_Plan_Bad_Number = "";
        internal static readonly string Plan_File_Has_Too_Many_Or_Too_Few_Commas = "";
        internal static readonly string Plan_File_Missing_Alt_Plan_Numbers = "";
        internal static readonly string Plan_File_No_Frequencies_Targeted = "";
        internal static readonly string Plan_File_Target_Bad_Number = "";
        internal static readonly string Plan_File_Target_Invalid_Item_To_Edit_NDivider = "";

        /// <summary>
        /// The params array lets callers pass any number of values, including none. The body never
        /// reads args, so a null array, a short one or values of any type all return the same
        /// result without throwing. The same holds for every method below.
        /// </summary>
        internal static string Frequency_Plans_Cannot_Change_Clock_Skip_State(params object[] args) { return ""; }
        internal static string Frequency_Plans_Invalid_Freq_Expression(params object[] args) { return ""; }
        internal static string Frequency_Plans_PLL_Inputs_Not_Editable(params object[] args) { return ""; }
        internal static string Frequency_Plans_PLL_Shares_Input(params object[] args) { return ""; }
        internal static string Plan_File_Denominator_Without_Multiplier(params object[] args) { return ""; }
        internal static string Plan_File_Denominator_Without_Multiplier_DSPLL(params object[] args) { return ""; }
        internal static string Plan_File_Error_On_Line(params object[] args) { return ""; }
        internal static string Plan_File_Fewer_Clocks_Edited(params object[] args) { return ""; }
        internal static string Plan_File_Multiplier_Without_Denominator(params object[] args) { return ""; }
        internal static string Plan_File_Multiplier_Without_Denominator_DSPLL(params object[] args) { return ""; }
        internal static string Plan_File_Pertains_To_DSPLL_A_Dual_Mode(params object[] args) { return ""; }
        internal static string Plan_File_Pertains_To_DSPLL_A_Source_Switching(params object[] args) { return ""; }
        internal static string Plan_File_Targeted_NDividers_Unavailable(params object[] args) { return ""; }
        internal static string Plan_File_Targeted_PLL_Unavailable(params object[] args) { return ""; }
        internal static string Plan_File_Targeted_QUAD_PLL(params object[] args) { return ""; }
        internal static string Plan_File_Targets_NonOutput_NDivider(params object[] args) { return ""; }
        internal static string Plan_File_Targets_Nonexistent_NDivider(params object[] args) { return ""; }
        internal static string Plan_File_Targets_Nonexistent_PLL(params object[] args) { return ""; }
        internal static string Plan_File_Targets_Nonfunctional_PLL(params object[] args) { return ""; }
        internal static string Plan_File_Unknown_Clock_Name(params object[] args) { return ""; }
        internal static string Plan_File_Wrong_Columns(params object[] args) { return ""; }
        internal static string Plan_File_XXX_At_Least_One_Error_String(params object[] args) { return ""; }
    }
}
