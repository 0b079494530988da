namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// The device library's string resources (report column labels, register-map messages and
    /// the C header and validation templates). The resources aren't shipped: this is their blank
    /// placeholder, every entry empty.
    /// </summary>
    public static class Resources
    {
        public static string ARE_CCODE_READ_WRITE { get { return string.Empty; } }
        public static string ARE_RMAP_Bad_Setting_Eng_Name { get { return string.Empty; } }
        public static string ARE_RMAP_Bad_Setting_Name { get { return string.Empty; } }
        public static string ARE_RMAP_Customer_Name { get { return string.Empty; } }
        public static string ARE_RMAP_Find_Duplicates_Msg { get { return string.Empty; } }
        public static string ARE_RMAP_Find_Duplicates_Prefix { get { return string.Empty; } }
        public static string ARE_RMAP_Find_Duplicates_Title { get { return string.Empty; } }
        public static string ARE_RMAP_Setting_Name { get { return string.Empty; } }
        public static string ARE_RMAP_setting_type { get { return string.Empty; } }
        public static string Customer_Regmap_C_Header_Template { get { return string.Empty; } }
        public static string Report_Col_Address { get { return string.Empty; } }
        public static string Report_Col_Location { get { return string.Empty; } }
        public static string Report_Col_NVM_Type { get { return string.Empty; } }
        public static string Report_Col_Num_Bits { get { return string.Empty; } }
        public static string Report_Col_Setting_Name { get { return string.Empty; } }
        public static string Report_Col_Start_Bit { get { return string.Empty; } }
        public static string ValidateCLIResultsTemplate { get { return string.Empty; } }
        public static string ValidateAPIResultsTemplate { get { return string.Empty; } }

        /// <summary>The design reports' headings (Si55xxDesign), blank.</summary>
        public static class JSON
        {
            public static string Text_Report { get { return string.Empty; } }
            public static string Text_Report_Heading_Mixed_Fraction_With_Input { get { return string.Empty; } }
            public static string Text_Report_Heading_Mixed_Fraction_With_Output { get { return string.Empty; } }
        }
    }
}
