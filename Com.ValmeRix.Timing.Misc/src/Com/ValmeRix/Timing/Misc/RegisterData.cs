using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// One register: its address and the byte it holds.
    /// </summary>
    [Serializable]
    public class RegisterData
    {
        public uint Address { get; set; }
        public byte Value { get; set; }

        public RegisterData() { }

        public RegisterData(uint address, byte value)
        {
            Address = address;
            Value = value;
        }

        public override string ToString()
        {
            return string.Format("0x{0:X4} = 0x{1:X2}", Address, Value);
        }
    }
}
