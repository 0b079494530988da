namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Captions and messages of the EEVB engineering window (its string table is not in the
    /// sources; the texts read as their names).
    /// </summary>
    public static class EEVBStrings
    {
        public static string EEVB => "EEVB";
        public static string Calibration => "Calibration";
        public static string Common_Pull_Up_Down => "Common Pull Up/Down";
        public static string Frequency_Generation_and_Timer_Measurement => "Frequency Generation and Timer Measurement";
        public static string MCU_Spare_GPIO => "MCU Spare GPIO";
        public static string Reference_Clocks => "Reference Clocks";
        public static string Bad_Part_Ini_Title => "Bad Part Ini";
        public static string Bad_Part_Ini_Text => "The part could not be identified.";
        public static string DUT_Board_Panel_Description => "DUT Board (";
        public static string DUT_Board_Panel_Description_No_Info => "DUT Board (no info)";
    }
}

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    /// <summary>
    /// Captions of the standard EVB panels (their string table is not in the sources; the texts
    /// read as their names).
    /// </summary>
    public static class EVBStrings
    {
        public static string C1_pin_and_DUT => "C1 pin and DUT";
        public static string I2C_Bus_and_DUT => "I2C Bus and DUT";
        public static string SPI_Bus_and_DUT => "SPI Bus and DUT";
        public static string Measurements => "Measurements";
        public static string Mode_Pin_Control => "Mode Pin Control";
        public static string Register_Edit => "Register Edit";
        public static string Settings_Edit => "Settings Edit";
        public static string Voltage_Regulators => "Voltage Regulators";
    }
}
