using System;
using System.IO;
using System.Globalization;
using System.Collections;

using Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
    /// <summary>
    /// Class for reading in text files produced by DSPLLsim.
    /// </summary>
    public class FileReader
    {
        /// <summary>
        /// Holds the path of the temporary file created by the most recent ParseNVMProfileFile
        /// call; each call overwrites it.
        /// </summary>
        private string tempFileName = string.Empty;

        /// <summary>
        /// Loads up the file reader.
        /// </summary>
        public FileReader()
        {
        }

        /// <summary>
        /// Takes a DSPLLsim output file and parses it into a map that can be pushed out to the FlexClock
        /// USB board.  Debug header stuff is ignored for now.
        /// </summary>
        /// <param name="fileName">The name of file to parse that contains the register/value data.</param>
        /// <returns>An array of all the (register addr, data) pairs.</returns>
        public RegisterMap ParseCustomerFile(string fileName)
        {
            // The reader is closed here only after parsing returns normally.
            StreamReader file = new StreamReader(fileName);
            RegisterMap toReturn = ParseCustomerFile(file);
            file.Close();

            return toReturn;
        }

        public RegisterMap ParseCustomerFileStrict(string fileName)
        {
            StreamReader file = new StreamReader(fileName);
            RegisterMap toReturn = ParseCustomerFileStrict(file);
            file.Close();

            return toReturn;
        }

       /// <summary>
        /// Takes a DSPLLsim output file and parses it into a map that can be pushed out to the FlexClock
        /// USB board.  Debug header stuff is ignored for now.
        /// </summary>
        /// <param name="sr">The StreamReader already connected to the file to parse; it contains
        /// the register/value data.</param>
        /// <returns>An array of all the (register addr, data) pairs.</returns>
        public RegisterMap ParseCustomerFile(StreamReader sr)
        {
            // The second argument false selects the non-strict parse; the Strict variants below
            // pass true.
            return new RegisterMap(sr.BaseStream, false);
        }

        public RegisterMap ParseCustomerFileStrict(StreamReader sr)
        {
            return new RegisterMap(sr.BaseStream, true);
        }

        /// <summary>
        /// Parses the NVM profile text file to the respective NVM <see cref="RegisterMap"/> Object
        /// </summary>
        /// <param name="fileName">The file to parse.</param>
        /// <returns>The <see cref="RegisterMap"/> object representing the parsed profile.</returns>
        public RegisterMap ParseNVMProfileFile(string fileName)
        {
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(fileName);
                return ParseNVMProfileFile(reader);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Parses the NVM profile text file to the respective NVM <see cref="RegisterMap"/> Object
        /// </summary>
        /// <param name="fileName">The file to parse.</param>
        /// <returns>The <see cref="RegisterMap"/> object representing the parsed profile.</returns>
        public RegisterMap ParseNVMProfileFile(StreamReader nvmProfileReader)
        {
            if (nvmProfileReader == null)
            {
                // A null reader is reported as ArgumentOutOfRangeException, not
                // ArgumentNullException, so callers catching by type must expect that.
                throw new ArgumentOutOfRangeException("nvmProfileReader", "The provided NVM Profile StreamReader cannot be null.");                
            }


            string line;
            bool mapFoundAndParsing = false;
            StreamWriter tempFileWriter = null;
            StreamReader tempFileReader = null;
            // GetTempFileName creates a zero-length file at once, so if no <Map> line is found the
            // register map is parsed from an empty file.
            tempFileName = Path.GetTempFileName();
            FileInfo tempFileInfo = new FileInfo(tempFileName);
            tempFileInfo.Attributes = FileAttributes.Temporary;
            string tempFile = tempFileName;
            

            try
            {           
                // Reading stops right after </Map>, leaving the reader positioned there so the
                // next call on the same reader continues with the next profile.
                while ((line = nvmProfileReader.ReadLine()) != null)
                {                    
                    // Lines before <Map> are skipped, and the <Map> and </Map> marker lines are
                    // never copied.
                    if (line.IndexOf("<Map>") > -1)
                    {
                        mapFoundAndParsing = true;
                        // The writer is opened only when <Map> is seen and closed at </Map>, so
                        // the temp file is complete before it is reopened for reading below.
                        tempFileWriter = new StreamWriter(tempFile, false);
                        continue;
                    }

                    if (line.IndexOf("</Map>") > -1)
                    {
                        if (tempFileWriter != null)
                        {
                            tempFileWriter.Close();
                        }
                        break;
                    }

                    if (mapFoundAndParsing)
                    {
                        tempFileWriter.WriteLine(line);
                    }
                }
                tempFileReader = new StreamReader(tempFile);
                // NVM maps are always parsed in strict mode.
                return new RegisterMap(tempFileReader.BaseStream, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (tempFileReader != null)
                {
                    tempFileReader.Close();
                }

                if (tempFileWriter != null)
                {
                    tempFileWriter.Close();
                }

                // The temp file is deleted on both success and failure paths, after the reader and
                // writer above are closed.
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }
        }

        /// <summary>
        /// Takes a NVM profile output file and parses it into an array of three <see cref="RegisterMap"/>-Objects that can be 
        /// used by the associated FlexClockUSB class.  Debug header stuff is ignored for now.
        /// </summary>
        /// <param name="fileName">The name of file to parse that contains the register/value data.</param>
        /// <returns>An array of three <see cref="RegisterMap"/>-Objects</returns>
        public RegisterMap[] ParseMultipleNVMProfileFiles(string fileName)
        {
            StreamReader sr = null;
            // A profile file is read as up to three consecutive profiles; slots past the end of
            // the file get an empty RegisterMap, not null.
            RegisterMap[] toReturn = new RegisterMap[3];

            try
            {
                sr = new StreamReader(fileName);

                for (int i = 0; i < toReturn.Length; i++)
                {
                    // Peek returns -1 at end of stream, so once the file is used up the remaining
                    // slots are filled without parsing.
                    if (sr.Peek() == -1)
                    {
                        toReturn[i] = new RegisterMap();
                        continue;
                    }
                    // Each call consumes one <Map>…</Map> block, so the profiles must appear in
                    // the file in slot order.
                    RegisterMap map = ParseNVMProfileFile(sr);
                    if (map == null)
                    {
                        toReturn[i] = new RegisterMap();
                        continue;
                    }
                    toReturn[i] = map;
                }

                return toReturn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Parses only the header of a given NVM profile text file.
        /// </summary>
        /// <param name="fileName">The file to parse.</param>
        /// <returns>The <see cref="ArrayList"/> object containing the lines of the parsed header.</returns>
        public ArrayList ParseNVMProfileHeader(string fileName)
        {
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(fileName);
                return ParseNVMProfileHeader(reader);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Parses only the header of a given NVM profile text file.
        /// </summary>
        /// <param name="fileName">The file to parse.</param>
        /// <returns>The <see cref="ArrayList"/> object containing the lines of the parsed header.</returns>
        public ArrayList ParseNVMProfileHeader(StreamReader nvmProfileReader)
        {
            if (nvmProfileReader == null)
            {
                throw new ArgumentOutOfRangeException("nvmProfileReader", "The provided NVM Profile StreamReader cannot be null.");
            }

            string line;
            bool headerFoundAndParsing = false;
            ArrayList headerLines = new ArrayList();

            try
            {
                // Lines are collected from <Header> up to <Map>; reading stops on the <Map> line
                // itself, so the map body is left unread on the reader.
                while ((line = nvmProfileReader.ReadLine()) != null)
                {
                    if (line.IndexOf("<Header>") > -1)
                    {
                        headerFoundAndParsing = true;
                        continue;
                    }

                    if (line.IndexOf("<Map>") > -1)
                    {
                        break;
                    }

                    // Separator lines containing <----> are dropped even inside the header.
                    if (line.IndexOf("<---->") > -1)
                    {
                        continue;
                    }

                    if (headerFoundAndParsing)
                    {
                        // The text after the first '#' is kept, so "#FVCO = 2500" is stored as
                        // "FVCO = 2500". A header line with no '#' has no second element and
                        // throws.
                        string[] str = line.Split('#');
                        headerLines.Add(str[1]);
                    }
                }

                // Null is returned only when the stream ended without any <Header> line; a header
                // with no lines gives an empty list.
                if (line == null && !headerFoundAndParsing)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return headerLines;

        }

        /// <summary>
        /// Retrieves FVCO from the header lines of a Profile-Header.
        /// </summary>
        /// <param name="headerLines">The header line array list.</param>
        /// <returns>The value of found FVCO.</returns>
        public double GetHeaderFVCO(ArrayList headerLines)
        {
            // The loop examines every header line, including the last one.
            for (int i = 0; i < headerLines.Count; i++)
            {
                string currentLine = (string)headerLines[i];
                if (currentLine.IndexOf("FVCO") > -1)
                {
                    string[] str = currentLine.Split('=');
                    if (str.Length >= 2)
                    {
                        // Parsed with the invariant culture so a '.' decimal separator works under
                        // any locale; -1 is returned when no FVCO line with '=' is found.
                        return double.Parse(str[1], CultureInfo.InvariantCulture);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Maps the "Device Type" header value to a chip type by substring match, and throws if no
        /// known type is found.
        /// </summary>
        public ChipTypeOption GetHeaderChipType(ArrayList headerLines)
        {
            string deviceType;

            for (int i = 0; i < headerLines.Count; i++)
            {
                string currentLine = (string)headerLines[i];
                if (currentLine.IndexOf("Device Type") > -1)
                {
                    string[] str = currentLine.Split('=');
                    if (str.Length >= 2)
                    {
                        deviceType = str[1];
                        // Matching is by substring, so a value such as "Si5338B" still maps to
                        // Si5338.
                        if (deviceType.IndexOf("Si5338") > -1)
                        {
                            return ChipTypeOption.Si5338;
                        }
                        else if (deviceType.IndexOf("Si5356") > -1)
                        {
                            return ChipTypeOption.Si5356;
                        }
                        else if (deviceType.IndexOf("Si5330") > -1)
                        {
                            return ChipTypeOption.Si5330;
                        }
                        else if (deviceType.IndexOf("Si5334") > -1)
                        {
                            return ChipTypeOption.Si5334;
                        }
                    }
                }
            }

            // Thrown both when no Device Type line exists and when its value matches none of the
            // four names.
            throw new ArgumentOutOfRangeException("Event Type", "The profile type was unable to be determined."); 
        }

        /// <summary>
        /// Returns the trimmed text after the first '=' of the first SwVersion line, or an empty
        /// string if there is none.
        /// </summary>
        public string GetSoftwareVersion(ArrayList headerLines)
        {
            for (int i = 0; i < headerLines.Count; i++)
            {
                string currentLine = (string)headerLines[i];
                if (currentLine.IndexOf("SwVersion") > -1)
                {
                    // A SwVersion line without '=' throws IndexOutOfRangeException here.
                    return currentLine.Split('=')[1].Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Takes a NVM profile output file and parses it into an array of three <see cref="RegisterMap"/>-Objects that can be 
        /// used by the associated FlexClockUSB class.  Debug header stuff is ignored for now.
        /// </summary>
        /// <param name="fileName">The name of file to parse that contains the register/value data.</param>
        /// <returns>An array of three <see cref="RegisterMap"/>-Objects</returns>
        public ArrayList[] ParseMultipleNVMProfileHeaders(string fileName)
        {
            StreamReader sr = null;
            // Mirrors ParseMultipleNVMProfileFiles: three header slots, with an empty list for
            // each profile that is missing.
            ArrayList[] toReturn = new ArrayList[3];

            try
            {
                sr = new StreamReader(fileName);

                for (int i = 0; i < toReturn.Length; i++)
                {
                    if (sr.Peek() == -1)
                    {
                        toReturn[i] = new ArrayList();
                        continue;
                    }
                    // Each call stops at the next <Map>, and the following call skips that map's
                    // lines until it finds the next <Header>.
                    ArrayList header = ParseNVMProfileHeader(sr);
                    if (header == null)
                    {
                        toReturn[i] = new ArrayList();
                        continue;
                    }
                    toReturn[i] = header;
                }

                return toReturn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }
    }
}
