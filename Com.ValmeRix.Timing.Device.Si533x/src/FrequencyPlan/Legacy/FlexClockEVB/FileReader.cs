namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Globalization;
	using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;

	/// <summary>
	/// This class is responsible for reading Flex Custom Configuration files
	/// </summary>
	public class FileReader
	{
		/// <summary>
		/// Set by each ParseNVMProfileFile(StreamReader) call to a fresh temp path; the file it
		/// names is deleted again before that call returns.
		/// </summary>
		private	string NVMFilePath = String.Empty;	// Path name for the temporary NVM file

		
		/// <summary>
		/// Constructor
		/// </summary>
		public FileReader()
		{
		}


	    /// <summary>
        /// This method opens the file to be parsed and makes call to parse the file.
        /// </summary>
        /// <param name="fileName">Path name of the file to read in this method.</param>
        /// <returns>returns the Register Map after file is parsed</returns>
	    public RegisterMap ParseCustomerFile(string fileName)
	    {
            // The reader is closed only when parsing returns normally; if RegisterMap throws, the
            // file handle stays open until finalization.
            StreamReader freader = new StreamReader(fileName);
            RegisterMap map = this.ParseCustomerFile(freader);

            freader.Close();

            return map;
	    }

        /// <summary>
        /// This method opens the file to be parsed in strict mode and makes call to parse the file.
        /// </summary>
        /// <param name="fileName">Path name of the file to read in this method.</param>
        /// <returns>returns the Register Map after file is parsed</returns>
        public RegisterMap ParseCustomerFileStrict(string fileName)
        {
            StreamReader freader = new StreamReader(fileName);
            RegisterMap map = this.ParseCustomerFileStrict(freader);

            freader.Close();

            return map;
        }

        /// <summary>
        /// Method reads through customer file and returns RegisterMap object
        /// </summary>
        /// <param name="sr">Customer file file stream</param>
        /// <returns>RegisterMap object</returns>
        public RegisterMap ParseCustomerFile(StreamReader sr)
        {
            // The map reads from the underlying stream, not the StreamReader, so any text the
            // reader has already buffered is not seen by the map.
            RegisterMap map = new RegisterMap(sr.BaseStream, false);
            return map;
        }

        /// <summary>
        /// Method reads through customer file in strict mode and returns RegisterMap object
        /// </summary>
        /// <param name="sr">Customer file file stream</param>
        /// <returns>RegisterMap object</returns>
        public RegisterMap ParseCustomerFileStrict(StreamReader sr)
        {
            // Same as the lenient overload except the second RegisterMap argument is true, which
            // selects strict parsing.
            RegisterMap map = new RegisterMap(sr.BaseStream, true);
            return map;
        }

        /// <summary>
        /// Method that read through the file containing the NVM profile 
        /// and copies only the file that needs to be parse to a temp file.
        /// </summary>
        /// <param name="fileName">Path name to file</param>
        /// <returns>Returns a RegkisterMap of the register settings
        /// of one NVM profile in the file.</returns>
        public RegisterMap ParseNVMProfileFile(string fileName)
        {
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(fileName);
                return this.ParseNVMProfileFile(reader);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (null != reader)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Method that read through the file containing the NVM profile 
        /// and copies only the file that needs to be parse to a temp file.
        /// </summary>
        /// <param name="nvmProfileReader">method parameter of type StreamReader that holds the
        /// file to read in this method.</param>
        /// <returns>Returns a RegkisterMap of the register settings
        /// of one NVM profile in the file.</returns>
	    public RegisterMap ParseNVMProfileFile(StreamReader nvmProfileReader)
        {
            if (null == nvmProfileReader)
            {
                // A null reader is reported as ArgumentOutOfRangeException rather than
                // ArgumentNullException; callers that catch by type must expect this.
                throw new ArgumentOutOfRangeException("nvmProfileReader","Error: File Reader content is NULL.");
            }

		    string lineReadFromFile;
		    bool copyToTempFile = false;  // flag to indicate whether we are copying or not
		
		    StreamWriter writer = null;
            StreamReader tempFileReader = null;
            FileInfo tempFileInfo;

		    // Get a temporary NVM file pathname
		    this.NVMFilePath = Path.GetTempFileName();
            // Path.GetTempFileName creates an empty file on disk, so the file exists from here on
            // and the finally block always has something to delete.
            tempFileInfo = new FileInfo(NVMFilePath);
            tempFileInfo.Attributes = FileAttributes.Temporary;

		    string tempPathName = this.NVMFilePath;
		
		    try
		    {
			    while ((lineReadFromFile=nvmProfileReader.ReadLine())!= null)
			    {
				    // IndexOf matches anywhere in the line, so ":RegMap.v10" also starts copying,
				    // and each later match reopens the writer with append false and discards what
				    // was copied so far.
				    if (lineReadFromFile.IndexOf(":RegMap") > -1)
				    {
					    copyToTempFile = true;
					    if (writer != null)
					    {
						    writer.Close();
					    }
					    writer= new StreamWriter(tempPathName,false);
        				
				    }
				    else if (lineReadFromFile.IndexOf(":End") > -1)
				    {
					    if (writer!= null)
					    {
						    writer.Close();
					    }
					    break;
				    }
				    else if (copyToTempFile)
				    {
					    // Lines before the first ":RegMap" marker are header lines and are never
					    // copied.
					    writer.WriteLine(lineReadFromFile);
				    }
			    }

                // If the stream ended without ":End", the writer is still open here; the temp file
                // may then be unflushed or locked when it is reopened for reading.
                tempFileReader = new StreamReader(tempPathName);
			    // Strict parsing is always used for the extracted register section, whatever the
			    // caller prefers elsewhere.
			    return new RegisterMap(tempFileReader.BaseStream, true);
		    }
		    catch(Exception ex)
		    {
			    throw ex;
		    }
		    finally
		    {
                if (null != tempFileReader)
			    {
				    tempFileReader.Close();
			    }
			    if (writer != null)
			    {
				    writer.Close();
			    }
			    // The temp file is removed on both success and failure, so no NVM extract is left
			    // behind.
			    if(File.Exists(tempPathName))
			    {
				    File.Delete(tempPathName);
			    }
		    }
        }

	    /// <summary>
        /// This method parse the fileName passed to it and returns multiple RegisterMaps 
        /// representing the 3 NVM profiles stored in the file
	    /// </summary>
        /// <param name="fileName">Path name to file</param>
        /// <returns>Array of RegisterMaps where register settings
        /// of each profile is represented by a RegisterMap.</returns>
        public RegisterMap[] ParseMultipleNVMProfileFiles(string fileName)
        {
            StreamReader reader = null;
            // Exactly three slots are always returned; slots with no profile left in the file hold
            // an empty RegisterMap, never null.
            RegisterMap[] maps = new RegisterMap[3];
            int currentMap = 0;

            try
            {
                reader = new StreamReader(fileName);
                currentMap = 0;
                for(; currentMap < maps.Length; currentMap++)
                {
                    // Check to see if there are anymore files to read
                    if (-1 == reader.Peek())
                    {
                        maps[currentMap] = new RegisterMap();
                    } 
                    else
                    {
                        // Obtain the Register map
                        RegisterMap map = this.ParseNVMProfileFile(reader);
                        if (null == map)
                        {
                            maps[currentMap] = new RegisterMap();
                        }
                        else
                        {
                            maps[currentMap] = map;
                        }
                    }
                }
                return maps;
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (null != reader)
                {
                    reader.Close();
                }
            }
        }


        /// <summary>
        /// This method parse the file specified in the fileName containing one NVM profile 
        /// and obtain the header information. 
        /// </summary>
        /// <param name="fileName">Path name to file</param>
        /// <returns>Returns an ArrayList where each string element is
        /// a line of text that is found in the NVM file between the 
        /// :RegMap.v10 and :RegMap line. Null if no header is found.</returns>
        public ArrayList ParseNVMProfileHeader(string fileName)
        {
            StreamReader reader = null;


            try
            {
                reader = new StreamReader(fileName);
                return this.ParseNVMProfileHeader(reader);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (null != reader)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// This method parse the nvmProfileReader object that points to the file containing 
        /// one NVM profile and obtain the header information. 
        /// </summary>
        /// <param name="nvmProfileReader">method parameter of type StreamReader that holds the
        /// file to read in this method.</param>
        /// <returns>Returns an ArrayList where each string element is
        /// a line of text that is found in the NVM file between the 
        /// :RegMap.v10 and :RegMap line. Null if no header is found.</returns>
        public ArrayList ParseNVMProfileHeader(StreamReader nvmProfileReader)
        {
            if (null == nvmProfileReader)
            {
                throw new ArgumentOutOfRangeException("nvmProfileReader","Error: File Reader content is NULL.");
            }

            ArrayList headerLinesList = new ArrayList();
            string lineReadFromFile;
            bool stripkey = false;  // flag to indicate whether we are copying or not

            try
            {
                while ((lineReadFromFile = nvmProfileReader.ReadLine()) != null)
                {
                    // This test must stay ahead of the plain ":RegMap" test, because ":RegMap" is
                    // a substring of ":RegMap.v10" and would end the header at once.
                    if (lineReadFromFile.IndexOf(":RegMap.v10") > -1)
                    {
                        stripkey = true;
                    }
                    else if (lineReadFromFile.IndexOf(":RegMap") > -1)
                    {
                        // This line marks the end of the header
                        break;
                    }
                    else if (lineReadFromFile.IndexOf(":Registers") > -1)
                    {
                        // skip this header line
                    }
                    else
                    {
                        // Lines before ":RegMap.v10" are skipped. After it, only the text between
                        // the first and second '#' is kept, e.g. "#chipType = Si533x" gives
                        // "chipType = Si533x".
                        if (stripkey)
                        {
                            string[] tempArray = lineReadFromFile.Split(new char[] { '#' });
                            // A header line with no '#' makes tempArray hold one element, and this
                            // index throws IndexOutOfRangeException.
                            headerLinesList.Add(tempArray[1]);
                        }
                    }
                }

                // Null is returned only when the stream ends and ":RegMap.v10" was never seen. A
                // header that is found but never closed by ":RegMap" still returns its lines.
                if (null == lineReadFromFile && !stripkey)
                {
                    // End of stream reached without finding a header
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return headerLinesList;
        }

        /// <summary>
        /// Extract the Target FVCO from the NVM header we just passed in
        /// </summary>
        /// <param name="headerLines">ArrayList of header lines from NVM profile</param>
        /// <returns>Target FVCO. -1 if not found</returns>
        public double GetHeaderFVCO(ArrayList headerLines)
        {
            // Every header line, including the last, is examined.
            for (int index = 0; index < headerLines.Count; index++)
            {
                string line = (string)headerLines[index];

                if (line.IndexOf("TF0") > -1)
                {
                    string[] tempArray = line.Split(new char[] { '=' });
                    if (tempArray.Length >= 2)
                    {
                        // The invariant culture keeps '.' as the decimal separator whatever the
                        // machine's locale, e.g. "TF0 = 2500.5" parses to 2500.5.
                        return double.Parse(tempArray[1],CultureInfo.InvariantCulture);
                    }
                }
            }
            return -1.0;
        }

        /// <summary>
        /// Extract the chip type from the NVM header we just passed in
        /// </summary>
        /// <param name="headerLines">ArrayList of header lines from NVM profile</param>
        /// <returns>ChipTypeOption. Can throw exception if not found</returns>
        public ChipTypeOption GetHeaderChipType(ArrayList headerLines)
        {
            for (int index = 0; index < headerLines.Count; index++)
            {
                string line = (string)headerLines[index];

                if (line.IndexOf("chipType") > -1)
                {
                    string[] tempArray = line.Split(new char[] { '=' });
                    if (tempArray.Length >= 2)
                    {
                        string temp = tempArray[1];
                        // Order matters: "533x" is tested before the specific part numbers, so a
                        // value containing it maps to Si533x first.
                        if (temp.IndexOf("533x") > -1)
                        {
                            return ChipTypeOption.Si533x;
                        }
                        else if (temp.IndexOf("5356") > -1)
                        {
                            return ChipTypeOption.Si5356;
                        }
                        else if (temp.IndexOf("5330") > -1)
                        {
                            return ChipTypeOption.Si5330;
                        }
                        else if (temp.IndexOf("5334") > -1)
                        {
                            return ChipTypeOption.Si5334;
                        }
                    }
                }
            }
            // Also thrown when a chipType line exists but matches none of the four strings.
            throw new ArgumentOutOfRangeException("headerLines","'chipType' is not specified in NVM profile header");
        }

        /// <summary>
        /// Extract the Software Version from the NVM header we just passed in
        /// </summary>
        /// <param name="headerLines">ArrayList of header lines from NVM profile</param>
        /// <returns>Software Version</returns>
        public string GetSoftwareVersion(ArrayList headerLines)
        {
            for (int index = 0; index < headerLines.Count; index++)
            {
                string line = (string)headerLines[index];
                if (line.IndexOf("SOFTWARE_VERSION") > -1)
                {
                    // Only the text after the first '=' is returned. A matching line with no '='
                    // throws IndexOutOfRangeException.
                    return line.Split(new char[] { '=' })[1].Trim();
                }
            }

            // An empty string, not null, means the version was not found.
            return "";
        }


        /// <summary>
        /// This method parse the fileName passed to it and returns multiple ArrayLists
        /// containing the header information for 3 NVM profiles stored in the file.
        /// Each profile is represented by a separate ArrayList.
        /// </summary>
        /// <param name="fileName">Path name to file</param>
        /// <returns>Array of arraylists where header information of each profile
        /// is represented by an ArrayList.</returns>
        public ArrayList[] ParseMultipleNVMProfileHeaders(string fileName)
        {
            StreamReader reader = null;
            // Three entries are always returned; a missing profile gives an empty list, so callers
            // cannot tell "no header" apart from "header with no lines".
            ArrayList[] arraylist = new ArrayList[3];
            int currentMap = 0;

            try
            {
                reader = new StreamReader(fileName);
                currentMap = 0;
                for (; currentMap < arraylist.Length; currentMap++)
                {
                    // Check to see if there are anymore files to read
                    if (-1 == reader.Peek())
                    {
                        arraylist[currentMap] = new ArrayList();
                    }
                    else
                    {
                        // Obtain the header lines
                        ArrayList list = this.ParseNVMProfileHeader(reader);
                        if (null == list)
                        {
                            arraylist[currentMap] = new ArrayList();
                        }
                        else
                        {
                            arraylist[currentMap] = list;
                        }
                    }
                }
                return arraylist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (null != reader)
                {
                    reader.Close();
                }
            }
        }
    }
}
