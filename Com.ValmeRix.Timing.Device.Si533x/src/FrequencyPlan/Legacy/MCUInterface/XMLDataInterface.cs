using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
    using Symmetric = Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary.Symmetric;
    using Data = Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary.Data;

    /// <summary>
    /// Holds one deserialized chipConfig and serves register maps from it. GetRegisterMap needs one
    /// of the Load methods to have succeeded first.
    /// </summary>
    public class XMLDataInterface
    {
        private chipConfig config;
        private static string str;


        public XMLDataInterface()
        {
            
        }

        // Load from an unencrypted XML configuration file
        public void LoadUnencryptedXMLDataFromStream(Stream fileStream)
        {
            // Deserialize the stream into the config
            config = new chipConfig();

            // The reader wraps the caller's stream, which is closed only when deserialization
            // succeeds.
            XmlReader xReader = XmlReader.Create(fileStream);

            // Create the serializer type
            XmlSerializer xSerializer = new XmlSerializer(typeof(chipConfig));

            // An error rethrows as a plain Exception whose message combines the outer message with
            // the inner exception text. The original type and stack are not kept.
            try
            {
                // Deserialize the data
                // NOTE: This will throw an exception if items in the XML file don't have the expected
                // name or are in a different order.
                config = (chipConfig)xSerializer.Deserialize(xReader);
                // This closes the caller's stream, so it cannot be reused after loading.
                fileStream.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ". " + ex.InnerException);
            }
        }

        /// <summary>
        /// Load from an unencrypted XML configuration file
        /// </summary>
        /// <param name="fileName"></param>
        public   void LoadUnencryptedXMLDataFromFile(string fileName)
        {
            // Deserialize the file into the config
            StreamReader file = new StreamReader(fileName);
            // If deserialization throws, config is left as this empty instance rather than the
            // previous one.
            config = new chipConfig();

            // Create the reader and serializer
            XmlReader xReader = XmlReader.Create(file);

            // Create the serializer type
            XmlSerializer xSerializer = new XmlSerializer(typeof(chipConfig));

            // The file handle is released only on this success path.
            try
            {
                // Deserialize the data
                // NOTE: This will throw an exception if items in the XML file don't have the expected
                // name or are in a different order.
                config = (chipConfig)xSerializer.Deserialize(xReader);
                // Closing the reader also closes the underlying StreamReader and file.
                xReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ". " + ex.InnerException);
            }
        }

        public void LoadXMLDataFromStream(Stream fileStream)
        {
            Symmetric sym = new Symmetric(Com.ValmeRix.Timing.Device.Si533x.Legacy.EncryptionClassLibrary.Symmetric.Provider.TripleDES, true);
            Data key = new Data("ENCRYPTION_KEY_PLACEHOLDER");

            Bytes bytes = new Bytes();
            bytes.open(fileStream);

            Data edata = new Data(bytes.bytes);
            XmlReader xReader = XmlReader.Create(new StringReader(sym.Decrypt(edata, key).ToString()));
            XmlSerializer ser = new XmlSerializer(typeof(chipConfig));
            try
            {
                config = (chipConfig)ser.Deserialize(xReader);
                xReader.Close();
            }
            catch (System.Exception ex)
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
                config = (chipConfig)ser.Deserialize(xReader);
                xReader.Close();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message + "\n" + ex.InnerException);
            }
        }

        /// <summary>
        /// This function is used to get the register Map related to the chip Type 
        /// </summary>
        /// <param name="chipType"></param>
        /// <returns></returns>

        public Com.ValmeRix.TFC.Utils.Collections.HashedArrayList GetRegisterMap(string chipType)
        {
            // Keys are lowercased register names, so lookups must use lowercase names.
            Com.ValmeRix.TFC.Utils.Collections.HashedArrayList arrList = new Com.ValmeRix.TFC.Utils.Collections.HashedArrayList();
            // Throws if no file has been loaded, because group would be null.
            for (int i = 0; i < config.group.Length; i++)
            {
                // Chip names match without regard to case.
                if (config.group[i].chip.ToString().ToLower() == chipType.ToLower())
                {
                    // Groups with an empty regMap are skipped, and the search continues with later
                    // groups of the same chip.
                    if (config.group[i].regMap.Length > 0)
                    {
                        foreach (chipConfigGroupSetting regmap in config.group[i].regMap)
                        {
                            // When names collide after lowercasing, the first entry wins and later
                            // ones are dropped.
                            if (!arrList.ContainsKey(regmap.name.ToLower()))
                                arrList.Add(regmap.name.ToLower(), regmap);
                        }
                        // Only the first matching group that has registers is used. If none
                        // matches, an empty list is returned.
                        return arrList;
                    }
                }
            }
            return arrList;
        }

    }
}
