namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Captions and message parts of the internal XA/XB and inputs views. The warnings are joined as
    /// frequencies + " is "/" are " + Part_Two + the restriction word + Part_Three.
    /// </summary>
    internal static class Constants
    {
        public const string STR_Section_Caption_XAXB_Controls_Embedded_Ext_Ref = "External Reference (embedded XA/XB)";
        public const string STR_Restriction_Word_Singular = "a ";
        public const string STR_Restriction_Word_Plural = "";
        public const string STR_XTAL_Custom_Warning_Message_Part_Two = "recommended; other frequencies have ";
        public const string STR_XTAL_Custom_Warning_Message_Part_Three = "restriction.";
        public const string STR_XAXB_Force_Disconnect_Warning_Hidden_Frequency = "XA/XB is disconnected; its frequency stays ";
        public const string STR_XAXB_Force_Disconnect_Warning_Hidden_Frequency_Part_B = ".";
        public const string STR_XAXB_Frequency_Caption = "XA/XB Frequency:";
        public const string STR_Demo_Board_Configured_Only_To_Provide_FPGA_Reference = "The demo board is configured only to provide the FPGA reference.";
        public const string STR_DSPLLB_Freq_Calc_Caption = "DSPLL B frequency calculation";
        public const string STR_DCO_DSPLLB_Freq_Calc_Caption = "DCO DSPLL B frequency calculation";
    }
}
