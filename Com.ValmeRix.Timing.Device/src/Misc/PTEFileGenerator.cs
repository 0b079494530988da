/*
 * PTEFileGenerator builds a text file in one shared StringBuilder and prefixes its comment lines
 * with "[PTE_Comment] ". Create runs the header, metadata, programming and debug steps in that
 * order. Subclasses register debug sections through Add_Debug_Section. At the end Create writes an
 * index of those sections as comments, then appends each section's text between two ";label"
 * lines. Contents and Save need Create to have written something first.
 */
using ITable = A.SiTable;
using LineBuilder = Com.ValmeRix.Timing.Misc.LineBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
namespace Com.ValmeRix.Timing.Device.Misc
{
    public abstract class PTEFileGenerator
    {
        /// <summary>
        /// Shared by every Add_ method; nothing here clears it, so calling Create again appends a
        /// second copy.
        /// </summary>
        protected readonly StringBuilder SB = new StringBuilder();

        public string Contents
        {
            get
            {
                // Throws both before Create and when Create wrote nothing.
                if (!has_text) { throw new Exception("Nothing has been created yet."); }

                return SB.ToString();
            }
        }

        protected abstract class Section
        {
            public string Label;
            public string Description;
        }

        private class DebugSection : Section
        {
            public string Text;
        }

        /// <summary>
        /// Filled by Add_Debug_Section and read only at the end of Create.
        /// </summary>
        private readonly List<DebugSection> Debug_Sections = new List<DebugSection>();

        protected abstract void Ready_Design();

        private bool has_text { get { return SB.Length != 0; } }

        public void Create()
        {
            Add_Header();
            Add_Metadata();
            Add_Programming();
            Add_Debug();

            // Debug info
            if (Debug_Sections.Any())
            {
                SB.AppendLine();

                Add_Comment("PTE File Contents:");
                Add_Comment("");
                Add_Comment($"There are {Debug_Sections.Count} Debug sections in this file");
                Add_Comment("");

                // Section bodies go into tmp so that the whole index comes before any body. With
                // sections A and B, the output is two index comments, then ";A", A's text, ";A",
                // then the same for B.
                var tmp = new StringBuilder();

                // List headers in main body and append contents with headers
                foreach (var item in Debug_Sections)
                {
                    Add_Comment($"[PTE_Comment] {item.Label} - {item.Description}");

                    tmp.AppendLine();
                    tmp.AppendLine(";" + item.Label);
                    tmp.AppendLine(item.Text);
                    tmp.AppendLine(";" + item.Label);
                }

                Add_Comment("");
                Add_Comment("-----------------------------------");
                Add_Comment("Contents of Debug Sections below:");
                Add_Comment("-----------------------------------");

                // Append contents to the end
                SB.Append(tmp);
            }
        }

        public void Save(string filename)
        {
            File.WriteAllText(filename, Contents);
        }

        protected void Add_Comment(string fmt, params object[] args)
        {
            // Every comment line gets the same prefix, so comment lines can be told apart from
            // data lines.
            SB.AppendLine("[PTE_Comment] " + fmt.S(args));
        }

        protected void Add_Debug_Section(string label, string description, string text)
        {
            Debug_Sections.Add(new DebugSection() { Label = label, Description = description, Text = text });
        }

        protected string Comment_Text(string text)
        {
            var sb = new LineBuilder();
            // The split uses Environment.NewLine, so text with other line endings stays on one
            // prefixed line.
            foreach (var line in System.Text.RegularExpressions.Regex.Split(text, Environment.NewLine))
            {
                sb.AddLine("[PTE_Comment] {0}", line);
            }

            return sb.ToString();
        }

        protected void Add_Debug_Section(string label, string description, ITable table)
        {
            // The table is stored as tab-separated text.
            Add_Debug_Section(label, description, table.To_String(ITable.OutputFormat.Tab));
        }

        protected virtual void Add_Metadata()
        {
            var items = Define_Metadata();
            // The block is written only when there are items; each "Label: Value" line is written
            // without the comment prefix, between the [MetaData] markers.
            if (items.Any())
            {
                SB.AppendLine();

                Add_Comment("[MetaData]");

                foreach (var item in items)
                {
                    SB.AppendLine($"{item.Label}: {item.Value}");
                }

                Add_Comment("[/MetaData]");
            }
        }

        public class MetaDataItem
        {
            public string Label;
            public string Value;

            public MetaDataItem() { }
            public MetaDataItem(string label, object value)
            {
                // A null value stays null and shows up as empty text in the metadata line.
                this.Label = label; Value = value == null ? null : value.ToString();
            }
        }

        protected virtual IEnumerable<MetaDataItem> Define_Metadata()
        {
            // By default there are no items, so Add_Metadata writes nothing.
            return Enumerable.Empty<MetaDataItem>();
        }

        protected abstract void Add_Header();
        protected abstract void Add_Programming();
        protected abstract void Add_Debug();

        protected PTEFileGenerator()
        {
        }
    }
}
