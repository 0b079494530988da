using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    /// <summary>
    /// The kinds of auxiliary documents the help launches name.
    /// </summary>
    public enum Aux_File_Types
    {
        General,
        TDS
    }

    public static class AuxFileTypesExtensions
    {
        /// <summary>
        /// The help launches' form of Launch_Aux_File. The code names no folder per kind: the file is
        /// looked up in the program's auxiliary folder, and its name is the description in a failure.
        /// </summary>
        public static void Launch_Aux_File(this SiAppEngine engine, Aux_File_Types type, string file_name)
        {
            engine.Launch_Aux_File(file_name, file_name);
        }
    }
}
