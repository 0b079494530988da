using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

namespace Com.ValmeRix.Timing.Lab.Project
{
    /// <summary>
    /// An element of a lab project that writes itself into the generated script. Its values are
    /// kept by key; a key the string table leaves blank falls back to the property's own name.
    /// </summary>
    [Serializable]
    public abstract class LabProjectItem : INotifyPropertyChanged
    {
        [NonSerialized]
        Dictionary<string, object> values;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        Dictionary<string, object> Values
        {
            get { return values ?? (values = new Dictionary<string, object>()); }
        }

        static string Store_Key(string key, string property)
        {
            return string.IsNullOrEmpty(key) ? property ?? "" : key;
        }

        protected object GetValue(string key, [CallerMemberName] string property = null)
        {
            object value;
            Values.TryGetValue(Store_Key(key, property), out value);
            return value;
        }

        protected void SetValue(string key, object value, [CallerMemberName] string property = null)
        {
            key = Store_Key(key, property);
            Values[key] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));
        }

        protected T SLZ<T>(string key)
        {
            object value = GetValue(key, key);
            return value is T ? (T)value : default(T);
        }

        protected void TLZ<T>(string key, T value)
        {
            SetValue(key, value, key);
        }

        protected void OLZ<T>(string key, T value)
        {
            SetValue(key, value, key);
        }

        /// <summary>
        ///  Writes this item to the script
        /// </summary>
        public abstract void Write_Script(LabProjectScriptWriter writer);
    }

    /// <summary>
    /// Collects the lines of the script generated from a lab project, indenting each block level by
    /// four spaces. Lines are built with Write and ended with WriteLine.
    /// </summary>
    public class LabProjectScriptWriter
    {
        public enum DHK { WZ, ZZ }

        readonly StringBuilder text = new StringBuilder();
        readonly StringBuilder line = new StringBuilder();

        public LabProjectScriptWriter(LabProject project, DHK mode, string name)
        {
            AZ = project;
            Mode = mode;
            Name = name;
        }

        /// <summary>The project being written.</summary>
        public LabProject AZ { get; private set; }
        public DHK Mode { get; private set; }
        public string Name { get; private set; }
        public int Indent { get; set; }

        /// <summary>The script written so far.</summary>
        public string GZ
        {
            get { return text.ToString(); }
        }

        static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        public void Write(string format, params object[] args)
        {
            line.Append(Format(format, args));
        }

        public void WriteLine(string format, params object[] args)
        {
            Write(format, args);
            text.Append(' ', 4 * Indent).Append(line).Append('\n');
            line.Clear();
        }

        public void IZ(string format, params object[] args)
        {
            WriteLine(format, args);
        }

        public void IZ()
        {
            WriteLine("");
        }

        /// <summary>Writes each item of a project section in order.</summary>
        public void BZ<T>(IEnumerable<T> items) where T : LabProjectItem
        {
            foreach (T item in items)
                item.Write_Script(this);
        }
    }

    public class QHK : LabProjectScriptWriter
    {
        public QHK(LabProject project, DHK mode, string name) : base(project, mode, name)
        {
        }
    }
}
