/*
 * Holds one cell of a loop-bandwidth coefficient table: the Fpfd and bandwidth ranges it covers,
 * its coefficient pairs for normal and ZDB use, its mode flags and its fractional-frequency
 * limits. The setters are internal, so the values are filled in while the table loads its files.
 */
using Com.ValmeRix.Timing.Misc;
using System;
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xLoopBandwidthCoeffTableEntry
    {
        // ========================================================================

        public Si538xLoopBandwidthTableType Table_ID { get; internal set; }
        public double Fpfd_Min { get; internal set; }
        public double Fpfd_Max { get; internal set; }
        public double BW_Min { get; internal set; }
        public double BW_Max { get; internal set; }

        public double Min_Frac_Freq { get; internal set; }
        public double Min_Recommended_Frac_Freq { get; internal set; }

        public byte NICP { get; internal set; }
        public byte NIFB { get; internal set; }

        public byte NICP_ZDB { get; internal set; }
        public byte NIFB_ZDB { get; internal set; }

        /// <summary>
        /// ZDB counts as supported only when both ZDB coefficients are nonzero, since 0 is the
        /// value an empty cell leaves.
        /// </summary>
        public bool Is_ZDB_Supported { get { return NICP_ZDB != 0 && NIFB_ZDB != 0; } }
        public bool Is_Integer_Supported { get; internal set; }
        public bool Is_Frac_Supported { get; internal set; }

        public double Min_Recommended_Bandwidth_For_ZDB { get; internal set; }
        /// <summary>
        /// True when the entry's lower bandwidth bound is below the recommended ZDB minimum.
        /// </summary>
        public bool ZDB_Warn { get { return BW_Min < Min_Recommended_Bandwidth_For_ZDB; } }

        /// <summary>
        /// The 1-based row and column of the cell in the main CSV, used to merge the secondary
        /// files into the right entry.
        /// </summary>
        internal int Line_Number;
        internal int Column_Number;

        // ========================================================================

        private String Double_To_String(double x)
        {
            // Unbounded upper ends print as --. Unlike the table's export, 0 is printed as a plain
            // number.
            if (x == Double.MaxValue)
                return "--";
            return Number_Format.To_String(x);
        }

        public override string ToString()
        {
            return String.Format(@"{0} ... {1}, {2} ... {3}, Int {4}, Frac {5}, NICP {6}, NIFB {7}, LCLP {8}, LBW13RL {9}",
                Double_To_String(BW_Min), Double_To_String(BW_Max), Double_To_String(Fpfd_Min), Double_To_String(Fpfd_Max), Is_Integer_Supported, Is_Frac_Supported, NICP, NIFB, Min_Frac_Freq, Min_Recommended_Bandwidth_For_ZDB);
        }

        // ========================================================================
    }
}
