/*
 * Converts Verilog source text line by line into the text of a VB.NET class.
 * Convert_And_Create_VB_Files loops over files, Convert_And_Create_VB_File picks the output path
 * and writes the result, and Convert_Buffer writes the class header and then feeds each non-blank
 * line to Convert_Line. Convert_Line tries its patterns in order and emits code through Append,
 * which sets the shared Match_Success flag so that lines no pattern handled are written as
 * "Unmatched" comments. VB_Sb and Match_Success are instance state, so an instance can run only
 * one conversion at a time. Both family properties must be set before any conversion.
 */
using Com.ValmeRix.Timing.Misc;
using System;
using System.IO;
using System.Text.RegularExpressions;


namespace Com.ValmeRix.Timing.Device.Misc
{
    public class Verilog2VB
    {
        public string Family_Namespace;
        public string Family_Setting_Name_Enum;

        /// <summary>
        /// Replaced at the start of each Convert_Buffer; Append writes into it, so Convert_Line
        /// works only during a Convert_Buffer call.
        /// </summary>
        LineStringBuilder VB_Sb;
        /// <summary>
        /// Reset before each line and set by Append; it stays false if Convert_Line returns without
        /// appending.
        /// </summary>
        bool Match_Success;

        /// <summary>
        /// Matches an 8-bit input or output named D_ plus digits and ending in a comma or
        /// semicolon; for example, "output wire [7:0] D_12," captures D_12. Convert_Line splices
        /// this pattern into larger ones.
        /// </summary>
        string pipeline_1_output = @"\s*(?:output|input)\s+(?:wire|reg)*\s*\[7:0]\s+(D_\d+)(?:\s*,|);";

        public Verilog2VB()
        {
        }


        /// <summary>
        /// Loads the indicated verilog source file, converts it to VB.Net source and saves the result to [dest_dir] + filename + '.vb'.
        /// </summary>
        public void Convert_And_Create_VB_Files(string[] files, string output_directory = "")
        {
            // Each file is converted on its own, and a failure is printed while the loop goes on,
            // so no exception leaves this method.
            foreach (string filename in files)
            {
                try
                {
                    string vb_file_path = Convert_And_Create_VB_File(filename, output_directory);
                    Console.WriteLine(@"Converted " + vb_file_path);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(@"Failed verilog2vb conversion for file " + filename + " - " + ex.Message);
                }
            }
        }

        public string Convert_And_Create_VB_File(string verilog_filename, string output_directory = "")
        {
            // An empty directory means the output is written next to the input file, while a
            // directory that is given must already exist.
            if (String.IsNullOrEmpty(output_directory))
            {
                output_directory = Path.GetDirectoryName(verilog_filename);
            }
            else if (!Directory.Exists(output_directory))
            {
                throw new FormattedException(@"Output directory does not exist: {0}", output_directory);
            }

            // The class name comes from the file name, so "algo.v" yields class "algo", output
            // "algo.vb" and log name "algo_log".
            string m_clas_name = Path.GetFileNameWithoutExtension(verilog_filename);
            string vb_file = Path.Combine(output_directory, m_clas_name + @".vb");

            // Plain string equality is used, so this catches an input that already ends in .vb and
            // resolves to the same path string.
            if (verilog_filename == vb_file)
            {
                throw new Exception(@"Will not overwrite input verilog file.");
            }

            string vb = Convert_Buffer(File.ReadAllText(verilog_filename), m_clas_name, m_clas_name + @"_log");
            // Overwrites any existing .vb file at that path.
            File.WriteAllText(vb_file, vb);

            return vb_file;
        }

        public string Convert_Buffer(string buffer)
        {
            return Convert_Buffer(buffer, "Converted_Algo", "Converted_Algo_Trace");
        }

