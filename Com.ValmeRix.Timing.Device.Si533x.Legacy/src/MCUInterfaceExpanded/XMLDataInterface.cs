/*
 * Reads a chipConfig document, either as plain XML or as TripleDES-encrypted XML, into the
 * instance field ccon with XmlSerializer. GetRegisterMap then picks one chip's register settings
 * out of that document. One of the Load methods must run before GetRegisterMap, because ccon stays
 * null until then. HashedArrayList holds the result so that settings can be fetched both by
 * lowercased name and in document order. Bytes reads an entire file or stream into memory for
 * decryption.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections;

using Com.ValmeRix.Timing.Device.Tracking;
using Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded
{
    public class XMLDataInterface
	{
		private static string xmlPath;
		private static string fileName;
		private chipConfig ccon;

		public XMLDataInterface()
		{
		}
		public void LoadUnencryptedXMLDataFromStream(Stream fileStream)
		{
			ccon = new chipConfig();
			XmlReader xReader = XmlReader.Create(fileStream);
			XmlSerializer ser = new XmlSerializer(typeof(chipConfig));
			try
			{
				ccon = (chipConfig)ser.Deserialize(xReader);
				fileStream.Close();
			}
			catch(System.Exception ex)
			{
				// Any failure is rethrown as a plain Exception whose message joins the original
				// message and the inner exception text with a newline, so the original exception
				// type is not kept.
				throw new System.Exception(ex.Message + "\n" + ex.InnerException);
			}
		}
		public void LoadUnencryptedXMLDataFromFile(string fileName)
		{
			StreamReader sr = new StreamReader(fileName);
			ccon = new chipConfig();
			XmlReader xReader = XmlReader.Create(sr);
			XmlSerializer ser = new XmlSerializer(typeof(chipConfig));
			try
			{
				ccon = (chipConfig)ser.Deserialize(xReader);
				xReader.Close();
			}
			catch(System.Exception ex)
			{
				throw new System.Exception(ex.Message + "\n" + ex.InnerException);
			}
		}
		public void LoadXMLDataFromStream(Stream fileStream)
		{
			Symmetric sym = new Symmetric(Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary.Symmetric.Provider.TripleDES, true);
			Data key = new Data("ENCRYPTION_KEY_PLACEHOLDER");

			Bytes bytes = new Bytes();
			// Bytes.open reads the stream whole and then closes it, so the stream must report a
			// Length.
			bytes.open(fileStream);

			Data edata = new Data(bytes.bytes);
			// The decrypted data is turned into a string and read as XML text for the serializer.
			XmlReader xReader = XmlReader.Create(new StringReader(sym.Decrypt(edata, key).ToString()));
			XmlSerializer ser = new XmlSerializer(typeof(chipConfig));
			try
			{
				ccon = (chipConfig)ser.Deserialize(xReader);
				xReader.Close();
			}
			catch(System.Exception ex)
			{
				throw new System.Exception(ex.Message + "\n" + ex.InnerException);
			}

		}
		public void LoadXMLDataFromFile(string fileName)
		{
			Symmetric sym = new Symmetric(Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary.Symmetric.Provider.TripleDES, true);
			Data key = new Data("ENCRYPTION_KEY_PLACEHOLDER");

			Bytes b = new Bytes();
			b.open(fileName);

			Data edata = new Data(b.bytes);
			XmlReader xReader = XmlReader.Create(new StringReader(sym.Decrypt(edata, key).ToString()));
			XmlSerializer ser = new XmlSerializer(typeof(chipConfig));
			try
			{
				ccon = (chipConfig)ser.Deserialize(xReader);
				xReader.Close();
			}
			catch(System.Exception ex)
			{
				throw new System.Exception(ex.Message + "\n" + ex.InnerException);
			}
		}
		public HashedArrayList GetRegisterMap(string chipType)
		{
			HashedArrayList registerNames = new HashedArrayList();
			// Chip names are compared without regard to case. The first matching group with a
			// non-empty regMap is returned, and if no group matches, the map comes back empty.
			for(int i = 0; i < ccon.group.Length; i++)
			{
				if(ccon.group[i].chip.ToString().ToLower() == chipType.ToLower())
				{
					if(ccon.group[i].regMap.Length != 0)
					{
						// Keys are lowercased names and a duplicate keeps its first setting, so
						// "PLL" followed by "pll" stores only the first one.
						foreach(chipConfigGroupSetting cps in ccon.group[i].regMap)
							if(!registerNames.ContainsKey(cps.name.ToLower()))
								registerNames.Add(cps.name.ToLower(), cps);
						return registerNames;
					}
				}
			}
			return registerNames;
		}
	}//class XMLDataInterface

	public class HashedArrayList
	{
		private Hashtable htable;
		private ArrayList keys;
		public HashedArrayList()
		{
			htable = new Hashtable();
			keys = new ArrayList();
		}

		public void Add(object key, object val)
		{
			// Hashtable.Add throws on a duplicate key before keys is touched, so the table and the
			// ordered key list stay in step.
			htable.Add(key, val);
			keys.Add(key);
		}
		public int Count
		{
			get{return keys.Count;}
		}
		public object GetKeybyIndex(int index)
		{
			return keys[index];
		}
		public object GetValueByKey(object key)
		{
			return htable[key];
		}
		/// <summary>
		/// Index order is insertion order: the index is looked up in keys, and then its value is
		/// looked up in the table.
		/// </summary>
		public object GetValueByIndex(int index)
		{
			return htable[keys[index]];
		}
		public bool ContainsKey(object key)
		{
			return htable.ContainsKey(key);
		}
	}

	[Serializable]
	public  class Bytes
	{
		private byte[] m_bytes;

		public Bytes()
		{
		}

		/// <summary>property, bytes of file</summary>
		public byte[] bytes
		{
			// get-property: return byte array
			get
			{
				return m_bytes;
			}
			// set-property: set byte array
			set
			{
				m_bytes = value;
			}
		}


		/// <summary>open binaryn file</summary>
		public void open( string pathname )
		{
			// Open file for reading
			System.IO.FileStream fs = null;
			try
			{
				// FileMode.Open requires the file to exist, and the whole file is read into one
				// buffer sized from its length.
				fs  = new System.IO.FileStream(pathname, System.IO.FileMode.Open);
				// read entire file into buffer
				m_bytes = new byte[fs.Length];
				fs.Read(m_bytes, 0, (int)fs.Length);
			}
			finally
			{
				// close file reader
				if (fs != null)
					fs.Close();
			}
		}//open()
		public void open( System.IO.Stream fs )
		{
			try
			{
				// read entire stream into buffer
				m_bytes = new byte[fs.Length];
				// The caller's stream is closed afterwards, even on failure.
				int r = fs.Read(m_bytes, 0, (int)fs.Length);
			}
			finally
			{
				// close file reader
				if (fs != null)
					fs.Close();
			}
		}//open()


		/// <summary>save as binary file</summary>
		public void save( string pathname )
		{                            
			// Create file for writing
			System.IO.FileStream fs = null;
			try
			{
				// FileMode.Create replaces any existing file with the current byte array.
				fs = new System.IO.FileStream(pathname, System.IO.FileMode.Create); 
				fs.Write(m_bytes, 0, m_bytes.Length);
			}
			finally
			{
				// close file stream
				if (fs != null)
					fs.Close();
			}
		}//save()

    }//class Bytes
}
