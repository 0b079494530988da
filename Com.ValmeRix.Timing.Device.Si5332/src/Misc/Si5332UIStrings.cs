/*
 * Holds the fixed caption and help-text strings for the input-mode and profile UI controls, and
 * formats input pin labels from the package pin map in Si5332Globals.
 */
using Com.ValmeRix.Timing.Device.Si5332.Data;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc

{
    //Strings for UI Controls, for the register model
    public static class Si5332UIStrings
    {
        //Input Mode Strings
        public static string Input_Mode_Caption_Unused = "Input Mode:";
        public static string Input_Mode_Caption_Enabled_Xtal = "Input Mode (Crystal/Resonator):";
        public static string Input_Mode_Caption_Enabled_Embedded_Xtal = "Input Mode (Embedded Crystal):";
        public static string Input_Mode_Caption_Enabled_Osc = "Input Mode (XO):";
        public static string Input_Mode_Caption_Enabled_Diff = "Input Mode (Differential):";
        public static string Input_Mode_Caption_Enabled_LVCMOS = "Input Mode (Single-Ended):";

        public static string Input_Mode_Text1_Unused = "";
        public static string Input_Mode_Text1_Enabled_Xtal = "Selects the Xtal-specific start-up settings to be used";
        public static string Input_Mode_Text1_Enabled_Embedded_Xtal = "Selects the Embedded-Xtal-specific start-up settings to be used";
        public static string Input_Mode_Text1_Enabled_Osc = "Selects the XO-specific start-up settings to be used";
        public static string Input_Mode_Text1_Enabled_Differential = "Selects the differential-specific start-up settings to be used";
        public static string Input_Mode_Text1_Enabled_LVCMOS = "Selects the single-ended-specific start-up settings to be used";

        /// <summary>
        /// The second help line is the same for every enabled mode and empty when the input is
        /// unused.
        /// </summary>
        public static string Input_Mode_Text2_Unused = "";
        public static string Input_Mode_Text2_Enabled_Xtal = "(including RF input)";
        public static string Input_Mode_Text2_Enabled_Embedded_Xtal = "(including RF input)";
        public static string Input_Mode_Text2_Enabled_Osc = "(including RF input)";
        public static string Input_Mode_Text2_Enabled_Differential = "(including RF input)";
        public static string Input_Mode_Text2_Enabled_LVCMOS = "(including RF input)";

        public static string Multiprofile_Pin_Description = "Pull Up Results in One Frequency, Pull Down Results in Another";
        public static string Multiprofile_Enable_Page_Caption = "Profile Settings and Definitions";

        /// <summary>
        /// Takes the first entry in the package's pin list whose Pin_Index equals index and formats
        /// it as the input index plus the physical pin number. For example, index 2 mapped to pin 7
        /// yields "I2 (Pin 7)". An index that is not in that package's list throws a plain
        /// Exception rather than returning null.
        /// </summary>
        public static string Get_Pin_Name (Si5332PackageType package, int index)
        {
            Si5332Globals.PinRegisterMapItem pin_item = Si5332Globals.Pin_Map[package].FirstOrDefault(item => item.Pin_Index == index);
            if (pin_item == null)
                throw new Exception("Pin Not Found");
            return string.Format("I{0} (Pin {1})", pin_item.Pin_Index, pin_item.Pin_Number);
        }
    }
}