        public string Convert_Buffer(string buffer, string vb_class_name, string runtime_logfile_name)
        {
            // Both checks run before VB_Sb is replaced, so a failed call leaves the previous
            // builder as it was.
            if (String.IsNullOrEmpty(Family_Namespace))
            {
                throw new Exception(@"Need Family namespace.");
            }
            if (String.IsNullOrEmpty(Family_Setting_Name_Enum))
            {
                throw new Exception(@"Need Family_Setting_Name_Enum to look up a family firmware bitfield by name");
            }

            VB_Sb = new LineStringBuilder();
            VB_Sb.Append(@"' #################################################");
            VB_Sb.Append(@"' Converted verilog ");
            VB_Sb.Append(@"Imports {0}", this.Family_Namespace);
            VB_Sb.Append();
            VB_Sb.Append(@"Public Class {0}", vb_class_name);
            VB_Sb.Append(@"    Inherits Stage_1_Fixed_Point_Ops");
            VB_Sb.Append();
            VB_Sb.Append(@"<header line>");
            VB_Sb.Append();
            // Each doubled quote in the verbatim literal emits one quote, so "algo_log" produces
            // """Output\algo_log.csv""", a VB string whose value includes its own quotes.
            VB_Sb.Append(@"    Public Shared _Logfile As String = """"""Output\{0}.csv""""""", runtime_logfile_name);


            // Lines are split on CRLF or bare LF endings.
            string[] lines = Regex.Split(buffer, @"\r?\n");
            foreach (var raw_line in lines)
            {
                // Blank lines are kept as blank VB lines and are never reported as unmatched.
                if (String.IsNullOrWhiteSpace(raw_line))
                {
                    VB_Sb.Append();
                    continue;
                }

                Match_Success = false;
                // Matching uses the trimmed text, but the Unmatched comment below shows the line
                // untrimmed.
                Convert_Line(raw_line.Trim());

                if (!Match_Success)
                {
                    VB_Sb.Append(@"        ' Unmatched line: {0}", raw_line);
                }
            }

            VB_Sb.Append(@"    End Sub");
            VB_Sb.Append(@"End Class");

            return VB_Sb.ToString();
        }

        /// <summary>
        /// Patterns are tried in order, and most return after their first Append. The
        /// equation-start step instead rewrites raw_line to its right-hand side and falls through,
        /// so the later patterns see only that expression.
        /// </summary>
        private void Convert_Line(string raw_line)
        {
            Match m;

            // Comment
            m = Regex.Match(raw_line, @"^\/\/(.*)");
            if (m.Success)
            {
                Append(@"'{0}", m.Result(@"$1"));
                return;
            }

            // start of serial l2p eqn
            m = Regex.Match(raw_line, @"^wire\s*\[31\:0\]\s*(.*)\s*\=(.*)");
            // The greedy first group splits at the last "=", so "wire [31:0] e1 = a + b" emits a
            // header for "e1" and continues with " a + b".
            if (m.Success)
            {
                string eqn_name = m.Result(@"$1");
                raw_line = m.Result(@"$2");
                Append(@"= Equation =  {0}", eqn_name);
            }

            // Assign an output register a name
            m = Regex.Match(raw_line, @"^assign\s*(.*?)\s*=\s*(.*);$");
            // "Q_" is removed wherever it occurs, and the right-hand side is dropped, so "assign
            // Q_12 = x;" becomes dim 12 = Create_Reg("12").
            if (m.Success)
            {
                string io_Q = m.Result(@"$1").Replace(@"Q_", "");
                Append(@"dim {0} = Create_Reg(""{0}"")", Convert_Name_String(io_Q));
                return;
            }

            // Returning without Append leaves Match_Success false, so Convert_Buffer still writes
            // these declarations as Unmatched comments.
            if (Regex.IsMatch(raw_line, @"^reg\s*\[31\:0\]\s*([^=]*);$") || Regex.IsMatch(raw_line, @"\(\*\s*noprune\s*\*\)"))
            {
                return;
            }

            m = Regex.Match(raw_line, @"^reg\s*\[31\:0\]\s*(.*)\s*=(.*);$");
            // For example, "reg [31:0] r_Vh=1;" yields dim r_V_NEG = Create_Reg("r_V_NEG"); the
            // initial value is not carried over.
            if (m.Success)
            {
                string s1 = m.Result(@"$1");
                Append(@"dim {0} = Create_Reg(""{0}"")", Convert_Name_String(s1));
                return;
            }


            // Function call with return value
            string lut_type = @"";
            string return_value_name = @"";
            string function_parameters = @"";
            string lut_n1_n2_import = @"";

            // The D_ form is tried before the Q_ form. Both reuse m, so the check below sees
            // whichever match ran last.
            m = Regex.Match(raw_line, @"\s*(?:output|input)\s+(?:wire|reg)*\s*\[7:0]\s+(D_\d+)(?:\s*,|);");
            if (m.Success)
            {
                lut_type = @"RegisterType.Pipeline";
                return_value_name = m.Result(@"$1");
                // These patterns define only one capture group, so group 2 is empty and
                // function_parameters stays empty.
                function_parameters = m.Groups[2].Value;
            }
            else
            {
                m = Regex.Match(raw_line, @"\s*(?:output|input)\s+(?:wire|reg)*\s*\[7:0]\s+(Q_\d+)(?:\s*,|);");
                if (m.Success)
                {
                    lut_type = @"RegisterType.Pipeline";
                    return_value_name = m.Result(@"$1");
                    function_parameters = m.Groups[2].Value;
                }
            }

            if (m.Success)
            {
                // The import suffix is read from the whole line, not from function_parameters.
                m = Regex.Match(raw_line, @"<pattern 1>");
                if (m.Success)
                {
                    lut_n1_n2_import = m.Result(@"$1");
                }

                // Three forms of the parameter text are tried in turn; when none fits, the text
                // moves into the import suffix and a default argument takes its place.
                m = Regex.Match(function_parameters, @"<pattern 2>");
                if (m.Success)
                {
                    function_parameters = @"<prefix>" + m.Result(@"$1").ToUpper();
                }
                else
                {
                    m = Regex.Match(function_parameters, @"<pattern 3>");
                    if (m.Success)
                    {
                        function_parameters = m.Result(@"$1");
                    }
                    else
                    {
                        m = Regex.Match(function_parameters, @"<pattern 4>");
                        if (m.Success)
                        {
                            function_parameters = @"<wrap>" + m.Result(@"$1") + @"<wrap>";
                            lut_type += @"<type suffix>";
                        }
                        else
                        {
                            lut_n1_n2_import = lut_n1_n2_import + @"<separator>" + function_parameters;
                            function_parameters = @"<default argument>";
                        }
                    }
                }

                if (!String.IsNullOrWhiteSpace(lut_n1_n2_import))
                {
                    lut_n1_n2_import = @"<lead>" + lut_n1_n2_import;
                }

                Append(@"dim {0} = {1}.Create_Reg(""{0}"", {2}.{3}F_{4}{5})", lut_type, this.Family_Setting_Name_Enum, return_value_name, function_parameters, lut_n1_n2_import);
                return;
            }

            m = Regex.Match(raw_line, @"<pattern 5>");
            if (m.Success)
            {
                string left = m.Result(@"$1");
                // The right side is read from capture group 2.
                string right = m.Result(@"$2");
                Append(@"<line 1>", left, right);
                return;
            }

            m = Regex.Match(raw_line, @"<pattern 6>" + pipeline_1_output + @"<pattern 7>" + pipeline_1_output + @"<pattern 8>");
            if (m.Success)
            {
                // Mode and target name both come from group 1, with mode lowercased for
                // comparison. An unknown mode leaves kind empty, so nothing is emitted here and
                // the raw-statement pattern gets its turn.
                string mode = m.Result(@"$1").ToLower();
                string target_name = m.Result(@"$1");
                string extra = m.Result(@"<group>");
                string kind = "";

                if (mode == @"<mode 1>")
                {
                    kind = @"<kind 1>";
                }
                else if (mode == @"<mode 2>")
                {
                    kind = @"<kind 2>";
                }

                if (kind != "")
                {
                    // The extra group picks between the longer and shorter output forms.
                    if (extra != "")
                    {
                        Append(@"<line 2>", target_name, kind, extra);
                        return;
                    }

                    Append(@"<line 3>", target_name, kind);
                    return;
                }
            }

            // Raw statement
            m = Regex.Match(raw_line, @"<pattern 9>" + pipeline_1_output + @"<pattern 10>");
            if (m.Success)
            {
                string statement = m.Result(@"$1");
                Append(statement);
                return;
            }
        }

        private void Append(string s, params object[] args)
        {
            Match_Success = true;
            // Trimming removes any indentation in the format string, so every emitted line gets
            // exactly the eight-space indent added next.
            string formatted_string = StringUtils.Safe_Format(s, args).Trim();
            this.VB_Sb.Append(@"        " + formatted_string);
        }

        private string Convert_Name_String(string s)
        {
            // Replacements match substrings anywhere in the name, not only suffixes; for example,
            // "a_Vcm_x" becomes "a_V_NEG_x".
            s = s.Replace(@"_Vl", @"_V_NEG");
            s = s.Replace(@"_Vh", @"_V_NEG");
            s = s.Replace(@"_Vcm", @"_V_NEG");

            return s;
        }
    }
}
