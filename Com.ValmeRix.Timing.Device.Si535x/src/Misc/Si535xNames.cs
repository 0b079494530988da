namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    /// <summary>
    /// The part family names a design's fixed part grade is compared with.
    /// </summary>
    public static class Si535xPartFamily
    {
        public const string Si5351 = "Si5351";
    }

    /// <summary>
    /// The default names of the design's clock inputs: the system clock is the crystal, input 0,
    /// which Si535xDesignMeta.Input_Name calls CLK0.
    /// </summary>
    public static class Device_Code_Name_Map
    {
        public const string Default_Input_Name_System_Clock = "CLK0";
    }

    /// <summary>
    /// Where a legacy Si535x project (XML) holds its part and clocks. The source does not state the
    /// legacy element names, so the paths select what the readers read: the part number is the
    /// root element's name; an input is an element with an InputClockType value, an output one with
    /// an id and no InputClockType. The driver-source archives are found by the end of their
    /// resource names.
    /// </summary>
    public static class XmlTags
    {
        public const string root_element_tag = "/*";
        public const string IC_input_root_path = "//*[@InputClockType or InputClockType]";
        public const string OC_clock_output_root_path = "//*[@id][not(@InputClockType or InputClockType)]";
        public const string embedded_archive_prefix = "";
        public const string part_name_token = @"Si535\d[A-Z]";
        public const int part_name_token_offset = 0;
    }
}
