using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	/// <summary>
	/// Summary description for XMLDataInterface.
	/// </summary>
	public class XMLDataInterface
	{
		// private string for the encryption key
		private static string g_encryptionKey;
		/// <summary>
		/// Null until one of the Load methods succeeds, and GetRegisterMap depends on it.
		/// </summary>
		private chipConfig _chipconfig;

		/// <summary>
		/// Creates a new XMLDataInterface class.
		/// </summary>
		public XMLDataInterface()
		{
		}

		#region public methods

		/// <summary>
		/// For debugging, don't use this.  This method reads unencrypted data from 
		/// a stream
		/// </summary>
		/// <param name="fileStream"> A stream to read from</param>
		public void LoadUnencryptedXMLDataFromStream(Stream fileStream)
		{
			_chipconfig = new chipConfig();
			XmlReader reader = XmlReader.Create(fileStream);
			XmlSerializer xs = new XmlSerializer(typeof(chipConfig));

			try 
			{
				_chipconfig = (chipConfig)xs.Deserialize(reader);
				// The stream is closed only on success. After a failure the caller must close it.
				fileStream.Close();
			}
			catch (System.Exception e)
			{
				// The original exception is flattened into the message, and its type and stack are
				// lost.
				throw new System.Exception(e.Message + ".  Inner Exception is: " + e.InnerException);				
			}
		}

		
		/// <summary>
		/// For debugging, don't use this.  This method reads unencrypted data from 
		/// a file.
		/// </summary>
		public void LoadUnencryptedXMLDataFromFile(string fileName)
		{
			// The reader is only closed on success, so a parse error leaves the file open.
			TextReader tr = new StreamReader(fileName);

			_chipconfig = new chipConfig();
			XmlReader reader = XmlReader.Create(tr);
			XmlSerializer xs = new XmlSerializer(typeof(chipConfig));

			try 
			{
				_chipconfig = (chipConfig)xs.Deserialize(reader);
				reader.Close();
			}
			catch (System.Exception e)
			{
				throw new System.Exception(e.Message + ".  Inner Exception is: " + e.InnerException);				
			}
		}


	    /// <summary>
	    /// Returns the non-hidden settings of the first group matching chipType, case-insensitive,
	    /// keyed by lower-case name. An unknown chip gives an empty list.
	    /// </summary>
	    public HashedArrayList GetRegisterMap(string chipType)
		{
			HashedArrayList registerIndependantList = new HashedArrayList();
			bool correctChip = false;

			// enumerate over the chips
			for (int i = 0; i < _chipconfig.group.Length; i++)
			{
				// is this it?
				correctChip = _chipconfig.group[i].chip.ToString().ToLower() == chipType.ToLower();

				// if so, get the register settings
				if (correctChip)
				{
					// A matching group with an empty regMap is skipped and the search goes on. A
					// null regMap throws.
					if (_chipconfig.group[i].regMap.Length != 0)
					{
						chipConfigGroupSetting[] dcoList = _chipconfig.group[i].regMap; 
						for (int j = 0; j < dcoList.Length;j++)
						{
							if (!dcoList[j].hidden) 
							{
								// Duplicate lower-case names go to HashedArrayList.Add, and its
								// handling of them decides the result.
								registerIndependantList.Add(dcoList[j].name.ToLower(),dcoList[j]);
							}
						}
						// Stops after the first matching group that has settings.
						break;
					}

				}
			}

			return registerIndependantList;
			
		}

		#endregion public methods
		
	}
}
