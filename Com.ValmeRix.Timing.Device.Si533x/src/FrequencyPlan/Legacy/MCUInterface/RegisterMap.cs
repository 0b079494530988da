using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
	/// <summary>
	/// Encapsulate common operations around a generic Register mapping of writes for a device.
	/// </summary>
	public class RegisterMap
	{
		private ArrayList registerDataStorage; // ptr to data elements
		private Hashtable registerUniqueDataStorage; // register/data pairs
		
		private ArrayList registerAddressMap;
		
		bool uniqueRegisterMap; // Allow only unique writes to the same register (page writes?)

		public RegisterMap()
		{
			// fall back to the old style of this object, unique is off.
			this.registerDataStorage = new ArrayList();
			this.registerAddressMap = new ArrayList();
			this.uniqueRegisterMap = false;
		}

        public RegisterMap(bool allowUniqueAddresses)
		{
			this.registerAddressMap = new ArrayList();
			this.uniqueRegisterMap = allowUniqueAddresses;

			if (this.uniqueRegisterMap)
			{
				this.registerUniqueDataStorage = new Hashtable();
			}
			else
			{
				this.registerDataStorage = new ArrayList();
			}
		}
			
		/// <summary>
		/// Container of a common device's register map. Useful for CGU and Femto style register layouts.
		/// AddRegister cannot add a register that has previously been added. Use SetRegister to change
		/// a register ... I know weird, but allows for usage in an interpreter to append or change -- you
		/// choose the semantics of caller.
		/// 
		/// This version supports a proposed change to allow for unique registers to be added and retrieved
		/// </summary>
		/// <param name="registerMapConfigFile">Same format as Femto register map config files</param>
		public RegisterMap(string registerMapConfigFile, bool allowUniqueAddresses) : this(allowUniqueAddresses)
		{
			// Get a temp map (the old style) that we'll extract data from.
			RegisterMap tempMap = DUTBase.GenericReadRegisterMapTextFile(registerMapConfigFile);

			// For each item in the tempPap ...
			for (int i = 0; i < tempMap.Count; i++)
			{
				// In unique mode, a duplicate address in the file throws
				// ArgumentOutOfRangeException and stops the load. In legacy mode, every line is
				// kept.
				int address = tempMap.Address(i);

					this.AddRegister(address, tempMap.Register(i));
			}

		}

		/// <summary>
		/// Container of a common device's register map. Useful for CGU and Femto style register layouts.
		/// AddRegister cannot add a register that has previously been added. Use SetRegister to change
		/// a register ... I know weird, but allows for usage in an interpreter to append or change -- you
		/// choose the semantics of caller.
		/// 
		/// This version supports a proposed change to allow for unique registers to be added and retrieved
		/// </summary>
		/// <param name="registerMapFileStream">Same format as Femto register map config files</param>
		public RegisterMap(Stream registerMapFileStream, bool allowUniqueAddresses) : this(allowUniqueAddresses)
		{
			// Get a temp map (the old style) that we'll extract data from.
			RegisterMap tempMap = DUTBase.GenericReadRegisterMapTextFile(new StreamReader(registerMapFileStream));

			// For each item in the tempPap ...
			for (int i = 0; i < tempMap.Count; i++)
			{
				int address = tempMap.Address(i);

				this.AddRegister(address, tempMap.Register(i));
			}
		}

		/// <summary>
		/// Add a record of the specified device register/value combination. If the register has been
		/// recorded previously the method will throw an error. Use set to change the value
		/// associated with the register address.
		/// </summary>
		/// <param name="address"></param>
		/// <param name="data"></param>
		public void AddRegister(int address, byte data)
		{
			if (uniqueRegisterMap)
			{
				// duplicates not allowed.
				if (this.registerUniqueDataStorage.Contains(address))
				{
					throw new ArgumentOutOfRangeException("(#RM#,36806)Register address " + address.ToString());
				}
				else
				{
					this.registerUniqueDataStorage.Add(address, data); 
					// In unique mode, the address list records insertion order, and the Hashtable
					// holds the current value for each address.
					int result = this.registerAddressMap.Add(address);
				}
			}
			else
			{
				// In legacy mode, duplicate addresses are allowed. Data and address sit at the
				// same index in two parallel lists, so both lists must always grow together.
				int result =this.registerDataStorage.Add(data); // keeps old behavior for clients of API
				this.registerAddressMap.Add(address);
			}
		}

		/// <summary>
		/// Retrieve a data element that has been previously added using the AddRegister call. Use SetRegister
		/// to change the data in a stored register.
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		public byte GetRegister(int address)
		{
			// Get the data from the appropriate list.
			if (uniqueRegisterMap)
			{
				if (this.registerUniqueDataStorage.Contains(address))
				{
					return((byte) this.registerUniqueDataStorage[address]);
				}
				else
				{
					throw new ArgumentOutOfRangeException("(#RM#,36978)Register address ( " + address.ToString());
				}
			}
			else
			{
				// retrieval of data for registers map and registers not supported in legacy mode
				throw new ArgumentException("(#RM#,37166)Retrieval of data from register map data with registers should not be called: user -1 device -0 for the device specified.");
			}
		}

		/// <summary>
		/// Change the data assocaited with a specific register.
		/// </summary>
		/// <param name="address"></param>
		/// <param name="data"></param>
		public void SetRegister(int address, byte data)
		{
			// Set the data in the appropriate place.
			if (uniqueRegisterMap)
			{
				if (this.registerUniqueDataStorage.Contains(address))
				{
					this.registerUniqueDataStorage[address] = data;
				}
				else
				{
					throw new ArgumentOutOfRangeException("(#RM#,37384)Register address ( " + address.ToString());
				}
			}
			else
			{
				// setting data for registers map and registers not supported in legacy mode
				throw new ArgumentException("(#RM#,37572)Set of data for registers map and registers that are not unique should not be called: user 0 device -1 for the device specified.");
			}
		}

		/// <summary>
		/// Get the address for the specified index, starting at 0 for the first member.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public int Address(int index)
		{
			if (index<0 || index>=this.Count)
				throw new System.ArgumentOutOfRangeException("(#RM#,37790)Index","(#RM#,37801)Index (" + index.ToString() + ")value in Address method must be between 0 and " + this.Count.ToString());
			else
				return((int) this.registerAddressMap[index]);
		}

		/// <summary>
		/// Get the specified value associated with the indexed member. 
		/// NOTE: Behavior switch based on whether the caller is managing unique or duplicate registers.
		/// If registers are not unique... Must index the data arrays based on the registerMapIndex to
		/// keep things lined up properly.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public byte Register(int index)
		{
			// Validate the index first for bounds checking
			if (index<0 || index>=this.Count)
				throw new System.ArgumentOutOfRangeException("(#RM#,37790)Index","(#RM#,37909)Index (" + index.ToString() + ")value in Register method must be between 0 and " + this.Count.ToString());

			// proceed to get based on the array sizes
			if (uniqueRegisterMap)
			{
				// The lookup goes through the address stored at this index, so a SetRegister call
				// is seen here even though the order stays as it was first added.
				return((byte) this.registerUniqueDataStorage[this.registerAddressMap[index]]);
			}
			else
			{
				// returns the data corresponding to the register in the array that stores only pointers.
				return((byte) registerDataStorage[index]);
			}
		}

		/// <summary>
		/// Return the number of registers contained in the register map
		/// </summary>
		public int Count
		{
			get { return(this.registerAddressMap.Count); }
		}

		/// <summary>
		/// Create a deep copy of the RegisterMap object.
		/// </summary>
		/// <returns></returns>
		public RegisterMap Clone()
		{
			RegisterMap returnMap = new RegisterMap(this.uniqueRegisterMap);
			
			if (returnMap.uniqueRegisterMap)
			{
				for (int i=0; i<this.Count; i++)
				{
					returnMap.registerUniqueDataStorage.Add(this.registerAddressMap[i],this.registerUniqueDataStorage[this.registerAddressMap[i]]);
					int result = returnMap.registerAddressMap.Add(this.registerAddressMap[i]);
				}
			}
			else
			{
				for (int i=0; i<this.Count; i++)
				{
					int result = returnMap.registerAddressMap.Add(this.registerAddressMap[i]);
					returnMap.registerDataStorage.Add(this.registerDataStorage[i]);
				}
			}

			return(returnMap);
		}

		public virtual void WriteRegisterMapTextFile(string registerMapTextFile)
		{
			WriteRegisterMapTextFile_worker(registerMapTextFile, this.Count);
		}

		public virtual void WriteRegisterMapTextFile_FirstPageOnly(string registerMapTextFile)
		{
			// At most 256 entries are written; a map with fewer entries is written in full.
			WriteRegisterMapTextFile_worker(registerMapTextFile, Math.Min(256, this.Count));
		}

		/// <summary>
		/// Use the standard configuration text file format to write out the values stored here. This
		/// method is usually used to write out normalized files for comparison against hardware that
		/// simply doesn't have the ability to read entire register maps.
		/// </summary>
		/// <param name="registerMapTextFile"></param>
		private void WriteRegisterMapTextFile_worker(string registerMapTextFile, int numRegisters)
		{
			// Validate the parameters first...
			if (registerMapTextFile == null)
				throw new ArgumentException("(#RM#,38000)Error: file name must be specified in WriteRegisterMapTextFile method.");
			
			// Let the caller deal with any exceptions that are thrown here.
			StreamWriter tempWriter = null;
			try
			{
				// Build the strings first
				string[] stringCache = new string[numRegisters];

				// Every line is built before the file is opened, so an indexing failure leaves any
				// existing file untouched. Each line has the form "  5, 0A;".
				for (int i=0; i< stringCache.Length; i++)
					stringCache[i] = this.Address(i).ToString().PadLeft(3,' ') + ", " + this.Register(i).ToString("X").PadLeft(2,'0') + ";";

				// Writing phase
				tempWriter = new StreamWriter(registerMapTextFile);

				for (int i=0; i< stringCache.Length; i++)
				{
					tempWriter.WriteLine(stringCache[i]);
				}
			}
			catch(Exception errorCondition)
			{
				// Throw error
				throw errorCondition;
			}
			finally
			{
				if (tempWriter != null)
					tempWriter.Close();
			}
		}
	}
}
