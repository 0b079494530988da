using System.Collections.Generic;
using A;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// One register line of a register file: address, value and, when given, the mask of the bits
    /// it writes (a masked line keeps the register's other bits).
    /// </summary>
    public class RegisterFileRecord : RegisterScriptWrite
    {
        public enum WriteRegisterTypeID { Normal }

        public WriteRegisterTypeID Write_Type;

        public new byte Mask
        {
            get { return base.Mask; }
            set
            {
                base.Mask = value;
                Op = value == 0xFF ? RegWriteOperation.DIRECT_WRITE : RegWriteOperation.MASKED_WRITE;
            }
        }
    }

    /// <summary>
    /// A register file as read by TimingUtils.Parse_Registers_File: its register writes in file
    /// order, the import counters and the register pages it says it uses.
    /// </summary>
    public class RegisterFileContents : List<RegisterScriptWrite>
    {
        public readonly List<int> Imports = new List<int>();
        public readonly List<string> Used_Register_Pages = new List<string>();

        public void Add_Import(int import_counter) { Imports.Add(import_counter); }

        public void Add_Used_Register_Page(string page) { Used_Register_Pages.Add(page); }
    }
}
