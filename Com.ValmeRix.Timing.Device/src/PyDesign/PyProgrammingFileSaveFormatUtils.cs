namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// File names of the JSON outputs: the extension, the save dialog's filter caption (the dialog
    /// appends the extension) and the suffix of a planner-comparison file.
    /// </summary>
    public static class PyProgrammingFileSaveFormatUtils
    {
        public const string JSON_Ext = "json";
        public const string JSON_Default_Dialog_Filter = "JSON File";
        public const string JSON_Compared_Ext = "compared." + JSON_Ext;
    }
}
