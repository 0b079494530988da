using A;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// A register file (as TimingUtils.Parse_Registers_File reads it) taken as a register script,
    /// as the settings comparer loads one into a DUT dump.
    /// </summary>
    public class JEDECFile : RegisterScript
    {
        public JEDECFile(RegisterFileContents contents) : base(contents) { }

        public static implicit operator JEDECFile(RegisterFileContents contents) { return new JEDECFile(contents); }
    }
}
