using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	/// <summary>
	/// Summary description for RegisterMap.
	/// </summary>
	public class RegisterMap
	{
		#region private data members

		// array of register values
		private ArrayList _regList;

		// hashmap of register values so that we can access them by name
		private Hashtable _regHash;

		// controls whether we should allow unique register addresses or just allow
		// duplicates like we used to.
		private bool _allowUniqueAddresses;

		// list of register addresses.  because we need to be able to have duplicate
		// addresses or not...
		private ArrayList _addrList;
		
		#endregion private data members

		#region constructor
			
		/// <summary>
		/// The default constructor for the map
		/// </summary>
		public RegisterMap()
		{
			// With this constructor _regHash stays null, so only the list mode works.
			_regList = new ArrayList();
			_addrList = new ArrayList();
			_allowUniqueAddresses = false;
		}
		
		/// <summary>
		/// Another constructor which allows us to do what we want and enforce no
		/// duplicates on addresses.
		/// </summary>
		/// <param name="allowUniqueAddresses"></param>
		public RegisterMap(bool allowUniqueAddresses)
		{
			// Only the store for the chosen mode is created: the hash in unique mode, the list
			// otherwise. Code for the other mode gets a null reference.
			_addrList = new ArrayList();
			_allowUniqueAddresses = allowUniqueAddresses;

			// if ensuring unique addresses, create the hashmap
			if(_allowUniqueAddresses)
			{
				_regHash = new Hashtable();
			}
			else
			{
				// otherwise create the array
				_regList = new ArrayList();
			}
		}

	    /// <summary>
	    /// Constructor which accepts a string containing the filename to load a register map from.
	    /// </summary>
	    /// <param name="registerMapConfigFile"></param>
	    /// <param name="allowUniqueAddresses"></param>
	    public RegisterMap(string registerMapConfigFile, bool allowUniqueAddresses) : this(allowUniqueAddresses)
	    {
	        RegisterMap regMap = DUTBase.GenericReadRegisterMapTextFile(registerMapConfigFile);
	        for (int i = 0; i < regMap.Count; i++)
	        {
	            // The loaded map's addresses go through AddRegister, so in unique mode a duplicate
	            // address in the file throws.
	            byte addr = (byte)regMap.Address(i);
	            this.AddRegister(addr, regMap.Register(i));
	        }
	    }

	    /// <summary>
	    /// Constructor which accepts a stream to load the register map from.
	    /// </summary>
	    /// <param name="registerMapFileStream"></param>
	    /// <param name="allowUniqueAddresses"></param>
        public RegisterMap(Stream registerMapFileStream, bool allowUniqueAddresses)
            : this(allowUniqueAddresses)
        {
            RegisterMap regMap = DUTBase.GenericReadRegisterMapTextFile(new StreamReader(registerMapFileStream));
            for (int i = 0; i < regMap.Count; i++)
            {
                byte addr = (byte)regMap.Address(i);
                this.AddRegister(addr, regMap.Register(i));
            }
        }
		

	    #endregion constructor

		#region public methods

		/// <summary>
		/// Adds a register address/data pair to this registermap.
		/// </summary>
		/// <param name="address"> 
		/// The register address to add.</param>
		/// <param name="data">
		/// The data to store at the registers.</param>
		public void AddRegister(byte address, byte data)
		{ 
			// other things could be added here to enforce that the addresses are unique
			// or that the data is restricted to only within a certain range
			if(_allowUniqueAddresses)
			{
				// ensure that the address is unique before adding it
				if(_regHash.Contains(address))
				{
					// Duplicates throw ArgumentOutOfRangeException, with the message used as the
					// parameter name.
					throw new System.ArgumentOutOfRangeException("Tried to add a duplicate address to a unique address RegisterMap.  Address:" + address.ToString());				
				}
				
				// otherwise add it
				_regHash.Add(address, data);

				// and insert into addr array in the appropriate location so that the
				// registers are sorted such that the indexer returns registers in the
				// correct order.  UPDATE: This is implemented by accessing the addresses
				// in key order.

				int addrIndex = _addrList.Add(address);
			}
			else
			{
				// otherwise add it to the array of registers w/out checking for
				// uniqueness of addresses
				int regIdx = _regList.Add(data); 
				// In list mode, _regList and _addrList grow together, so a shared index pairs each
				// address with its data.
				int addrIdx = _addrList.Add(address);
			}
		}

        /// <summary>
        /// GetRegister() was added for use by RTCM and possibly other interfaces that use
        /// register maps by name.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public byte GetRegister(byte address)
        {
            if (_allowUniqueAddresses)
            {
                if (_regHash.Contains(address))
                {
                    // The hash is keyed by boxed byte, so look-ups must also pass a byte. An int
                    // key would miss.
                    return (byte)_regHash[address];
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Invalid register address: " + address.ToString());
                }
            }
            else
            {
                // Look-up by address is refused in duplicate mode, because one address may map to
                // several values.
                throw new ArgumentException("GetRegister is an invalid method for register maps that allow duplicate register addresses.");
            }
        }

        /// <summary>
        /// SetRegister() was added for use by RTCM and possibly other interfaces that use
        /// register maps by name.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public void SetRegister(byte address, byte data)
        {
            if (_allowUniqueAddresses)
            {
                if (_regHash.Contains(address))
                {
                    // Existing addresses only. The order in _addrList stays the same.
                    _regHash[address] = data;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Invalid register address: " + address.ToString());
                }
            }
            else
            {
                throw new ArgumentException("SetRegister is an invalid method for register maps that allow duplicate register addresses.");
            }
        }


		/// <summary>
		/// Retrieves the i'th register address from the register map
		/// </summary>
		/// <param name="index">
		/// The index of the address desired</param>
		/// <returns>
		/// The register address at the index.</returns>
		public byte Address(int index)
		{
			// Count comes from _addrList, which both modes fill.
			if (index < 0 || index >= this.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Specified index was out of range.  Index was: " + index.ToString() + ".  Count is " + Count.ToString());
			}			 
			return (byte)_addrList[index];			
		}

		/// <summary>
		/// Retrieves the i'th register value from the register map.
		/// </summary>
		/// <param name="index"> 
		/// The index of the desired register map entry to retrieves</param>
		/// <returns>
		/// The register value at the index.</returns>
		public byte Register(int index)
		{
			if (index < 0 || index >= this.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Specified index was out of range.  Index was: " + index.ToString() + ". Count is " + Count.ToString());
			}			

			// check to see if uniqueness of addresses is being observed.  We need to be
			// able to index the hash table because we don't necessarily know the
			// register's address.

			if(_allowUniqueAddresses)
			{ 
				// the address is in the array.  We must return the value for the address
				// at index index
				object addr = _addrList[index];
				
				// Unique mode keeps insertion order through _addrList, and the value comes from
				// the hash.
				return (byte)_regHash[addr];
			}

			// otherwise just return the value and forget about managing ordering and
			// doing all of that other stuff.
			return (byte)_regList[index];			
		}

		/// <summary>
		/// Gets the number of registers in the map.
		/// </summary>
		public int Count 
		{
			get
			{
				return _addrList.Count;
			}			
		}

		/// <summary>
		/// Returns a deep copy of this registermap
		/// </summary>
		/// <returns>a deep copy of this register map</returns>
		public RegisterMap Clone()
		{
			// The copy is deep only because the entries are boxed bytes.
			RegisterMap trgMap = new RegisterMap(_allowUniqueAddresses);

			// Check if the registers must be unique w/regard to uniqueness
			if(trgMap._allowUniqueAddresses)
			{
				// enumerate through the hashtable using the address so that we can get the
				// data to store at the address in the target hashtable.
				for(int i=0; i < this.Count; i++)
				{
			
					trgMap._regHash.Add(_addrList[i], _regHash[_addrList[i]]);
					trgMap._addrList.Add(_addrList[i]);
				}
			}
			else
			{
                for (int i = 0; i < this.Count; i++)
				{
					int addrIndex = trgMap._addrList.Add(_addrList[i]);
				    trgMap._regList.Add(_regList[i]);
				}
			}
			  
			return trgMap;
		}

	    /// <summary>
	    /// Writes the register map out to a file
	    /// </summary>
	    /// <param name="registerMapTextFile">String, in C#, containing the filename to store the register map to</param>
	    public virtual void WriteRegisterMapTextFile (String registerMapTextFile)
	    {
	        if (registerMapTextFile == null)
	        {
	            throw new ArgumentException("registerMapTextFile must be a valid string");
	        }
	
	        StreamWriter labFile = null;
	        try 
	        {
	            // big enough to hold all of the lines
	            String[] regStringArray = new String[this.Count];
	
	            // copy the register data over to a string array
	            for (int i = 0; i < regStringArray.Length; i++)
	            {
	                // Line format: address as decimal padded to 3, then the value as hex, for
	                // example address 5 with value 0x0a becomes "  5,  a;".
	                regStringArray[i] = Address(i).ToString().PadLeft(3) + ", " 
	                    + Register(i).ToString("x").PadLeft(2) + ";";
	            }
	
	            labFile = new StreamWriter(registerMapTextFile);
	
	            for (int i = 0; i < regStringArray.Length; i++)
	            {
	                labFile.WriteLine(regStringArray[i]);
	            }		
	        }
	        catch (Exception e)
	        {	
	            // Rethrowing with 'throw e' loses the original stack trace. The finally block
	            // still closes the file.
	            throw e;
	        }
	        finally
	        {
	            if (labFile != null) labFile.Close(); // Shutdown the lab file
	        }
	    }

	    #endregion public methods
	}

}
