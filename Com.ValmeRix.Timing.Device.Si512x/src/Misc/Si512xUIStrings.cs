/*
 * Holds the English label and explanation text for clock-input modes and IO-pin input and output
 * modes. It also holds a long description for each part and the message for a plan that cannot be
 * realized. Labels and explanations come in matching pairs per mode, so a new mode needs both. The
 * members are public static fields rather than constants, so any code can reassign them at run
 * time and every later reader sees the change.
 */
using Com.ValmeRix.Timing.Device.Si512x.Data;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
    public static class Si512xUIStrings
    {
        ///<summary>Input Modes</summary>
        public static string Input_Mode_Label_Unused = "Unused";
        public static string Input_Mode_Label_Crystal = "Crystal";
        public static string Input_Mode_Label_Clock = "CLKIN/X2";
        /// <summary>
        /// The recommended variants differ from the plain crystal entries only by the added
        /// recommendation note.
        /// </summary>
        public static string Input_Mode_Label_Recommend_Crystal = "Crystal (Recommended)";

        public static string Input_Mode_Explain_Unused = "This clock input will not be used.";
        public static string Input_Mode_Explain_Crystal = "A crystal that will be used to generate an internal reference clock.";
        public static string Input_Mode_Explain_Clock = "An input clock that will be used to generate an internal reference clock.";
        public static string Input_Mode_Explain_Recommend_Crystal = "A crystal that will be used to generate an internal reference clock. (Recommended because lower jitter is expected.)";

        ///<summary>Pin Input Modes</summary>
        public static string Input_Pin_Mode_Label_41_Unused = "Unused";
        public static string Input_Pin_Mode_Label_41_Output_Enabled = "Output Enabled";
        public static string Input_Pin_Mode_Label_41_SS_Enabled = "Spread Spectrum Enabled";
        public static string Input_Pin_Mode_Label_41_Freq_Select = "Frequency Select";
        public static string Input_Pin_Mode_Label_41_Power_Down = "Power Down";

        public static string Input_Pin_Mode_Explain_41_Unused = "This input is not used by the Si512x.";
        public static string Input_Pin_Mode_Explain_41_Output_Enabled = "Controls whether the output pin is active.  SSLOW must be High on the Si51218.";
        public static string Input_Pin_Mode_Explain_41_SS_Enabled = "Controls whether down spread modulation is enabled.";
        public static string Input_Pin_Mode_Explain_41_Freq_Select = "Controls which frequency the output provides.";
        public static string Input_Pin_Mode_Explain_41_Power_Down = "Places the device in a lowest power state.";
        
        ///<summary>Pin Output Modes</summary>
        public static string Output_Pin_Mode_Label_Unused = "Unused";
        public static string Output_Pin_Mode_Label_41_Out_Clk = "Clock Output";
        public static string Output_Pin_Mode_Label_41_Ref_Clk = "Reference Clock Output";

        public static string Output_Pin_Mode_Explain_41_Out_Clk = "This pin will use the Si512x internal clock.";
        public static string Output_Pin_Mode_Explain_41_Ref_Clk = "This pin will pass through the Crystal or Clock input.";
        public static string Output_Pin_Mode_Explain_41_Unused = "This output is not used by the Si512x.";

        /// <summary>
        /// One long description for each of the four part IDs the design meta handles: Si51210,
        /// Si51211, Si51214 and Si51218.
        /// </summary>
        public static string Si51210_Description_Long = "The Si51210 is set for 3.3V, HCSL outputs and has Spread Spectrum and Frequency Select functionality.";
        public static string Si51211_Description_Long = "The Si51211 is set to 3.3V, HCSL outputs and has Spread Spectrum functionality.";
        public static string Si51214_Description_Long = "The Si51214 is set to 1.8V, LVDS outputs and has Spread Spectrum and V_DD Isolation functionality.";
        public static string Si51218_Description_Long = "The Si51218 is set to 3.3V, LCPECL outputs and does not have any specialized functionality.";

        /// <summary>
        /// A single general message, with no detail of which output could not be reached.
        /// </summary>
        public static string Plan_Unrealizable_Message = "It is not possible to achieve one or more of the desired outputs using the selected input clock and profile.";
    }
}
