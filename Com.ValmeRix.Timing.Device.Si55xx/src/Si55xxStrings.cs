namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// Blank placeholder for the part's texts (a string resource this code lacks): every entry reads
    /// as empty.
    /// </summary>
    public static class Si55xxStrings
    {
        public static string Anti_PTP_PLLA_Name { get { return string.Empty; } }
        public static string ClockRevision_Key { get { return string.Empty; } }
        public static string Short_PHMON_Desc { get { return string.Empty; } }
    }

    /// <summary>The part's texts (Si55xxStrings) looked up by name and formatted with the arguments.</summary>
    public static class StringResources
    {
        public static string Format(string name, params object[] args)
        {
            var property = typeof(Si55xxStrings).GetProperty(name);
            string text = property == null ? string.Empty : (string)property.GetValue(null, null);
            return string.Format(text, args);
        }
    }

    /// <summary>
    /// Blank placeholder for the power estimate report's texts (a string resource this code lacks): every entry reads
    /// as empty.
    /// </summary>
    public static class EstimatedPower_Strings
    {
        public static string Airflow { get { return string.Empty; } }
        public static string Airflow_value { get { return string.Empty; } }
        public static string Assumptions { get { return string.Empty; } }
        public static string Design { get { return string.Empty; } }
        public static string Device_Revision { get { return string.Empty; } }
        public static string End_assum_tab { get { return string.Empty; } }
        public static string Est_Ta_value { get { return string.Empty; } }
        public static string Est_VDD_value { get { return string.Empty; } }
        public static string Estimated_Tj { get { return string.Empty; } }
        public static string Method_1b { get { return string.Empty; } }
        public static string Ta { get { return string.Empty; } }
        public static string ThetaJA { get { return string.Empty; } }
        public static string ThetaJA_Common { get { return string.Empty; } }
        public static string ThetaJA_Common_Text { get { return string.Empty; } }
        public static string VDD { get { return string.Empty; } }
    }

    /// <summary>
    /// Blank placeholder for the programming-file texts (a string resource this code lacks): every entry reads
    /// as empty.
    /// </summary>
    public static class In_Loc
    {
        public static string Si55xxProgrammingFileInfo_002 { get { return string.Empty; } }
    }

    /// <summary>
    /// Blank placeholder for the firmware-type messages (a string resource this code lacks): every entry reads
    /// as empty.
    /// </summary>
    public static class Si55xxFirmwareType_Strings
    {
        public static string Also_Unknown_code { get { return string.Empty; } }
    }
}

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// Blank placeholder for the part's hidden clock names: the name under which the input list
    /// hands out the reference clock reads as empty, as the reference clock's own (hidden) name does.
    /// </summary>
    public static class Const
    {
        public static readonly string CLOCK_NAME_PON_PLLB = string.Empty;
    }
}

namespace Com.ValmeRix.Timing.Device.Si55xx.IO.Resources
{
    /// <summary>
    /// Blank placeholder for the part's report headings (a string resource this code lacks).
    /// </summary>
    public static class JSON
    {
        public static string Report_Heading_Miscellaneous { get { return string.Empty; } }
    }
}

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// Blank placeholder for the power estimate's other texts (a string resource this code lacks):
    /// every entry reads as empty.
    /// </summary>
    public static class OtherText
    {
        public static string OtherText_1 { get { return string.Empty; } }
        public static string OtherText_2 { get { return string.Empty; } }
        public static string OtherText_3 { get { return string.Empty; } }
        public static string OtherText_4 { get { return string.Empty; } }
        public static string OtherText_6 { get { return string.Empty; } }
        public static string OtherText_8 { get { return string.Empty; } }
        public static string OtherText_10 { get { return string.Empty; } }
        public static string OtherText_11 { get { return string.Empty; } }
        public static string OtherText_12 { get { return string.Empty; } }
        public static string OtherText_13 { get { return string.Empty; } }
        public static string OtherText_14 { get { return string.Empty; } }
        public static string OtherText_15 { get { return string.Empty; } }
        public static string OtherText_17 { get { return string.Empty; } }
        public static string OtherText_18 { get { return string.Empty; } }
    }
}

namespace Com.ValmeRix.Timing.Device.Si55xx
{
    /// <summary>
    /// Blank placeholder for the DCO texts (a string resource this code lacks): every entry
    /// reads as empty.
    /// </summary>
    public static class We
    {
        public static string p26_Accumulating_Frac_Divider_Must_Be_Used { get { return string.Empty; } }
        public static string p26_Divider_Must_Be_Enabled_Per_UG_DCO { get { return string.Empty; } }
        public static string p26_Message_Divider_Not_Enabled { get { return string.Empty; } }
    }

    /// <summary>
    /// Blank placeholder for the power estimate's thermal note (a string resource this
    /// code lacks): every entry reads as empty.
    /// </summary>
    public static class Theta_JA_Text
    {
        public static string Theta_JA_Text_1 { get { return string.Empty; } }
    }
}
