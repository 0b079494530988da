/*
 * Builds, per table type, a lookup of loop-bandwidth coefficient entries from embedded CSV
 * resources and answers queries over it. The constructor reads the main table first, creating one
 * entry per cell. The header gives the bandwidth column minimums, and each row gives an Fpfd
 * minimum and NICP.NIFB pairs. Three further files are then merged into those same entries by row
 * and column position. The static Table methods cache one instance per type, so each file set is
 * parsed once. Find, Filter_By_Fpfd and Bandwidth_Range select entries whose half-open Fpfd and
 * bandwidth ranges contain the given values, and Export writes every entry out as a row.
 */
using Code_Bug = Com.ValmeRix.Timing.Misc.BugException;
using Common_Utils = A.GeneralUtils;
using CSV_Output_File = Com.ValmeRix.Timing.Misc.LineOutputWriter;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xLoopBandwidthCoeffTable
    {
        /// <summary>
        /// Selects which set of resource files the constructor loads.
        /// </summary>
        public readonly Si538xLoopBandwidthTableType ID;

        // ========================================================================
        internal Si538xLoopBandwidthCoeffTable(Si538xLoopBandwidthTableType ID)
        {
            this.ID = ID;
            Entries = new List<Si538xLoopBandwidthCoeffTableEntry>();
            Bandwidth_Ranges = new List<FrequencyRange>();
            // The suffix picks the resource set: Standard uses the bare file names and the other
            // two append their suffix. Any other value throws before a file is opened.
            string table_suffix;
            switch (ID)
            {
                case Si538xLoopBandwidthTableType.Si5380: table_suffix = "_5380"; break;
                case Si538xLoopBandwidthTableType.Si5380_New: table_suffix = "_5380_New"; break;
                case Si538xLoopBandwidthTableType.Standard: table_suffix = ""; break;
                default: throw new NotSupportedException();
            }
            string data_filename = @"Si538x_Misc\" + "Si538xLoopBandwidthCoeffTable" + table_suffix + ".csv";
            string MinimumFPFD_filename = @"Si538x_Misc\" + "Si538xLoopBandwidthCoeffTable" + table_suffix + "_MinimumFPFD.csv";
            string MinimumFracFreq_filename = @"Si538x_Misc\" + "Si538xLoopBandwidthCoeffTable" + table_suffix + "_MinimumFracFreq.csv";
            string MinimumFracFreqRecommendations_filename = @"Si538x_Misc\" + "Si538xLoopBandwidthCoeffTable" + table_suffix + "_MinimumFracFreqRecommendations.csv";
            using (var stream = Common_Utils.Get_Embedded_Resource_Stream(@"Com.ValmeRix.Timing.Device.Si538x.Resources." + data_filename))
            {
                var csv = new CSV_File(stream);
                string[] data_header = csv.Read_Next_CSV_Line();
                // Column 0 holds the Fpfd label, so bandwidth columns start at 1, and
                // Bandwidth_Ranges[i-1] belongs to column i.
                for (int i = 1; i < data_header.Length; i++)
                {
                    FrequencyRange new_bandwidth_range = new FrequencyRange();

                    // look for loop bandwidth range minimums in the header
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(data_header[i], @"^.+?(\d+\.?\d*)Hz");
                    // The lazy prefix takes the first number that is directly followed by Hz, so a
                    // header cell ">= 100Hz" gives a Minimum of 100. A header cell with no such
                    // number throws.
                    if (m.Success)
                        new_bandwidth_range.Minimum = Double.Parse(m.Result("$1"));
                    else
                        throw new Exception("Loop Bandwidth Range found in header");

                    Bandwidth_Ranges.Add(new_bandwidth_range);
                }

                // fill-in Bandwidth_Ranges maximums from next array of minimums
                for (int i = 0; i < Bandwidth_Ranges.Count - 1; i++)
                    Bandwidth_Ranges[i].Maximum = Bandwidth_Ranges[i + 1].Minimum;
                // Each range ends where the next begins, and the last one has no upper bound. With
                // minimums 100 and 400, the ranges become 100..400 and 400..Double.MaxValue.
                // Minimums out of ascending order would give ranges that no bandwidth can fall in.
                Bandwidth_Ranges.Last().Maximum = Double.MaxValue;

                // parse the rest of the file
                int data_line_count = 0;
                string[] data_line;
                while ((data_line = csv.Read_Next_CSV_Line()) != null)
                {
                    data_line_count++;
                    // Every row must have exactly as many cells as the header, empty cells
                    // included.
                    if (data_line.Length != data_header.Length)
                        throw new Exception("File columns do not match");

                    // The leading number of the first cell is scaled by 1e3 into Fpfd_Min, so a
                    // cell of 10 gives 10000. Only the row's lower Fpfd bound is known at this
                    // point.
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(data_line[0], @"^(\d+\.?\d*)");
                    double fpfd_min;
                    if (m.Success)
                        fpfd_min = Double.Parse(m.Result("$1")) * 1e3;
                    else
                        throw new Exception("Could not parse line number: ");

                    // extend line into table of Bandwidth_Ranges
                    for (int j = 1; j < data_line.Length; j++)
                    {
                        // Line_Number and Column_Number record the cell's 1-based position, so the
                        // later files can reach this same entry through Find(column, line).
                        var entry = new Si538xLoopBandwidthCoeffTableEntry
                        {
                            Fpfd_Min = fpfd_min,
                            BW_Min = Bandwidth_Ranges[j - 1].Minimum,
                            BW_Max = Bandwidth_Ranges[j - 1].Maximum,
                            Table_ID = ID,
                            Line_Number = data_line_count,
                            Column_Number = j
                        };

                        // An empty cell still yields an entry, marked as not supporting integer
                        // mode. Its NICP and NIFB stay 0, which Export prints as NA.
                        if (data_line[j] == "")
                            entry.Is_Integer_Supported = false;
                        else
                        {
                            // A cell such as 3.12 sets NICP to 3 and NIFB to 12. Only the first
                            // digits.digits pair in the cell is used.
                            m = System.Text.RegularExpressions.Regex.Match(data_line[j], @"(\d+)\.(\d+)");
                            if (!m.Success)
                                throw new Code_Bug("Could not parse loop bandwidth table @ column {0}", j);
                            entry.NICP = (byte)Int32.Parse(m.Result("$1"));
                            entry.NIFB = (byte)Int32.Parse(m.Result("$2"));
                            entry.Is_Integer_Supported = true;
                        }

                        Entries.Add(entry);
                    }
                }


                // With no data rows, Entries is empty and these Min/Max calls throw.
                int min_lbw_coeff_table_line_number = Entries.Min(a => a.Line_Number);
                int max_lbw_coeff_table_line_number = Entries.Max(a => a.Line_Number);

                for (int i = min_lbw_coeff_table_line_number; i <= max_lbw_coeff_table_line_number; i++)
                {
                    // Each row's Fpfd_Max is the next row's Fpfd_Min, and the last row is
                    // unbounded. Rows at 10000 and 20000 give 10000..20000 and
                    // 20000..Double.MaxValue, so rows need ascending Fpfd order just as the
                    // bandwidth columns do.
                    double xt = i == max_lbw_coeff_table_line_number ? Double.MaxValue : Entries.Find(z => z.Line_Number == i + 1).Fpfd_Min;
                    Entries.Where(a => a.Line_Number == i).For_Each(z => z.Fpfd_Max = xt);
                }
            }

            // After the skipped header, row n of each secondary file is merged into the entries of
            // row n of the main table, column by column. A row with a different column count, or a
            // row beyond the main table's last row, throws.
            using (var stream = Common_Utils.Get_Embedded_Resource_Stream(@"Com.ValmeRix.Timing.Device.Si538x.Resources." + MinimumFracFreq_filename))
            {
                var csv = new CSV_File(stream);
                string[] data_header = csv.Read_Next_CSV_Line();
                int data_line_count = 0;
                while ((data_header = csv.Read_Next_CSV_Line()) != null)
                {
                    data_line_count++;
                    if (data_header.Length != Bandwidth_Ranges.Count + 1)
                        throw new Exception("File columns do not match");

                    for (int i = 1; i < data_header.Length; i++)
                    {
                        var e = Find(i, data_line_count);
                        if (e == null)
                            throw new Exception("error in table");

                        // An empty cell clears fractional support. Otherwise the value is scaled
                        // by 1e6 into Min_Frac_Freq, so 25 gives 25000000.
                        if (data_header[i] == "")
                            e.Is_Frac_Supported = false;
                        else
                        {
                            e.Min_Frac_Freq = Double.Parse(data_header[i]) * 1e6;
                            e.Is_Frac_Supported = true;
                        }
                    }
                }
            }

            // Only non-empty cells are written here, so an entry without a value keeps
            // Min_Recommended_Frac_Freq at 0.
            using (var stream = Common_Utils.Get_Embedded_Resource_Stream(@"Com.ValmeRix.Timing.Device.Si538x.Resources." + MinimumFPFD_filename))
            {
                var csv = new CSV_File(stream);
                string[] data_header = csv.Read_Next_CSV_Line();
                int data_line_count = 0;
                while ((data_header = csv.Read_Next_CSV_Line()) != null)
                {
                    data_line_count++;
                    if (data_header.Length != Bandwidth_Ranges.Count + 1)
                        throw new Exception("File columns do not match");

                    for (int i = 1; i < data_header.Length; i++)
                    {
                        var e = Find(i, data_line_count);
                        if (e == null)
                            throw new Exception("error in table");

                        if (data_header[i] != "")
                            e.Min_Recommended_Frac_Freq = Double.Parse(data_header[i]) * 1e6;
                    }
                }
            }

            using (var stream = Common_Utils.Get_Embedded_Resource_Stream(@"Com.ValmeRix.Timing.Device.Si538x.Resources." + MinimumFracFreqRecommendations_filename))
            {
                var csv = new CSV_File(stream);
                string[] data_header = csv.Read_Next_CSV_Line();
                int data_line_count = 0;
                while ((data_header = csv.Read_Next_CSV_Line()) != null)
                {
                    data_line_count++;
                    if (data_header.Length != Bandwidth_Ranges.Count + 1)
                        throw new Exception("File columns do not match");

                    for (int i = 1; i < data_header.Length; i++)
                    {
                        var e = Find(i, data_line_count);
                        if (e == null)
                            throw new Exception("error in table");

                        // Cells use the same digits.digits form as the main table and set the ZDB
                        // pair that Is_ZDB_Supported tests. Empty cells leave both values at 0.
                        if (!String.IsNullOrEmpty(data_header[i]))
                        {
                            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(data_header[i], @"(\d+)\.(\d+)");
                            if (!m.Success)
                                throw new Code_Bug("Could not parse loop bandwidth table @ column {0}", i);

                            e.NICP_ZDB= (byte)Int32.Parse(m.Result("$1"));
                            e.NIFB_ZDB = (byte)Int32.Parse(m.Result("$2"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filled by Table(type): each type's instance is built on its first request and reused
        /// after that.
        /// </summary>
        static private readonly Dictionary<Si538xLoopBandwidthTableType, Si538xLoopBandwidthCoeffTable> tables = new Dictionary<Si538xLoopBandwidthTableType, Si538xLoopBandwidthCoeffTable>();

        // ========================================================================

        public List<Si538xLoopBandwidthCoeffTableEntry> Entries { get; private set; }

        public List<FrequencyRange> Bandwidth_Ranges { get; private set; }

        public double Min_Fpfd_For_ZDB_That_Meets_Delay_Spec
        {
            // Among entries whose Min_Recommended_Bandwidth_For_ZDB is not Double.MaxValue,
            // returns the lowest Fpfd_Min. First throws if no entry qualifies.
            get { return Entries.Where(a => a.Min_Recommended_Bandwidth_For_ZDB != Double.MaxValue).OrderBy(a => a.Fpfd_Min).First().Fpfd_Min; }
        }

        static public Si538xLoopBandwidthCoeffTable Table(Si538xLoopBandwidthTableType type)
        {
            if (!tables.ContainsKey(type))
                tables[type] = new Si538xLoopBandwidthCoeffTable(type);
            return tables[type];
        }

        static public Si538xLoopBandwidthCoeffTable Table(Si538xFreqPlan plan, Si538xLoopBandwidthTableUse use, int pll_i)
        {
            // Resolves the table type from the plan for the given use and PLL index, then goes
            // through the same cache.
            return Table(plan.Bandwidth_Table_Type(use, pll_i));
        }

        // ========================================================================

        public Si538xLoopBandwidthCoeffTableEntry Find(double f3, double bw)
        {
            // Both ranges are half-open, so a value on a boundary belongs to the upper range. With
            // bandwidth ranges 100..400 and 400..MaxValue, a bw of 400 picks the second. Returns
            // null when no entry matches.
            return Filter_By_Fpfd(f3).Find(a => bw >= a.BW_Min && bw < a.BW_Max);
        }

        internal Si538xLoopBandwidthCoeffTableEntry Find(int column_number, int line_number)
        {
            // Looks up the entry at a 1-based cell position of the main table and returns null
            // when there is none.
            return Entries.Find(a => (a.Column_Number == column_number && a.Line_Number == line_number));
        }

        public IEnumerable<Si538xLoopBandwidthCoeffTableEntry> Filter_By_Fpfd(double f3)
        {
            return Entries.Where(a => f3 >= a.Fpfd_Min && f3 < a.Fpfd_Max);
        }

        public RangeDouble Bandwidth_Range(double fpfd, bool frac_p_or_gapped_clock, double min_fin, bool zdb)
        {
            var x = Filter_For_Bandwidth_Range(fpfd, frac_p_or_gapped_clock, min_fin, zdb);
            if (!x.Any())
                return null;
            // The result spans from the smallest BW_Min to the largest BW_Max of the passing
            // entries, without checking for gaps between them. Null means no entry at this Fpfd
            // supports the requested mode.
            return new RangeDouble(x.Min(a => a.BW_Min), x.Max(a => a.BW_Max));
        }

        private IEnumerable<Si538xLoopBandwidthCoeffTableEntry> Filter_For_Bandwidth_Range(double fpfd, bool frac_p_or_gapped_clock, double min_fin, bool zdb)
        {
            var x = Entries.Where(a => fpfd >= a.Fpfd_Min && fpfd < a.Fpfd_Max);
            // The modes are exclusive in this order, so zdb takes precedence over fractional.
            // Fractional mode also requires min_fin to be at or above the entry's Min_Frac_Freq.
            if (zdb)
                x = x.Where(a => a.Is_ZDB_Supported);
            else if (frac_p_or_gapped_clock)
                x = x.Where(a => a.Is_Frac_Supported && min_fin >= a.Min_Frac_Freq);
            else
                x = x.Where(a => a.Is_Integer_Supported);
            return x;
        }

        // ========================================================================
        public void Export(String outfile, LineOutputFormat format)
        {
            var f = new CSV_Output_File(outfile, format);

            // Rows are written in the same order as these header cells, so columns line up with
            // their labels.
            f.Write_Line(new[] { "Fpfd_Min[Hz]", "Fpfd_Max[Hz]", "Minimum[Hz]", "Maximum[Hz]", "Integer", "Fractional", "ZDB Warn", "Min_Fractional_Freq[MHz]", "Min_Recommended_Frac_Freq[MHz]", "NICP.NIFB", "NICP_ZDB.NIFB_ZDB" });

            // Rows are ordered by Fpfd_Min and then by BW_Min, not by their position in the source
            // file.
            foreach (var lb in Entries.OrderBy(a => a.Fpfd_Min).ThenBy(a => a.BW_Min))
            {
                List<String> data = new List<string> { Export_Frequency(lb.Fpfd_Min), Export_Frequency(lb.Fpfd_Max), Export_Frequency(lb.BW_Min), Export_Frequency(lb.BW_Max), lb.Is_Integer_Supported.ToString(), lb.Is_Frac_Supported.ToString() };
                data.Add(lb.ZDB_Warn.ToString());
                data.Add(Export_Frequency(lb.Min_Frac_Freq));
                data.Add(Export_Frequency(lb.Min_Recommended_Frac_Freq));
                // A zero NICP marks a cell with no coefficients, so it prints as NA rather than
                // 0.0.
                if (lb.NICP == 0)
                    data.Add("NA");
                else
                    data.Add(lb.NICP.ToString() + "." + lb.NIFB.ToString());
                if (lb.NICP_ZDB == 0)
                    data.Add("NA");
                else
                    data.Add(lb.NICP_ZDB.ToString() + "." + lb.NIFB_ZDB.ToString());
                f.Write_Line(data);
            }
            f.Close();
        }

        static private String Export_Frequency(double x)
        {
            // A value left at its default of 0 prints as NA, and Double.MaxValue prints as --,
            // marking an unbounded upper end.
            if (x == 0)
                return "NA";
            if (x == Double.MaxValue)
                return "--";
            return Number_Format.To_String(x);
        }


        // ========================================================================
        // ========================================================================

        public class FrequencyRange
        {
            /// <summary>
            /// Minimum comes from the header. Maximum is filled in only after all minimums have
            /// been read.
            /// </summary>
            public double Minimum;
            public double Maximum;
        }
    }
}
