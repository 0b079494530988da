namespace Com.ValmeRix.Timing.Misc
{
    public static class BitUtils
    {
        /// <summary>The value with bit bit_index set or cleared.</summary>
        public static ulong Set_Bit(byte bit_index, ulong value, bool bit_value)
        {
            return bit_value ? value | (1UL << bit_index) : value & ~(1UL << bit_index);
        }

        // The forms the I2C address control calls.
        public static void Set_Bit(byte bit_index, ref byte value, bool bit_value) { value = (byte)Set_Bit(bit_index, (ulong)value, bit_value); }
        public static bool HasBit(this uint value, int bit_index) { return (value & (1u << bit_index)) != 0; }
    }

    /// <summary>Bit operations on a register byte.</summary>
    public static class ByteFuncs
    {
        public static byte Set_Bit(byte bit_index, byte value, bool bit_value) { return (byte)BitUtils.Set_Bit(bit_index, value, bit_value); }
    }

    /// <summary>Regular expression pieces for numbers written in hex (0x..) or decimal.</summary>
    public static class HexDecimal
    {
        /// <summary>Follows a decimal pattern ("\d+" + this): the alternative of a 0x hex number, no sign.</summary>
        public const string Regexp_String_Hex_Or_Decimal_Nums_Only_No_Sign = "|0[xX][0-9a-fA-F]+";
    }
}
