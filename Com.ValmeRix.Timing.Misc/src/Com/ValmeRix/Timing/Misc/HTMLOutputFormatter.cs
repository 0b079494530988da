/*
 * Formats rows of values as tab-separated, comma-separated, HTML-table or aligned plain-text
 * output, and sends them to a file, standard output, standard error or an in-memory StringBuilder.
 * Rows enter through Write_Row (header rows) or the Write_COLORED_Row overloads (data rows), which
 * set per-row style state and pass the tokens to Write_Line. For HTML the table opening is written
 * lazily before the first line, and Close writes the closing tag. For Text, data rows are buffered
 * and only written by Close, once every column width is known. A small logger class at the end
 * copies LoggerPage messages into a timestamped log file between Set_Logging and Close_Logger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.LIL_Parser;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Holds one output destination and one format for its lifetime, along with row styling state
    /// that each Write_* call sets before the row is formatted.
    /// </summary>
    public class LineOutputFormatter
    {
        /// <summary>
        /// Chooses a non-file destination. StringBuilder keeps all output in memory, and ToString
        /// returns it.
        /// </summary>
        public enum StringBuilderOrFile
        {
            StringBuilder,
            StdOUT,
            StdERR,
        }
        public StreamWriter Writer { get; private set; }
        public LineOutputFormat Line_Format { get; private set; }
        /// <summary>
        /// Read only once, when the first HTML row is built. Changes made after that point have no
        /// effect.
        /// </summary>
        public int[] Colorize_Column_Idxs = new int[0];
        public bool Closed { get; private set; } = false;
        public StringBuilder String_Builder { get; private set; }

        public bool Auto_Flush;
        public bool Colorize;
        /// <summary>
        /// When true, Close writes one extra empty line after the HTML closing table tag.
        /// </summary>
        public bool Write_HTML_Trailer = true;
        /// <summary>
        /// Column count used to pad or trim HTML rows and as the colspan of Write_Colored_Line. It
        /// is set by every Write_Row, but To_Format_Line sets it only while it is still zero.
        /// </summary>
        public int Num_Cols { get; protected set; }
        /// <summary>
        /// Makes the table opening be written before the first HTML line only.
        /// </summary>
        private bool HTML_Table_Started_Output;
        string File_Name;
        Color? HTML_Back_Color, HTML_Fore_Color;
        bool HTML_Bold;
        Dictionary<int, bool> Colorize_Column_Idx_Dictionary;
        List<TextTable> TT_Out;
        /// <summary>
        /// Header row for Text output. Write_Text_Table needs it, so Write_Row must be called
        /// before Close in that format.
        /// </summary>
        TextTable CH;
        /// <summary>
        /// Is nonzero only while Write_Row runs, so the HTML cells built during that call become th
        /// and all others td.
        /// </summary>
        int In_Table;
        public int HTML_Border = 1;
        /// <summary>
        /// Sets no destination. A non-Text formatter built only with this constructor throws on its
        /// first write. A Text one ends up with the finished table in String_Builder.
        /// </summary>
        public LineOutputFormatter(LineOutputFormat Line_Format)
        {
            this.Line_Format = Line_Format;
            if (Line_Format == LineOutputFormat.Text)
                TT_Out = new List<TextTable>();
        }
        public LineOutputFormatter(string File_Name, LineOutputFormat Line_Format, bool Append) :
            this(File_Name, Line_Format, Encoding.ASCII, Append) { }
        public LineOutputFormatter(string File_Name, LineOutputFormat Line_Format, Encoding Enc) : this(File_Name, Line_Format, Enc, false) { }
        public LineOutputFormatter(string File_Name, LineOutputFormat Line_Format, Encoding Enc, bool Append) : this(Line_Format)
        {
            // A file name of "-" sends output to standard output instead of creating a file.
            if (File_Name == "-")
            {
                StdOut();
                this.File_Name = "StdOut";
            }
            else
            {
                this.File_Name = File_Name;
                // Opens a new file or appends to an existing one. The overloads that take no
                // encoding use ASCII.
                Writer = new StreamWriter(File_Name, Append, Enc);
            }
            HTML_Setup_New_Output();
        }
        public LineOutputFormatter(string File_Name, LineOutputFormat Line_Format) : this(File_Name, Line_Format, false) { }

        public LineOutputFormatter(StringBuilderOrFile Use, LineOutputFormat Line_Format) : this(Line_Format)
        {
            switch (Use)
            {
                case StringBuilderOrFile.StdERR: this.File_Name = "StdERR"; Writer = new StreamWriter(System.Console.OpenStandardError()); break;
                case StringBuilderOrFile.StdOUT: this.File_Name = "StdOut"; StdOut(); break;
                case StringBuilderOrFile.StringBuilder: this.File_Name = "StringBuilder"; String_Builder = new StringBuilder(); break;
                default: throw new Exception("--  ???");
            }
            HTML_Setup_New_Output();
        }

        private void StdOut()
        {
            Writer = new StreamWriter(System.Console.OpenStandardOutput());
        }

        /// <summary>
        /// These factories overwrite the named file and write ASCII.
        /// </summary>
        public static LineOutputFormatter CSV(string FileName) => new LineOutputFormatter(FileName, LineOutputFormat.CSV);
        public static LineOutputFormatter HTML(string FileName) => new LineOutputFormatter(FileName, LineOutputFormat.HTML);
        public static LineOutputFormatter Text(string FileName) => new LineOutputFormatter(FileName, LineOutputFormat.Text);
        public static LineOutputFormatter Tab(string FileName) => new LineOutputFormatter(FileName, LineOutputFormat.Tab);

        public static LineOutputFormatter SB(LineOutputFormat Line_Format) => new LineOutputFormatter(StringBuilderOrFile.StringBuilder, Line_Format);

        public virtual void Write_Row(IList Tokens) 
        {
            In_Table++;
            HTML_Bold = true;
            // Each header row resets the width that later HTML rows are padded or trimmed to.
            Num_Cols = Tokens.Count;
            if (Colorize)
            {
                if (Line_Format == LineOutputFormat.Text || Line_Format == LineOutputFormat.HTML)
                {
                    for (int ic = 0; ic < Tokens.Count; ic++)
                        Tokens[ic] = Regex.Replace(Tokens[ic].ToString(), @"\{(.)\}", m=>m.Result("<b>$1</b>"));
                }
            }
            if (Line_Format == LineOutputFormat.Text)
                CH = new TextTable(Tokens);
            else
                Write_Line(Tokens);
            In_Table--;
        }
        public virtual void Write_Row(params object[] Tokens) => Write_Row((IList)Tokens);
        public virtual void Write_COLORED_Row(IList Tokens) 
        {
            // Clears any colors left from an earlier colored row, so this row is written plain.
            HTML_Back_Color = null;
            HTML_Fore_Color = null;
            HTML_Bold = false;
            Write_Line(Tokens); 
        }
        public virtual void Write_COLORED_Row(LogLevel Level, IList Tokens)
        {
            // Takes the standard foreground and background colors of the log level from
            // LoggerPage.Colors.
            var Level_Info = LoggerPage.Colors[Level];
            HTML_Fore_Color = Level_Info.STDFore_Color;
            HTML_Back_Color = Level_Info.STDBack_Color;
            HTML_Bold = false;
            Write_Line(Tokens);
        }
        public virtual void Write_COLORED_Row(Color Fore_Color, Color Back_Color, IList Tokens) 
        {
            HTML_Fore_Color = Fore_Color;
            HTML_Back_Color = Back_Color;
            HTML_Bold = false;
            Write_Line(Tokens);
        }
        public virtual void Write_COLORED_Row(IList<LineOutputFormatter.CellInfo> Tokens)
        {
            HTML_Bold = false;
            if (Line_Format == LineOutputFormat.HTML)
                Write_Line(CellInfos_to_HTML(Tokens));
            else
                Write_COLORED_Row(Tokens.Select(Token => Token.Text).ToArray());
        }

        public virtual void Write_COLORED_Row(params object[] Tokens) => Write_COLORED_Row((IList)Tokens);
        public virtual void Write_COLORED_Row(LogLevel Level, params object[] Tokens) => Write_COLORED_Row(Level, (IList)Tokens);
        public virtual void Write_COLORED_Row(Color Fore_Color, Color Back_Color, params object[] Tokens)
            => Write_COLORED_Row(Fore_Color, Back_Color, (IList)Tokens);
        public void Write_Colored_Line(string v)
        {
            if (Line_Format == LineOutputFormat.HTML)
            {
                // In HTML the text fills a single cell that spans the current Num_Cols columns.
                Write_Line("<tr><td colspan=" + Num_Cols.ToString() + ">" + Escape_Format(v) + "</td></tr>");
            }
            else
                Write_Line(v);
        }
        public void WriteF(string Format, params object[] Args) => Write_Line(Format.J(Args));

        /// <summary>
        /// Virtual per-cell hook that every tab and HTML cell goes through. HTML text passes
        /// unchanged.
        /// </summary>
        public virtual string Preprocess(LineOutputFormat Target_Format, int Col, string Token)
        {
            if (Target_Format == LineOutputFormat.HTML)
                return Token;
            // For other formats, removes bare tags made of lowercase letters, such as "<b>" or
            // "</small>", and turns "&#39" (with any number of semicolons after it) into an
            // apostrophe. Tags with attributes stay.
            Token = Regex.Replace(Token, @"<[/]*[a-z]*>", "");
            Token = Regex.Replace(Token, "&#39[;]*", "'");
            return Token;
        }

        public virtual void Close()
        {
            if (Line_Format == LineOutputFormat.HTML)
            {
                // Goes through Write_Line, so an HTML formatter with no rows still writes a table
                // opening before this closing tag.
                Write_Line("</table>");
                if (Write_HTML_Trailer)
                    Write_Line_INTERNAL("");
            }
            if (Line_Format == LineOutputFormat.Text && !Closed)
                Write_Text_Table();
            // Disposes the writer and clears it, so any later write to a file or console stream
            // throws in Write_Line_INTERNAL.
            if (Writer != null)
            {
                Writer.Close();
                Writer.Dispose();
                Writer = null;
            }
            Closed = true;
        }
        public virtual void Flush()
        {
            if (Writer != null)
                Writer.Flush();
        }


        public static LineOutputFormat ParseLOF(string Sv)
        {
            // Matching ignores case, so "HTML" and "Html" both give HTML.
            switch (Sv.ToLower())
            {
                case "tab": return LineOutputFormat.Tab;
                case "text": return LineOutputFormat.Text;
                case "csv": return LineOutputFormat.CSV;
                case "html": return LineOutputFormat.HTML;
            }
            throw new IO("Unknown LineOutputFormat: {0}", Sv);
        }

        public static string STRING_from_LOF(LineOutputFormat LOF)
        {
            switch (LOF)
            {
                case LineOutputFormat.Tab: return "\t";
                // Only Tab and CSV have a string here: the tab separator and a dotted extension.
                // Any other value throws.
                case LineOutputFormat.CSV: return ".csv";
            }
            throw new Exception("Unknown STRING_from_LOF ... ???");
        }

        /// <summary>
        /// Never throws for an unknown name. It prints the parse error message and falls back to
        /// Tab.
        /// </summary>
        public static LineOutputFormat Parse_LOF(string Sv)
        {
            try
            {
                return ParseLOF(Sv);
            }
            catch (Exception ex)
            {
                Stopwatch_Timing.Say(ex.Message);
                return LineOutputFormat.Tab;
            }
        }

        public virtual string To_Format_Line(params object[] Tokens) => To_Format_Line((IList)Tokens);
        public virtual string To_Format_Line(IList Tokens)
        {
            if (Num_Cols == 0)
                Num_Cols = Tokens.Count;
            // Text is not handled here and throws. Text rows reach the buffer through
            // Write_Line(IList) and never call this method.
            switch (Line_Format)
            {
                case LineOutputFormat.Tab: return Tab_Line(Tokens);
                case LineOutputFormat.CSV: return CSV_Format_Line(Tokens);
                case LineOutputFormat.HTML:
                    var TL = new List<CellInfo>();
                    foreach (var Item in Tokens)
                        TL.Add(new CellInfo() { Text = Item == null ? "" : Item.ToString() });
                    return CellInfos_to_HTML(TL);
            }
            throw new Exception("Unknown To_Format_Line ... ???");
        }


        public string Tab_Line(params object[] Tokens) => Tab_Line((IList)Tokens);
        public string Tab_Line(IList Tokens)
        {
            var Sep = "\t";
            var Sa = Preprocess(LineOutputFormat.Tab, Tokens);
            return Sa.J(Sep);
        }

        public string CSV_Format_Line(params object[] Tokens) => CSV_Format_Line((IList)Tokens);
        public string CSV_Format_Line(IList Tokens)
        {
            // CSV cells do not pass through Preprocess, so markup in them stays as it is.
            return Tokens.AI(',');
        }


        public override string ToString()
        {
            // Returns the collected text only for a StringBuilder destination, or for a Text
            // formatter without a writer after Close.
            if (String_Builder != null)
                return String_Builder.ToString();
            return "No String - Writing to: " + File_Name;
        }

        /// <summary>
        /// Gives the file extension without a dot. Tab and Text both give an empty string.
        /// </summary>
        public static string Ext_from_LOF(LineOutputFormat LOF)
        {
            switch (LOF)
            {
                case LineOutputFormat.CSV: return "csv";
                case LineOutputFormat.Tab:
                case LineOutputFormat.Text: return "";
                case LineOutputFormat.HTML: return "html";
            }
            throw new Exception("Unknown STRING_from_LOF ... ???");
        }


        private void HTML_Setup_New_Output()
        {
        }
        private string[] Preprocess(LineOutputFormat Target_Format, IList Tokens)
        {
            var Sa = new string[Tokens.Count];
            for (int ib = 0; ib < Tokens.Count; ib++)
            {
                // Null tokens become empty strings before the per-column hook sees them.
                var T = Tokens[ib] == null ? "" : Tokens[ib].ToString();
                Sa[ib] = Preprocess(Target_Format, ib, T);
            }
            return Sa;
        }

        private string CellInfos_to_HTML(IList<CellInfo> CIs)
        {
            var SB = new StringBuilder();
            SB.AA("<tr ");
            // Row-level colors are written only when a foreground color is set. In that case the
            // background color is read too.
            if (HTML_Fore_Color.HasValue)
                SB.AA("color='{1}' bgcolor='{0}' ", HTML_Back_Color.Value.TRcolor(), HTML_Fore_Color.Value.TRcolor());
            SB.AA(">");
            // Loops over Num_Cols rather than the number of cells given. With Num_Cols 3 and two
            // cells, a third empty cell is added, and extra cells are dropped.
            for (int ich = 0; ich < Num_Cols; ich++)
            {
                var CI = (ich < CIs.Count) ? CIs[ich] : null;
                var Txt = CI == null ? "" : Preprocess(LineOutputFormat.HTML, ich, CI.Text);
                Txt = Escape_Format(Txt);

                // Fills the bold-column lookup from Colorize_Column_Idxs the first time a row is
                // built, then keeps it.
                if (Colorize_Column_Idx_Dictionary == null)
                {
                    Colorize_Column_Idx_Dictionary = new Dictionary<int, bool>();
                    foreach (var idx in Colorize_Column_Idxs)
                        Colorize_Column_Idx_Dictionary[idx] = true;
                }
                var TDS = In_Table == 0 ? "td" : "th";
                SB.AA("<{0} ".i(TDS));
                if (CI != null)
                {
                    if (CI.Back_Color.HasValue)
                        SB.AA("bgcolor='{0}' ".i(CI.Back_Color.Value.TRcolor()));
                }
                SB.AA(">");
                if (CI != null && CI.Fore_Color.HasValue)
                    SB.AA("<FONT color='{0}'>".i(CI.Fore_Color.Value.TRcolor()));
                // Columns listed in Colorize_Column_Idxs are always bold. Header rows add one more
                // bold wrapper on top.
                if (Colorize_Column_Idx_Dictionary.ContainsKey(ich))
                    SB.AA("<b>");

                if (HTML_Bold)
                    SB.AA("<b>");
                SB.AA(Escape_Format(Txt));
                if (HTML_Bold)
                    SB.AA("</b>");
                
                if (Colorize_Column_Idx_Dictionary.ContainsKey(ich))
                    SB.AA("</b>");
                if (CI != null && CI.Fore_Color.HasValue)
                    SB.AA("</font>");
                SB.AA("</{0}>".i(TDS));
            }
            SB.AA("</tr>");
            return SB.ToString();
        }
        /// <summary>
        /// Text with HTML escapes is wrapped in small type.
        /// </summary>
        private string Escape_Format(string Ss)
        {
            if (!Ss.Has_HTML_Escapes())
                return Ss;
            return "<small>{0}</small>".i(Ss);
        }
        private void Write_Line(IList Tokens)
        {
            // Text rows are only stored here. They are written when Close runs Write_Text_Table.
            if (Line_Format == LineOutputFormat.Text)
                TT_Out.Add(new TextTable(Tokens));
            else
                Write_Line(To_Format_Line(Tokens));
        }
        private void Write_Line(string v) 
        {
            lock (this)
            {
                // The first line written in HTML is preceded by an empty line and the table
                // opening with the HTML_Border width.
                if (Line_Format == LineOutputFormat.HTML && !HTML_Table_Started_Output)
                {
                    Write_Line_INTERNAL("");
                    Write_Line_INTERNAL("<table border=" + HTML_Border.ToString() + ">");
                    HTML_Table_Started_Output = true;
                }
                Write_Line_INTERNAL(v);
            }
        }
        private void Write_Line_INTERNAL(string v)
        {
            lock (this)
            {
                // A StringBuilder destination takes priority over a writer.
                if (String_Builder != null)
                {
                    String_Builder.AppendLine(v);
                    return;
                }
                // With Auto_Flush set, every line is flushed as soon as it is written. With no
                // writer and no builder, the write throws.
                if (Writer != null)
                {
                    Writer.WriteLine(v);
                    if (Auto_Flush)
                        Writer.Flush();
                }
                else
                    throw new Exception("LineOutputFormatter.Writer is null. LOF:Constructor may not have been called!");
            }
        }
        
        /// <summary>
        /// Every buffered row must have the same cell count as the header, or an IO exception
        /// reports how many rows were checked. The widths of the text, once padded, are then
        /// written to the writer, which is closed, or else stored as String_Builder.
        /// </summary>
        private void Write_Text_Table()
        {
            var SB = new StringBuilder();

            // check for ragged edges
            for (int ir = 0; ir < TT_Out.Count; ir++)
                if (CH.Count != TT_Out[ir].Count)
                    throw new IO("Ragged edges found when writing out text table with {0} rows", ir + 1);
            var Col_Widths = CH.Count;

            var Max_Cell_Widths = new int[Col_Widths];
            for (int ic = 0; ic < Col_Widths; ic++)
            {
                // Each column is as wide as its longest cell, header included. A null cell counts
                // as width 0.
                Max_Cell_Widths[ic] = Math.Max(Max_Cell_Widths[ic], CH[ic].Length);
                foreach (var Row in TT_Out)
                    Max_Cell_Widths[ic] = Math.Max(Max_Cell_Widths[ic], Row[ic] == null ? 0 : Row[ic].Length);
            }

            Write_Table_Line(SB, Max_Cell_Widths, CH);

            // The separator line under the header uses one run of dashes per column, as wide as
            // that column.
            var Dash_Line = new TextTable();
            foreach (var Width in Max_Cell_Widths)
                Dash_Line.Write("-".RPT(Width));
            Write_Table_Line(SB, Max_Cell_Widths, Dash_Line);

            foreach (var Row in TT_Out)
                Write_Table_Line(SB, Max_Cell_Widths, Row);
            // With a header and no data rows, the table still shows the header, the dashes and a
            // "(no rows)" marker.
            if (TT_Out.Count == 0) // no rows written;
                SB.AppendLine("(no rows)");

            if (Writer != null)
            {
                Writer.Write(SB.ToString());
                Writer.Close();
            }
            else
                String_Builder = SB;
        }
        private int Max_Line_Length(TextTable Row, int ic)
        {
            int L = 0;
            foreach (var v in Regex.Split(Row[ic], "\n"))
                L = Math.Max(L, v.Length);
            return L;
        }
        private void Write_Table_Line(StringBuilder SB, int[] Max_Cell_Widths, TextTable Line)
        {
            for (int ib = 0; ib < Line.Count; ib++)
            {
                // The width is placed in the format item's alignment, so cells are right-aligned.
                // For example, "ab" in a column of width 5 becomes "   ab". Cells are separated by
                // single spaces.
                SB.AA("{0," + Max_Cell_Widths[ib] + "}", Line[ib]);
                if (ib != Line.Count - 1)
                    SB.AA(" ");
            }
            SB.AppendLine();
        }


        /// <summary>
        /// Text and optional colors for one HTML cell. Other formats use only Text.
        /// </summary>
        public class CellInfo
        {
            public Color? Fore_Color;
            public Color? Back_Color;
            public bool Bold;
            public string Text;
            public CellInfo() { }
        }

        public class CellList : List<CellInfo>
        {
            public CellList() { }
            /// <summary>
            /// Adds one uncolored cell for each string given.
            /// </summary>
            public void Add(params string[] Strings)
            {
                foreach (var v in Strings)
                    Add(new CellInfo() { Text = v });
            }
            /// <summary>
            /// Returns the new cell so the caller can set its colors after adding it.
            /// </summary>
            public CellInfo Add(string Format, params object[] Args)
            {
                var CI = new CellInfo() { Text = Format.J(Args) };
                Add(CI);
                return CI;
            }
        }
    }

    /// <summary>
    /// While active, writes every message raised by LoggerPage.LogStuff to one log file.
    /// </summary>
    public class CLoggers
    {
        public string Log_Directory;
        public string File_Prefix = "";
        public string Log_File { get; private set; }

        StreamWriter FL_Log_File;

        public CLoggers() { }

        /// <summary>
        /// Log_Directory must be set before this call. The file name is File_Prefix followed by the
        /// current time and ".log".
        /// </summary>
        public string Set_Logging()
        {
            if (string.IsNullOrEmpty(Log_Directory))
                throw new Exception("FL_Logger.Log_Directory cannot be null or empty.");
            MISC_Static_Functions.Create_Directory_Admin(Log_Directory);
            Log_File = Path.Combine(Log_Directory, File_Prefix + DateTime.Now.File_Safe_DateTimeStr() + ".log");
            FL_Log_File = File.CreateText(Log_File);
            // Subscribes before logging the path, so the path line is also the first entry in the
            // new file.
            LoggerPage.LogStuff += Logger_LogStuff;
            LoggerPage.writeLine("FL_Logger.Log_File: {0}", Log_File);
            return Log_File;
        }
        public void Close_Logger()
        {
            if (FL_Log_File == null)
                throw new Exception("FL_Logger.Close_Logger: FL_Log_File is null!");
            // Unsubscribes before closing the file, so no message handler writes to a closed
            // stream. It throws if Set_Logging has not opened a file.
            LoggerPage.LogStuff -= Logger_LogStuff;
            FL_Log_File.Close();
            FL_Log_File.Dispose();
            FL_Log_File = null;
        }

        private void Logger_LogStuff(object sender, LogMsgs e)
        {
            // Each entry holds the timestamp and the level padded to eight characters, both in
            // brackets, followed by the message.
            FL_Log_File.WriteLine("[{0}][{1,-8}] {2}", e.Timestamp, e.Level, e.Message);
        }
    }
}
