namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>The titles of the suite's applications that the device library's messages name.</summary>
    public static class PluginTitle
    {
        public const string ClockBuilderLab = "Timing Lab";
        public const string FieldProgrammer = "Field Programmer";
    }

    /// <summary>
    /// The fractional units an input expression may follow a number with (TimingDeviceGlobals.Percentages).
    /// </summary>
    public static class PP
    {
        public const string PPM = "ppm";
        public const string PPB = "ppb";
        public const string PPT = "ppt";
        public const string PCT = "%";
    }
}
