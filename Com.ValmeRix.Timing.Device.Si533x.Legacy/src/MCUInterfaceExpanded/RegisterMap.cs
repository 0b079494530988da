using System;
using System.Collections;
using System.IO;
using Com.ValmeRix.Timing.Device.Common1;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded
{
	/// <summary>
	/// RegisterMap is a non-static container of paired 8-bit addresses and 8-bit data.
	///  (Note: RegisterMap formerly had static methods and was derived from ArrayList.)
	/// </summary>
    public class RegisterMap
	{
		//arraylist and hash table of non-unique address definitions and unique address definitions
		private ArrayList register;//holds non-unique address bytes
		private Hashtable hash;	//holds unique address byes
		private ArrayList adding; //holds the address of the byte
		private bool uniqueAddress;

        public RegisterMap()
        {
            register = new ArrayList();
            adding = new ArrayList();
            uniqueAddress = false;
        }

        /// <summary>
        /// This constructor allows for the creation of an empty Register Map with uniqueAddress set true or false.
        /// </summary>
        /// <param name="allowUniqueAddresses">Type of list for address storage</param>
        public RegisterMap(bool allowUniqueAddresses)
        {
            adding = new ArrayList();
            uniqueAddress = allowUniqueAddresses;
            if (uniqueAddress) hash = new Hashtable();//stores unique addressing
            else register = new ArrayList();//stores repeating addressing
        }

        /// <summary>
        /// This constructor allows for the creation of a Register map from a file.
        /// </summary>
        /// <param name="registerMapConfigFile">Fully qualified or relative path, file name, and extension to file to populate Register Map.</param>
        /// <param name="allowUniqueAddresses">Type of list for address storage</param>
        public RegisterMap(string registerMapConfigFile, bool allowUniqueAddresses) : this(allowUniqueAddresses)
        {
            
            RegisterMap rmap = DUTBase.GenericReadRegisterMapTextFile(registerMapConfigFile);

            for (int i = 0; i < rmap.Count; i++)
            {
                int address = rmap.Address(i);
                this.AddRegister(address, rmap.Register(i));
            }
        }

        /// <summary>
        /// This constructor allows for the creation of a Register map from a Stream.
        /// </summary>
        /// <param name="registerMapFileStream">Stream to populate a Register Map.</param>
        /// <param name="allowUniqueAddresses">Type of list for address storage</param>
        public RegisterMap(System.IO.Stream registerMapFileStream, bool allowUniqueAddresses) : this(allowUniqueAddresses)
        {
            RegisterMap rmap = DUTBase.GenericReadRegisterMapTextFile(new StreamReader(registerMapFileStream));

            for (int i = 0; i < rmap.Count; i++)
            {
                int address = rmap.Address(i);
                this.AddRegister(address, rmap.Register(i));
            }

        }


        #region Suggested convenience methods
        
        #region Modeled after ArrayList-like methods
        public void AddRegister(int address, byte data)
        {
            if (uniqueAddress)
            {
                if (this.hash.Contains(address)) throw new System.ArgumentOutOfRangeException("Address already exists: " + address.ToString());
                this.hash.Add(address, data);
                this.adding.Add(address);//So index works
            }
            else
            {
                int index = this.register.Add(data);
                this.adding.Add(address);
            }
        }

        public byte GetRegister(int address)
        {
            if (uniqueAddress)
            {
                if (this.hash.Contains(address))
                {
                    return (byte)this.hash[(int)address];
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException("Address already exists: " + address.ToString());
                }
            }
            else
                throw new System.ArgumentException("RegisterMap does not support unique address lookup.");
        }//getregister

        public void SetRegister(int address, byte data)
        {
            if (uniqueAddress)
            {
                if (this.hash.Contains(address))
                {
                    this.hash[(int)address] = data;
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException("Address does not exist in Register Map: " + address.ToString());
                }
            }
            else
                throw new System.ArgumentException("RegisterMap does not support unique address lookup.");
        }//SetRegister

        public int Address(int index)
        {
            if ((index < 0) || (index >= this.Count))
                throw new System.ArgumentOutOfRangeException("index", "index out of range indexing RegisterMap: " + index.ToString() + ": " + this.Count.ToString());

            return (int)this.adding[index];
        }//Address()

        public byte Register(int index)
        {
            if ((index < 0) || (index >= this.Count))
                throw new System.ArgumentOutOfRangeException("index", "index out of range indexing RegisterMap: " + index.ToString() + ": " + this.Count.ToString());
            if (uniqueAddress)
                return (byte)this.hash[this.adding[index]];
            return (byte)this.register[index];
        }

        public int Count { get { return adding.Count; } }

        public RegisterMap Clone()
        {
            RegisterMap tmpRegMap = new RegisterMap(uniqueAddress);

            if (tmpRegMap.uniqueAddress)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    tmpRegMap.hash.Add(this.adding[i], this.hash[(int)this.adding[i]]);
                    tmpRegMap.adding.Add(this.adding[i]);
                }
            }
            else
            {
                for (int i = 0; i < this.Count; i++)
                {
                    int addRet = (int)tmpRegMap.adding.Add(this.adding[i]);
                    int valRet = (int)tmpRegMap.register.Add(this.register[i]);
                }
            }
            return tmpRegMap;
        }//Clone()
        #endregion


        #region File Writing Methods
        /// <summary>
        /// Writes the current content of a RegisterMap to a file.  This file is compatible with
        /// RegisterMap.ReadRegisterMapTextFile implementations.  Only the address and register pairs are written.
        /// </summary>
        /// <param name="registerMapTextFile">Fully qualified or relative path, file name, 
        /// and extension to file that will be created.  If file exists, it will be replaced.</param>
        public virtual void WriteRegisterMapTextFile(string registerMapTextFile)
        {
            WriteRegisterMapTextFile_CommonImpl_(registerMapTextFile, this.Count);
        }

        /// <summary>
        /// Writes the first page (address 0 through 255 or only the first 256 register address/register value pairs) of 
        /// a RegisterMap to a file.  This file is compatible with
        /// RegisterMap.ReadRegisterMapTextFile implementations.  Only the address and register pairs are written.
        /// </summary>
        /// <param name="registerMapTextFile">Fully qualified or relative path, file name, 
        /// and extension to file that will be created.  If file exists, it will be replaced.</param>
        public virtual void WriteRegisterMapTextFile_FirstPageOnly(string registerMapTextFile)
        {
            WriteRegisterMapTextFile_CommonImpl_(registerMapTextFile, Math.Min(256, this.Count));
        }


        #endregion

        #endregion



        #region Common Implementations
        private void WriteRegisterMapTextFile_CommonImpl_(string registerMapTextFile, int howMuchToWrite)
        {
            if (registerMapTextFile == null) throw new ArgumentException("Filename is null");

            StreamWriter registerMapFile = null;
            try
            {

                string[] registerMapText = new string[howMuchToWrite];

                for (int i = 0; i < registerMapText.Length; i++)
                {
                    registerMapText[i] = this.Address(i).ToString().PadLeft(3, ' ') + " " +
                        this.Register(i).ToString("X").PadLeft(2, '0') + " //";

                }
                //Write the new file to disk
                registerMapFile = new StreamWriter(registerMapTextFile);
                for (int i = 0; i < registerMapText.Length; i++)
                {
                    registerMapFile.WriteLine(registerMapText[i]);

                }

                return;

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (registerMapFile != null)
                {
                    registerMapFile.Close();
                }
            }



        }
        #endregion
    }//class RegisterMap
}
