using System;
using System.Collections;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Bit helpers and a line printer for the evaluation board reports.</summary>
    public static class Misc2
    {
        /// <summary>Bits msb..lsb of the little-endian bytes, as a signed value (the top bit of the field is its sign).</summary>
        public static long Get_Bit_Field(byte[] bytes, int msb, int lsb)
        {
            ulong raw = 0;
            for (int i = Math.Min(bytes.Length, 8) - 1; i >= 0; i--)
                raw = (raw << 8) | bytes[i];
            int width = msb - lsb + 1;
            ulong field = (raw >> lsb) & (width >= 64 ? ulong.MaxValue : ((1UL << width) - 1));
            if (width < 64 && (field & (1UL << (width - 1))) != 0)
                field |= ~((1UL << width) - 1);
            return (long)field;
        }

        public static bool Get_Bit(uint value, int bit) { return ((value >> bit) & 1) != 0; }

        /// <summary>A report file written one line at a time: each call prints its items as one row.</summary>
        public class EasyPrintLine : ExtendedListLogger
        {
            public EasyPrintLine(string path, LineOutputFormat format) : base(path, format) { }

            public void Print(params object[] items) { WriteRow((IList)items); }
            public void XZ(params object[] items) { Print(items); }

            /// <summary>The callers end the report with Flush, so it writes the whole report and closes the file.</summary>
            public override void Flush() { if (!Closed) Close(); }
        }
    }
}
