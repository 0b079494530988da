using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Firmware
{
    /// <summary>
    /// A memory image (A.Binary_File) under the name the firmware-upgrade view uses: Blocks are its
    /// blocks, Contains_Address asks whether a byte is defined, Save exports it.
    /// </summary>
    public class MemoryImage : A.Binary_File
    {
        public new enum Format
        {
            Intel_Hex = A.Binary_File.Format.IntelHex,
            SRecord = A.Binary_File.Format.SRecord,
            Binary = A.Binary_File.Format.Binary,
            HexDump = A.Binary_File.Format.HexDump,
        }

        public MemoryImage() { }

        public MemoryImage(string filename) : base(filename) { }

        public List<Block> Blocks
        {
            get { return Block_List; }
        }

        public bool Contains_Address(uint address)
        {
            return Is_Address_Defined(address);
        }

        public void Save(Format format, string filename)
        {
            Export((A.Binary_File.Format)format, filename);
        }
    }
}
