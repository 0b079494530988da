/*
 * Holds an ordered set of overrides tied to one design and supports adding, replacing, removing,
 * cloning, comparing, checksumming and moving them to and from CSV rows. Entries are matched by
 * Name. Add_Or_Update removes the first match and appends the new entry, while Import changes the
 * Value of an existing match in place. Design is skipped by XML serialization, so Post_Deserialize
 * has to set it again on the list and every override before the name lookups in Add_Or_Update_Var
 * and Add_Or_Update_Setting can use it.
 */
using ConsoleTablePrinter = A.SiTable;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using FlexCel.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Numerics;
using Newtonsoft.Json;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.IO;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    [Serializable]
    public class PyOverrideList : SerializableCollection<PyOverride>, System.ICloneable
    {
        /// <summary>
        /// Tallies one Import call. It gets one warning per row that was skipped or failed, and
        /// Num_Added_Or_Updated is the sum of both counts.
        /// </summary>
        public class ImportResult
        {
            public int Num_Added = 0;
            public int Num_Updated = 0;
            public readonly List<string> Warnings = new List<string>();
            public int Num_Warnings { get { return Warnings.Count; } }
            public int Num_Added_Or_Updated { get { return Num_Added +Num_Updated; } }
        }

        public PyOverrideList()
        {

        }
        public PyOverrideList(IPySingleDeviceDesignWithPlan design)
        {
            Design = design;
        }
        [XmlIgnore]
        public IPySingleDeviceDesignWithPlan Design { get; private set; }
        /// <summary>
        /// If the Individual_Override_List contains a ZalvoLix Override, return True
        /// </summary>
        public bool Has_ZalvoLix_Override { get { return this.Any(po => po.Py_Bank == PyBank.ZalvoLix); } }
        public void Add_Or_Update(string name, string svalue)
        {
            Add_Or_Update(new PyOverride(Design, name, svalue));
        }
        public void Add_Or_Update_Var(string variable_name, object value)
        {
            // The variable's type and bank come from the design's variable map, so an unknown name
            // throws before the list is touched.
            PyVariableMap.VariableInfo vi = Design.Py_Var_Map.Find(variable_name);
            if (vi == null) { throw new ArgumentException("Unknown PyDevice Variable: " + variable_name + ""); }
            Add_Or_Update_Var(vi.Type, variable_name, value, vi.Bank);
        }
        public void Add_Or_Update_Var(PyVariableType type, string variable_name, object value, PyBank bank)
        {
            PyOverride override_var = new PyOverride() { Design = Design, Category = PyOverrideCategory.PyVariable, Name = variable_name, Py_Type = type, Py_Bank = bank };
            override_var.Value = value;
            Add_Or_Update(override_var);
        }
        public void Add_Or_Update_Setting(string setting_name, ulong value)
        {
            IRegmapSetting setting = Design.Reg_Map.Find_By_Engineering_Name(setting_name);
            if (setting == null) { throw new ArgumentException("Unknown DUT Setting: " + setting_name + ""); }
            // The override's bank is taken from the setting's NVM_Type in the register map.
            PyOverride override_var = new PyOverride() { Design = Design, Category = PyOverrideCategory.DUTSetting, Name = setting_name, DUT_Setting_Bank = setting.NVM_Type, DUT_Setting_Value = value };
            override_var.Value = value;
            Add_Or_Update(override_var);
        }
        public void Add_Or_Update(PyOverride overr)
        {
            // remove if exists
            bool b = Remove(overr.Name);
            Add(overr);
        }
        public bool Remove(string setting_or_variable_name)
        {
            // Names match only on exact, case-sensitive string equality.
            PyOverride p = this.FirstOrDefault(po => po.Name == setting_or_variable_name);
            if (p != null)
            {
                base.Remove(p);
                return true;
            }
            return false;
        }
        object System.ICloneable.Clone()
        {
            return Clone();
        }
        public PyOverrideList Clone()
        {
            // The copy keeps the same Design reference, and each override is copied through its
            // own Clone.
            PyOverrideList result = new PyOverrideList(this.Design);
            foreach (PyOverride po in this)
            {
                result.Add(po.Clone());
            }
            return result;

        }

        public bool IsEqual(PyOverrideList other)
        {
            // Comparison is by position, so the same overrides in a different order compare as
            // unequal.
            if (other == null || other.Count != this.Count) { return false; }
            for (int i = 0; i < this.Count; i++)
            {
                if (!other[i].Equals(this[i])) { return false; }
            }
            return true;
        }
        /// <summary>
        /// Convert the List of Overrides to a table
        /// </summary>
        /// <returns></returns>
        public ConsoleTablePrinter As_Table()
        {
            return PyDesignUtils.Overrides_Table(Design, this);
        }
        /// <summary>
        /// returns a check-sum of the override names and values
        /// </summary>
        /// <returns></returns>
        public string Checksum()
        {
            // Entries are joined in list order, so reordering changes the checksum. For example,
            // name A with value 5 adds "A|5", and a null value adds "A|NULL".
            StringBuilder sb = new StringBuilder();
            foreach (PyOverride po in this)
            {
                string str = po.Value == null ? "NULL" : po.Value.ToString();
                string s = po.Name + "|" + str;
                sb.Append(s);
            }
            return sb.Checksum();
        }
     


        public ImportResult Import_CSV(string filename)
        {
            // Every row is read and the reader disposed before any import starts.
            List<IList<string>> vals = new List<IList<string>>();
            using (CSVDocumentReader reader = new CSVDocumentReader(LineOutputFormat.Windows, filename))
            {
                CSVDocumentReader.Row row;
                while ((row = reader.Next()) != null)
                {
                    vals.Add(row.Vals);
                }
            }
            return Import(vals);
        }
        public ImportResult Import(IEnumerable<IList<string>> rows)
        {
            ImportResult ir = new ImportResult();
            int rownum = 0;
            foreach (IList<string> vals in rows)
            {
                rownum++;
                // Empty rows are skipped silently, but rownum has already advanced, so warning row
                // numbers still match the file.
                if (vals.Count == 0) { continue; }
                // A row is a comment when its first cell starts with optional whitespace or
                // asterisks followed by '#', as in "  # note" or "*#x".
                if (Regex.IsMatch(vals[0], "^[\\s*]*#"))
                {
                    // comment. Skip
                    continue;
                }
                // Columns after the second are ignored, although they are still shown in the
                // warning prefix.
                string prefix = string.Format("Row #{0} [{1}]: ", rownum, LinqToCSV.Join(vals, "; "));
                if (vals.Count < 2)
                {
                    ir.Warnings.Add(prefix + "Expected 2 columns per row, i.e. name|value : skipped this row");
                    continue;
                }
                string name = vals[0];
                string value = vals[1];
                try
                {
                    // check if already exists
                    PyOverride po = new PyOverride(Design, name, value);
                    // The match uses the parsed override's Name. An existing entry keeps its
                    // position and other fields, and only its Value is replaced.
                    PyOverride p = this.FirstOrDefault(existing => existing.Name == po.Name);
                    if (p != null)
                    {
                        // update the value
                        p.Value = po.Value;
                        ir.Num_Updated++;
                    }
                    else
                    {
                        this.Add(po);
                        ir.Num_Added++;
                    }
                }
                catch (Exception ee)
                {
                    ir.Warnings.Add(prefix + ee.Message);
                }
            }
            return ir;
        }
        public void Export(string csv_filename)
        {
            CSVDocumentWriter writer = CSVDocumentWriter.Create(csv_filename);
            // The writer is closed in finally, so the file is released even if a write fails.
            try
            {
                foreach (PyOverride po in this)
                {
                    writer.WriteItems(po.Name, po.Value.ToString());
                }
                writer.Flush();
            }
            finally
            {
                writer.Close();
            }
        }
        /// <summary>
        /// Called after the PyDevice has been constructed from db
        /// </summary>
        /// <param name="design"></param>
        public void Post_Deserialize(IPySingleDeviceDesignWithPlan design)
        {
            // The design must be set on each override as well as on the list, because both skip it
            // during XML serialization.
            Design = design; // it's XMLIgnore
            foreach (PyOverride po in this)
            {
                po.Design = design; // it's also XMLIgnore
            }
        }

        public bool Has_Value(string name, object value)
        {
            var ov= this.FirstOrDefault(po=> po.Name == name);
            if (ov == null || ov.Value == null) { return false; }
            // The dynamic cast makes the Value_Equals overload be picked at run time from the
            // argument's actual type. A missing name or a null stored value gives false before the
            // comparison is reached.
            return ov.Value_Equals((dynamic)value);
        }
    }
}
