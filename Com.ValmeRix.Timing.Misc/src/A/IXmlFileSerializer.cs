/*
 * Contract that XmlFileSerializer implements: save T to a named file, the default file or a
 * stream, read it back with an optional ReadMode, plus naming and Ignore_Restore_Error settings.
 */
using System.IO;

namespace A
{
	public interface IXmlFileSerializer<T>
	{
		string Default_Filename
		{
			get;
			set;
		}

		string TypeName
		{
			get;
			set;
		}

		void Save(T value, string filename);
		void Save(T value);
		void Save(T value, Stream stream);
		T Read(string filename);
		T Read();
		T Read(string filename, ReadMode mode);
		T Read(ReadMode mode);
		T Read(Stream stream);
		T Read(Stream stream, ReadMode mode);
		bool Ignore_Restore_Error
		{
			get;
			set;
		}
	}
}
