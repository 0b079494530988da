using A;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// How a file is read: AutoDecrypt decrypts it unless it is plain XML that the class accepts,
    /// Plain reads it as plain XML.
    /// </summary>
    public enum EncryptionMode
    {
        AutoDecrypt,
        Plain,
        // The Si5332 family's name for a project of unknown source: read as AutoDecrypt does.
        Unknown = AutoDecrypt,
        // The FOTF tool's restore with no options: read as AutoDecrypt does.
        None = AutoDecrypt,
        // The Si5332 burn tool's restore level (FileRestoreLevel.Essential): the project read as AutoDecrypt does.
        Essential = AutoDecrypt,
    }

    public partial class XmlSerializableClass<T>
    {
        static compression_mode To_Compression_Mode(EncryptionMode mode)
        {
            return mode == EncryptionMode.Plain ? compression_mode.no_compress : compression_mode.auto;
        }

        public static T Load(string Filename, EncryptionMode mode) { return Restore(Filename, To_Compression_Mode(mode)); }
        public static T Load(Stream Stream, EncryptionMode mode) { return Restore(Stream, To_Compression_Mode(mode)); }

        /// <summary>The file's XML text, decrypted where it is encrypted.</summary>
        public static string Load_Xml_Text(string Filename) { return Restore_XML(Filename); }
        public static string Load_Object_From_XML_File(string Filename) { return Restore_XML(Filename); }
    }

    /// <summary>
    /// A file that records who wrote it and when; its readers get Post_Deserialize once it is read.
    /// </summary>
    [Serializable]
    public class ExportData<T> : XmlSerializableClass<T>, ICreator_Stamped where T : XmlSerializableClass
    {
        public string Creator { get; set; }
        public DateTime Timestamp { get; set; }

        protected override void Pre_Save_Hook()
        {
            base.Pre_Save_Hook();
            AssemblyName program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
            Creator = program.Name + " " + program.Version;
            Timestamp = DateTime.Now;
        }

        protected internal override void Post_Deserialization_Hook()
        {
            base.Post_Deserialization_Hook();
            Post_Deserialize();
        }

        protected virtual void Post_Deserialize() { }

        public string To_Unencrypted_XML() { return Save_To_String(); }

        /// <summary>The XML of a T read back and written again, in the form this class writes.</summary>
        public static string Export_Object(string xml)
        {
            var helper = Get_Helper();
            return helper.Save_To_String(helper.Restore_From_String(xml));
        }

        public static string Normalize_Xml_Text(string xml) { return Export_Object(xml); }
    }

    /// <summary>
    /// An ExportData that records the format version it was written in.
    /// </summary>
    [Serializable]
    public class VersionedExportData<T> : ExportData<T>, IVersioned_Document where T : XmlSerializableClass
    {
        [XmlAttribute]
        public int Version { get; set; }

        /// <summary>The version that this program writes.</summary>
        public virtual int Current_Version { get { return 1; } }

        [XmlIgnore]
        public bool Is_Current_Version { get { return Version == Current_Version; } }

        protected override void Pre_Save_Hook()
        {
            base.Pre_Save_Hook();
            Version = Current_Version;
        }
    }
}
