namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// One register of a register image: its address and value.
    /// </summary>
    public class RegisterAddrValuePair
    {
        public uint Address;
        public byte Value;
        /// <summary>The value under the name the Si514 register reads and writes use.</summary>
        public byte New_Value { get { return Value; } set { Value = value; } }
        public uint WZ { get { return Address; } }
        public byte ZZ { get { return Value; } }
        public byte Data { get { return Value; } }

        public override string ToString() { return string.Format("0x{0:X4} = 0x{1:X2}", Address, Value); }

        // A register made with its address and value (the Si535x EasyDUT's register of a missing address).
        public RegisterAddrValuePair() { }
        public RegisterAddrValuePair(uint address, byte value) { Address = address; Value = value; }
    }
}

namespace Com.ValmeRix.Timing.Device.IO
{
    /// <summary>
    /// How registers and settings are shown: with the engineering register map's names as well
    /// (SHOW_NON_CUST_REGMAP) or with the customer's names only.
    /// </summary>
    public static class DutDesign
    {
        public static bool SHOW_NON_CUST_REGMAP;
    }
}
