using System;
using System.IO;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// One object kept in an XML file: Read loads it, Write saves it.
    /// </summary>
    public class SimpleObjectXMLDatabase<T> where T : new()
    {
        public readonly String File_Path;
        readonly Boolean New_If_Missing;
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(T));

        /// <param name="new_if_missing">Read gives a new T when the file isn't there yet.</param>
        public SimpleObjectXMLDatabase(String file_path, Boolean new_if_missing)
        {
            File_Path = file_path;
            New_If_Missing = new_if_missing;
        }

        public T Read()
        {
            if (New_If_Missing && !File.Exists(File_Path))
                return new T();
            using (var stream = File.OpenRead(File_Path))
                return (T)Serializer.Deserialize(stream);
        }

        public void Write(T obj)
        {
            using (var stream = File.Create(File_Path))
                Serializer.Serialize(stream, obj);
        }
    }
}
