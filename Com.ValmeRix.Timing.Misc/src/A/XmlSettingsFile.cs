/*
 * Keeps one T in Data and moves it to and from XML through a private XmlFileSerializer whose
 * Default_Filename and TypeName surface as Filename and TypeName. Load turns a missing file into a
 * new T while Read throws; both replace Data.
 */
namespace A
{
	public class XmlSettingsFile<T> : ISettingsFile
	{
		private XmlFileSerializer<T> serializer = new XmlFileSerializer<T>();

		private T data;

		public virtual T Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		public string Filename
		{
			get
			{
				return serializer.Default_Filename;
			}
			set
			{
				serializer.Default_Filename = value;
			}
		}

		public string TypeName
		{
			get
			{
				return serializer.TypeName;
			}
			set
			{
				serializer.TypeName = value;
			}
		}

		public XmlSettingsFile()
		{
		}

		public XmlSettingsFile(string filename)
		{
			Filename = filename;
		}

		public XmlSettingsFile(string filename, string typeName)
		{
			Filename = filename;
			TypeName = typeName;
		}

		public void Load()
		{
			Load(null);
		}

		public void Load(string filename)
		{
			Data = serializer.Load(filename);
		}

		public void Load(bool ignoreRestoreError)
		{
			// The flag stays set on the serializer for later Load and Read calls.
			serializer.Ignore_Restore_Error = ignoreRestoreError;
			Load();
		}

		public void Load(string filename, bool ignoreRestoreError)
		{
			serializer.Ignore_Restore_Error = ignoreRestoreError;
			Load(filename);
		}

		public void Save()
		{
			Save(Filename);
		}

		public virtual void Save(string filename)
		{
			serializer.Save(Data, filename);
		}

		public void Read()
		{
			Read(null);
		}

		public void Read(string filename)
		{
			Data = serializer.Read(filename);
		}

		public T LoadCopy()
		{
			// Reads a separate T from Filename without touching Data.
			return serializer.Load();
		}
	}
}
