using A;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    /// <summary>
    /// These are bit flags, so several formats can be combined with OR and Save_All writes each bit
    /// that is set.
    /// </summary>
    [Serializable]
    [Flags]
    public enum PyProgrammingFileSaveFormat
    {
        Binary = 1,
        HexOneBytePerLine = 2,
        HexDump = 4,
        /// <summary>
        /// All must be updated whenever a new format bit is added, or the default save will skip
        /// that format.
        /// </summary>
        All = Binary | HexOneBytePerLine | HexDump,
        // Members that callers name, with values of their own.
        JSON,
        Python,
        RawIdx,
        TextLines

    }

    /// <summary>
    /// A set of programming files for boot or burn.
    /// </summary>
    public interface IPyProgrammingData
    {        
        /// <param name="format">
        /// <ul><li><b>Binary</b>: Saves as XREG or BREG</li>
        /// <li><b>HexDump</b>: Saves the bytes seen by the programmer, typically twixt C2/C2, after page addresses</li>
        /// <li><b>HexOneBytePerLine</b> An object dump, which can look like this:<br />
        ///   790E22F8D262A20001710A12
        ///   6262A20001710F12612E18
        ///    62A20001710F41D25ED2C8
        ///      20001710F108C77088A1
        /// </ul>
        /// </param>
        void Save_All(string directory, PyProgrammingFileSaveFormat formats = PyProgrammingFileSaveFormat.All, string filename_prefix = "", bool create_folder_if_does_not_exist = false);
    }
}
