namespace Com.ValmeRix.Timing.Misc
{
    public static class BitUtils
    {
        /// <summary>The value with bit bit_index set or cleared.</summary>
        public static ulong Set_Bit(byte bit_index, ulong value, bool bit_value)
        {
            return bit_value ? value | (1UL << bit_index) : value & ~(1UL << bit_index);
        }

        /// <summary>The largest value of num_bits bits.</summary>
        public static ulong Get_Max_Unsigned_Value(int num_bits)
        {
            return num_bits >= 64 ? ulong.MaxValue : (1UL << num_bits) - 1;
        }

        /// <summary>The byte with bit start_bit set (the register write of a one-bit action).</summary>
        public static byte Set_Bytes(int start_bit, byte value)
        {
            return (byte)(value | (1 << start_bit));
        }

        /// <summary>The bytes of a register value as one number, the first byte the least significant (the lowest address).</summary>
        public static ulong Bytes_To_Unsigned(byte[] bytes)
        {
            ulong v = 0;
            for (int i = bytes.Length - 1; i >= 0; i--)
                v = (v << 8) | bytes[i];
            return v;
        }

        // The Si538x PTE NVM file reader's names: hex text with or without 0x.
        public static uint Parse_Hex_UInt(string hex) { return System.Convert.ToUInt32(Strip_0x(hex), 16); }
        public static byte Parse_Hex_Byte(string hex) { return System.Convert.ToByte(Strip_0x(hex), 16); }
        private static string Strip_0x(string hex) { hex = hex.Trim(); return hex.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase) ? hex.Substring(2) : hex; }

        /// <summary>The number of set bits.</summary>
        public static int Count_Bits(ulong value) { int n = 0; for (; value != 0; value &= value - 1) n++; return n; }

        // The forms the I2C address control calls.
        public static void Set_Bit(byte bit_index, ref byte value, bool bit_value) { value = (byte)Set_Bit(bit_index, (ulong)value, bit_value); }
        public static bool HasBit(this uint value, int bit_index) { return (value & (1u << bit_index)) != 0; }

        // The Si538x NVM export's size count: the bytes a value needs, at least one.
        public static int Byte_Count(ulong value)
        {
            int count = 1;
            while ((value >>= 8) != 0) count++;
            return count;
        }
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
