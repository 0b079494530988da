namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Globalization;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Provides a convenient interface between higher level GUIs and regular expression validator and a lower level passive/active controller.
    /// </summary>
    public abstract class DUTBase
    {
        #region Public Delegate Definitions
        /// <summary>
        /// Provides the schema for subscribing event handler routines.
        /// </summary>
        /// <param name="message">
        /// Any messages to report.
        /// </param>
        public delegate void SendStatusMessageEventHandler (String message);
        #endregion

        #region Protected Instance Member Variables
        /// <summary>
        /// Reference to the current register map.
        /// </summary>
        protected RegisterMap _map;

        /// <summary>
        /// A flag indicating that holdConnection or closeAndHold should be used due to the time that high speed USB system requires for a typical
        /// open/close cycle.
        /// </summary>
        protected bool _connected;

        /// <summary>
        /// Keeps track of the current serial number property of the connected chip.
        /// </summary>
        protected string _serialNumber;

        /// <summary>
        /// The low level dut controller required to manually read and write chip registers.
        /// </summary>
        protected ILowLevelController _dut;

        /// <summary>
        /// Keeps track of the current slave address of the connected chip.
        /// </summary>
        protected int _slaveAddress;
        /// <summary>
        /// Parsed configuration data loaded by the constructors; Open asks it for the per-chip
        /// setting table by chip type.
        /// </summary>
        protected XMLDataInterface _data;
        /// <summary>
        /// Setting definitions for the opened chip type, keyed by lower-case setting name. It stays
        /// null until Open succeeds, so SettingCount and the setting methods need Open to have run
        /// first.
        /// </summary>
        protected HashedArrayList _settings;
        /// <summary>
        /// When true, the controller is left open between register accesses and ReadRegister and
        /// WriteRegister skip their own open/close cycle.
        /// </summary>
        protected bool _leaveConnected;
        #endregion

        #region Public Abstract Methods
        /// <summary>
        /// Writes a setting given as a decimal value.
        /// </summary>
        /// <param name="settingName">
        /// A string reference to a defined setting definition.
        /// </param>
        /// <param name="settingValue">
        /// The decimal setting value.
        /// </param>
        public abstract void WriteSettingDecimalFormat (string settingName, decimal settingValue);

        /// <summary>
        /// Reads a setting as a decimal value.
        /// </summary>
        /// <param name="settingName">
        /// A string reference to a defined setting definition.
        /// </param>
        /// <returns>
        /// The decimal setting value.
        /// </returns>
        public abstract decimal ReadSettingDecimalFormat (string settingName);
        #endregion

        #region Protected Constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="registerMapStream">
        /// Stream containing a RegisterMap object serialized using a binary formatter.
        /// </param>
        /// <param name="configXMLStream">
        /// Stream containing a configuration XML file.
        /// </param>
        protected DUTBase (Stream registerMapStream, Stream configXMLStream)
        {
            // Every constructor starts disconnected, so register calls touch only the in-memory
            // map until a derived class sets the connected flag through Open or Connected.
            _connected = false;
            _leaveConnected = false;

            try
            {
                // The second argument is true here and in the text-file constructor, while the
                // text-file parser builds its maps with false.
                _map = new RegisterMap (registerMapStream, true);
                _data = new XMLDataInterface ();
                _data.LoadUnencryptedXMLDataFromStream (configXMLStream);
            }
            catch (Exception e)
            {
                // Any failure here, whether a bad map stream or bad XML, is wrapped, logged and
                // rethrown, so callers only ever see a DUTException with the inner message
                // appended.
                DUTException ue = new DUTException ("Constructor initialization failed. - " + e.Message);
                ue.Log ();

                throw ue;
            }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="registerMapTextFile">
        /// Path to the text representation of a register map file.
        /// </param>
        /// <param name="configXMLFile">
        /// Path to the XML configuration file.
        /// </param>
        protected DUTBase (string registerMapTextFile, string configXMLFile)
        {
            _connected = false;
            _leaveConnected = false;

            try
            {
                _map = new RegisterMap (registerMapTextFile, true);
                _data = new XMLDataInterface ();
                _data.LoadUnencryptedXMLDataFromFile (configXMLFile);
            }
            catch (Exception e)
            {
                DUTException ue = new DUTException ("Constructor initialization failed. - " + e.Message);
                ue.Log ();

                throw ue;
            }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="regMap">
        /// Instance of a RegisterMap object.
        /// </param>
        /// <param name="configXMLStream">
        /// Stream containing a configuration XML file.
        /// </param>
        protected DUTBase (RegisterMap regMap, Stream configXMLStream)
        {
            _connected = false;
            _leaveConnected = false;

            try
            {
                // The caller's map is kept by reference, not cloned, so later register writes here
                // also change the caller's object.
                _map = regMap;
                _data = new XMLDataInterface ();
                _data.LoadUnencryptedXMLDataFromStream (configXMLStream);
            }
            catch (Exception e)
            {
                DUTException ue = new DUTException ("Constructor initialization failed. - " + e.Message);
                ue.Log ();

                throw ue;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Write a status message to the log file.
        /// </summary>
        /// <param name="message">
        /// A text message to go into the log file.
        /// </param>
        protected void LogStatus (string message)
        {
            StatusLogFile.WriteLine (message);
        }

        /// <summary>
        /// Opens and initiates a connection to the DUT.
        /// </summary>
        /// <param name="connected">
        /// Sets or clears the connected flag.
        /// </param>
        /// <param name="chipType">
        /// Chip number sub-string.
        /// </param>
        /// <param name="mcuIdentifier">
        /// Target low-level hardware device serial number.
        /// </param>
        /// <param name="slaveAddress">
        /// Target slave address in the range of [192, 222].
        /// </param>
        /// <remarks>
        /// An exception is thrown if during the opening and or initiation phase a fatal error occurs.
        /// </remarks>
        protected void Open (
            bool connected, 
            string chipType, 
            string mcuIdentifier, 
            int slaveAddress)
        {
            // The fields are assigned before the chip type is checked, so a failed Open still
            // leaves the new serial number and slave address in place.
            _connected = connected;
            _serialNumber = mcuIdentifier;
            _slaveAddress = slaveAddress;

            // Retrieve the specific register map from the xml configuration data object.
            _settings = _data.GetRegisterMap (chipType);
            // A null table means the configuration has no entry for this chip type. An empty table
            // is rejected separately because no setting could ever be resolved from it.
            if (_settings == null)
            {
                DUTException ue = new DUTException (
                    "Chip type not supported: " + chipType);

                ue.Log ();

                throw ue;
            }

            if (_settings.Count == 0)
            {
                DUTException ue = new DUTException (
                    "Chip type does not have any register settings defined: " + chipType);

                ue.Log ();

                throw ue;
            }
        }

        /// <summary>
        /// Opens and initiates a connection to the DUT.  Reads in the register contents from a register file.
        /// </summary>
        /// <param name="connected">
        /// Sets or clears the connected flag.
        /// </param>
        /// <param name="chipType">
        /// Chip number sub-string.
        /// </param>
        /// <param name="mcuIdentifier">
        /// Target low-level hardware device serial number.
        /// </param>
        /// <param name="slaveAddress">
        /// Target slave address in the range of [192, 222].
        /// </param>
        /// <param name="registerMapFile">
        /// Path to ascii text register map.
        /// </param>
        /// <remarks>
        /// An exception is thrown if during the opening and or initiation phase a fatal error occurs.
        /// </remarks>
        protected void Open (
            bool connected, 
            string chipType, 
            string mcuIdentifier, 
            int slaveAddress, 
            string registerMapFile)
        {
            // The chip settings must load first: ReadRegisterMapFile may push the file to the
            // chip, and that uses the serial number and slave address stored here.
            Open (connected, chipType, mcuIdentifier, slaveAddress);

            // Read the specified register map file into the instance memory register map
            ReadRegisterMapFile (registerMapFile);
        }
        #endregion

        #region Public Instance Properties
        /// <summary>
        /// Gets or sets the DUT connected property enabling holdConnection or closeAndHold.
        /// </summary>
        public bool Connected
        {
            get
            {
                return _connected;
            }

            set
            {
                _connected = value;
            }
        }

        /// <summary>
        /// Gets or sets the DUT leaveConnected property indicating that a physical connection has been established and read/write
        /// methods will not do an open serial then close serial command.
        /// </summary>
        public bool PersistConnection
        {
            get
            {
                return _leaveConnected;
            }

            set
            {
                // Only a real change of the flag opens or closes the controller, so setting the
                // same value twice never issues an extra Open or Close.
                if (_leaveConnected != value)
                {
                    _leaveConnected = value;
                    // While disconnected, only the flag changes. The controller is not touched
                    // because no physical link is expected.
                    if (_connected)
                    {
                        if (_leaveConnected)
                        {
                            _dut.Open (_serialNumber, _slaveAddress);
                        }
                        else
                        {
                            _dut.Close ();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the low level controller serial number property.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
        }

        /// <summary>
        /// Gets or sets the low level controller slave address property.
        /// </summary>
        public int SlaveAddress
        {
            get
            {
                return _slaveAddress;
            }

            set
            {
                // Update only the slave address.  This is used for writing config mcu controller setting changes.
                _slaveAddress = value;
            }
        }

        /// <summary>
        /// Gets the device folder setting count depending on which base class is using this version of getMapData
        /// </summary>
        public int SettingCount
        {
            get
            {
                // This throws if Open has not yet loaded the settings table.
                return _settings.Count;
            }
        }

        /// <summary>
        /// Gets a copy of the current array of registers that contains the current configuration register values in memory.
        /// </summary>
        public RegisterMap CurrentMap
        {
            get
            {
                // A clone is returned so callers cannot change the live map. CurrentMapInstance
                // gives the shared reference instead.
                return _map.Clone ();
            }
        }

        /// <summary>
        /// Gets a reference to the current array of registers that contains the current configuration register values in memory.
        /// </summary>
        public RegisterMap CurrentMapInstance
        {
            get
            {
                return _map;
            }
        }
        #endregion

        #region Public Instance Methods
        /// <summary>
        /// Return as reference to the current setting's definition.
        /// </summary>
        /// <param name="settingName">
        /// The name of the setting as defined in the device family descriptor file.
        /// </param>
        /// <returns>
        /// An instance of the setting's defining class.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the setting name given is not defined in the device family descriptor file.
        /// </remarks>
        public chipConfigGroupSetting GetSettingInformation (string settingName)
        {
            // Check for invalid setting name.
            if (settingName == null)
            {
                DUTException ue = new DUTException (
                    "Setting Name provided is null.");

                ue.Log ();

                throw ue;
            }

            // Check to see if device family descriptor metadata defines the given setting name.
            if (this._settings.ContainsKey (settingName.ToLower ()))
            {
                // Return setting definition object
                return ((chipConfigGroupSetting) (this._settings.GetValueByKey (settingName.ToLower ())));
            }
            else
            {
                DUTException ue = new DUTException (
                            "Setting does not exist: " + settingName);

                ue.Log ();

                throw ue;
            }
        }

        /// <summary>
        /// Return as reference to the current setting's definition.
        /// </summary>
        /// <param name="settingIndex">
        /// The index of the setting as defined in the device family descriptor file.
        /// </param>
        /// <returns>
        /// An instance of the setting's defining class.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the setting index given is not defined in the device family descriptor file.
        /// </remarks>
        public chipConfigGroupSetting GetSettingInformation (int settingIndex)
        {
            // Valid indexes are 0 through SettingCount - 1. For example, with 12 settings, 0..11
            // are accepted and -1 or 12 throw.
            if ((settingIndex > -1) && (settingIndex < this.SettingCount))
            {
                return (chipConfigGroupSetting) (this._settings.GetValueByIndex (settingIndex));
            }

            DUTException ue = new DUTException (
                "Setting does not exist");

            ue.Log ();

            throw ue;
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Switch the chip between Email Register and normal register space
        /// </summary>
        /// <param name="pageNumber">
        /// Set to 0 (Normal) or 1 (Email)
        /// </param>
        /// <param name="dutControl">
        /// Object defining controller behavior.
        /// </param>
        /// <remarks>
        /// Exception thrown for all Comm errors.
        /// </remarks>
        public static void SetPageBit (byte pageNumber, ref ILowLevelController dutControl)
        {
            try
            {
                // Register 0xFF is the page-select register on both pages. Writing 0 or 1 to it
                // switches between the lower and upper register pages.
                dutControl.SetAddress (0xFF);
                dutControl.Write (pageNumber);
            }
            catch (CommunicationException ce)
            {
                // Only communication errors are rewrapped, with the page value and the 0xFF
                // address added to the message. Other exception types pass through unchanged.
                throw new CommunicationException ("Could not set page bit to: " + pageNumber.ToString () + "\naddress = 0xFF" + "\n" + ce.Message);
            }
        }
        #endregion

        #region Public Instance Methods
        /// <summary>
        /// Force a read from the text file into the memory resident register map.  No connection to the DUT is needed.
        /// </summary>
        /// <param name="registerMapTextFile">
        /// The regmap directory location and file name string
        /// </param>
        /// <remarks>
        /// Exception thrown if any errors occur while reading the target.
        /// </remarks>
        public void ReadRegisterMapFile (string registerMapTextFile)
        {
            if (registerMapTextFile == null)
            {
                DUTException re = new DUTException ("registerMapTextFile string is null.");
            
                re.Log ();

                throw re;
            }

            // This logs only to the status file. No SendStatusMessage event is raised here.
            LogStatus ("ReadRegisterMapFile: " + registerMapTextFile + " Started.");

            try
            {
                RegisterMap newMap = GenericReadRegisterMapTextFile (registerMapTextFile);

                // When connected, the file is written to the chip and then the whole map is read
                // back, so memory holds what the chip actually holds rather than the file values.
                if (_connected)
                { 
                    // Write the registers to the chip, then read the chip contents back into the memory register map.
                    WriteRAM (ref newMap);
                    ReadRAM (ref this._map);
                }
                else
                {
                    // Assign registers to the local memory register map.
                    for (int index = 0; index < newMap.Count; index++)
                    {
                        // When offline, only addresses present in the file are overwritten.
                        // Registers missing from the file keep their previous in-memory values.
                        _map.SetRegister (newMap.Address (index), newMap.Register (index));
                    }
                }
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("ReadRegisterMapFile failed. - " + e.Message);

                re.Log ();

                throw re;
            }
        }

        /// <summary>
        /// Write the current memory resident register map to a text file.  No connection to the DUT is needed.
        /// </summary>
        /// <param name="registerMapTextFile">
        /// The full path and file name of the text file to generate.
        /// </param>
        public virtual void WriteRegisterMapTextFile (string registerMapTextFile)
        {
            try
            {
                _map.WriteRegisterMapTextFile (registerMapTextFile);
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("WriteRegisterMapTextFile failed. - " + e.Message);

                re.Log ();

                throw re;
            }
        }

        /// <summary>
        /// Make a call to MCU to read all memory registers from the Chip into the Local Register Map Instance.
        /// </summary>
        public void ReadAllRegisters ()
        {
            LogStatus ("ReadAllRegisters: Started.");

            try
            {
                // When disconnected, this does nothing and raises no error; the in-memory map is
                // left as is.
                if (_connected)
                {
                    // Read the registers from the chip
                    ReadRAM (ref this._map);
                }
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("ReadAllRegisters failed. - " + e.Message);

                re.Log ();

                throw re;
            }
        }

        /// <summary>
        /// Make a call to MCU to Write all memory registers from the Local Register Map Instance to the Chip.
        /// </summary>
        public void WriteAllRegisters ()
        {
            LogStatus ("WriteAllRegisters: Started.");

            try
            {
                if (_connected)
                {                    
                    // Write the registers to the chip
                    WriteRAM (ref this._map);
                }
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("WriteAllRegisters failed. - " + e.Message);

                re.Log ();

                throw re;
            }
        }

        /// <summary>
        /// Get the contents of a register obtained from the current register map.  No connection to the chip is necessary.
        /// </summary>
        /// <param name="address">
        /// Address of the register to access (0-537?)
        /// </param>
        /// <returns>
        /// The resulting register contents obtained from the current register memory map.
        /// </returns>
        public byte ReadInMemoryRegister (int address)
        {
            try
            {
                return _map.GetRegister (address);
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("ReadInMemoryRegister failed. - " + e.Message);

                re.Log ();

                throw re;
            }
        }

        /// <summary>
        /// Read a register.Connection is required in order to obtain the physical contents.
        /// </summary>
        /// <param name="address">
        /// Address of the register to access (0-537?)
        /// </param>
        /// <returns>
        /// The register contents as obtained from the chip and updated or equal to the current register memory map.
        /// </returns>
        public byte ReadRegister (int address)
        {
            try
            {
                if (_connected)
                {
                    // Without a persistent connection, each single-register access does its own
                    // open/close. This is slow, which is why PersistConnection exists.
                    if (!_leaveConnected)
                        _dut.Open (_serialNumber, _slaveAddress);

                    // No page bit is set here, so the address goes to the controller as is, and
                    // whichever page is currently selected applies.
                    _dut.SetAddress (address);
                    // The value read from the chip is stored in the map first, and then the map is
                    // read below. Connected or not, the returned value is the map's value.
                    _map.SetRegister (address, _dut.Read ());

                    if (!_leaveConnected)
                        _dut.Close ();
                }

                return _map.GetRegister (address);
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("ReadRegister failed on address " + address.ToString () + ". - " + e.Message);

                re.Log ();

                throw re;
            }
        }

        /// <summary>
        /// Write to a register.Connection is required in order to effect a physical change.
        /// </summary>
        /// <param name="address">
        /// Address of the register to access (0-537?)
        /// </param>
        /// <param name="data">
        /// Byte of register data to write
        /// </param>
        public void WriteRegister (int address, byte data)
        {
            try
            {
                // The in-memory map is updated before the chip write. If the chip write then
                // fails, memory and chip can disagree.
                _map.SetRegister (address, data);

                if (_connected)
                {
                    if (!_leaveConnected)
                        _dut.Open (_serialNumber, _slaveAddress);

                    _dut.SetAddress (address);
                    _dut.Write (data);

                    if (!_leaveConnected)
                        _dut.Close ();
                }
            }
            catch (Exception e)
            {
                DUTException re = new DUTException ("WriteRegister failed on address " + address.ToString () + ". - " + e.Message);

                re.Log ();

                throw re;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Processes a read memory register command through the low level controller.
        /// </summary>
        /// <remarks>
        /// Sets the bank bit when necessary.
        /// </remarks>
        protected void ReadRAM (ref RegisterMap map)
        {
            ReadRAM (ref map, ref this._dut, this._serialNumber, this._slaveAddress);
        }

        /// <summary>
        /// Processes a read memory register command through the low level controller.
        /// </summary>
        /// <param name="map">
        /// Low-level reference to a register map structured class.
        /// </param>
        /// <param name="dutControl">
        /// Low-level reference to a class that implements and abstract (null modem, USB serial, etc.).
        /// </param>
        /// <param name="serialNumber">
        /// Target port name or serial number.
        /// </param>
        /// <param name="slaveAddress">
        /// Target slave address.
        /// </param>
        /// <remarks>
        /// Sets the bank bit when necessary.
        /// </remarks>
        public static void ReadRAM (ref RegisterMap map, ref ILowLevelController dutControl, string serialNumber, int slaveAddress)
        {
            // All reads go into a clone, and the caller's map is replaced only after every read
            // and the sanity check pass. A failed read leaves the original map untouched.
            RegisterMap newMap = map.Clone ();
            int address = 0;
            int oldAddress = 0;

            // An empty map returns at once, without opening the controller.
            if (map.Count > 0)
            {
                oldAddress = newMap.Address (0);
            }
            else
            {
                return;
            }

            try
            {
                dutControl.Open (serialNumber, slaveAddress);

                // Configure the device for the first register in the register map to be read
                if (oldAddress < 255)
                {
                    SetPageBit (0x00, ref dutControl);
                }
                else if ((oldAddress > 255) && (oldAddress < 511))
                {
                    SetPageBit (0x01, ref dutControl);
                }

                for (int index = 0; index < newMap.Count; index++)
                {
                    address = newMap.Address (index);

                    // If the register to be read is on a different email bank, switch the chip
                    if ((address > 255) && (oldAddress < 256))
                    {
                        SetPageBit (0x01, ref dutControl);
                    }
                    else if ((address < 256) && (oldAddress > 255))
                    {
                        SetPageBit (0x00, ref dutControl);
                    }

                    // Read the register before assigning it manually to smbus write path
                    dutControl.SetAddress (address);
                    newMap.SetRegister (address, dutControl.Read ());

                    oldAddress = address;
                }

                // The chip is always returned to page 0 before closing, so later single-register
                // accesses, which never set a page, start on page 0.
                SetPageBit (0x00, ref dutControl);
                dutControl.Close ();
            }
            catch (Exception e)
            {
                throw e;
            }

            // A map read back as all 0x00 or all 0xFF is treated as no communication, because an
            // absent or unresponsive device typically reads back one of these fixed values. A map
            // that really holds only one of these values will also be rejected.
            int zeroCount = 0, oNesCount = 0;
            for (int n = 0; n < newMap.Count; ++n)
            {
                byte register = newMap.Register (n);
                if (register == 0x00)
                    ++zeroCount;
                if (register == 0xFF)
                    ++oNesCount;
            }

            if (zeroCount == newMap.Count)
            {
                throw new CommunicationException ("Communication Error.  No valid communication established.");
            }
            else if (oNesCount == newMap.Count)
            {
                throw new CommunicationException ("Communication Error.  No valid communication established.");
            }

            // Write map contents to the outgoing/return parameter
            map = newMap.Clone ();
        }

        /// <summary>
        /// Processes a write memory register command through the low level controller.
        /// </summary>
        /// <param name="map">
        /// Low-level reference to a register map structured class.
        /// </param>
        /// <param name="dutControl">
        /// Low-level reference to a class that implements and abstract (null modem, USB serial, etc.).
        /// </param>
        /// <param name="serialNumber">
        /// Target port name or serial number.
        /// </param>
        /// <param name="slaveAddress">
        /// Target slave address.
        /// </param>
        /// <remarks>
        /// Sets the bank bit when necessary.
        /// </remarks>
        public static void WriteRAM (ref RegisterMap map, ref ILowLevelController dutControl, string serialNumber, int slaveAddress)
        {
            int address;
            byte data;
            int oldAddress = 0;

            // This uses the same page-switching scheme as ReadRAM. It does not verify the written
            // values; callers such as ReadRegisterMapFile read back afterwards.
            if (map.Count > 0)
            {
                oldAddress = map.Address (0);
            }
            else
            {
                return;
            }

            try
            {
                dutControl.Open (serialNumber, slaveAddress);

                // Configure the device for the first register in the register map to be written
                if (oldAddress < 255)
                {
                    SetPageBit (0x00, ref dutControl);
                }
                else if ((oldAddress > 255) && (oldAddress < 511))
                {
                    SetPageBit (0x01, ref dutControl);
                }

                for (int index = 0; index < map.Count; index++)
                {
                    address = map.Address (index);

                    // If the register to be written is on a different email bank, switch the chip
                    if ((address > 255) && (oldAddress < 256))
                    {
                        SetPageBit (0x01, ref dutControl);
                    }
                    else if ((address < 256) && (oldAddress > 255))
                    {
                        SetPageBit (0x00, ref dutControl);
                    }

                    data = map.Register (index);
                    dutControl.SetAddress (address);
                    dutControl.Write (data);
                    oldAddress = address;
                }

                // The page register is reset to 0 after writing, so later single-register
                // accesses, which never set a page, start on page 0.
                SetPageBit (0x00, ref dutControl);
                dutControl.Close ();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// write a block of registers into the USB level controller.
        /// </summary>
        /// <param name="map">
        /// Byte array containing the starting page (high byte), start address (low byte), and register block for writing.
        /// </param>
        protected void WriteRAM (ref RegisterMap map)
        {
            WriteRAM (ref map, ref this._dut, this._serialNumber, this._slaveAddress);
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Reads a text file ascii that is formatted like: hex-hex (axx-xx) where a is page bit 1 or 0.
        /// </summary>
        /// <param name="fileName">
        /// A string representation containing where the decoded GUI setting information resides.
        /// </param>
        /// <returns>
        /// An instance of a register map type, which is a memory collection of addresses and register byte contents.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static RegisterMap GenericReadRegisterMapTextFile (string fileName)
        {
            if (!File.Exists (fileName))
            {
                throw new CommunicationException ("File does not exist: " + fileName);
            }
            else
            {
                // The reader is closed by the overload it is passed to, after all lines are read.
                return (GenericReadRegisterMapTextFile (new StreamReader (fileName)));
            }
        }

        /// <summary>
        /// Reads a text file ascii that is formatted like: 'ZZ, PPPPP, RRRRR, AAAAA, CCCCC'.
        /// </summary>
        /// <param name="fileName">
        /// A string representation containing where the decoded GUI setting information resides.
        /// </param>
        /// <returns>
        /// A string array containing n element of part number values.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static string[] GenericRegisterMapPartNumber (string fileName)
        {
            if (!File.Exists (fileName))
            {
                throw new CommunicationException ("File does not exist: " + fileName);
            }
            else
            {
                return (GenericRegisterMapPartNumber (new StreamReader (fileName)));
            }
        }

        /// <summary>
        /// Reads a text file ascii that is formatted like: 'ZZ, PPPPP, RRRRR, AAAAA, CCCCC'.
        /// </summary>
        /// <param name="fileStream">
        /// A stream reader object that is empty or with the reader null pointer pointing to the start of the file.
        /// </param>
        /// <returns>
        /// A string array containing n element of part number values.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static string[] GenericRegisterMapPartNumber (StreamReader fileStream)
        {
            StreamReader streamReader = null;
            string text = "";
            int counter = 1;
            ArrayList arrayList = new ArrayList ();
            string[] part;

            // Open the text file to read the contents and put them in an array
            try
            {
                streamReader = fileStream;

                while (true)
                {
                    text = streamReader.ReadLine ();
                    // The whole file is read into memory first, so the reader is closed before
                    // parsing starts, and a parse error cannot leave the file open.
                    if (text == null)
                        break;
                    arrayList.Add (text);
                    counter++;
                }
            }
            catch (IOException ie1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ie1.Message);
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close ();
            }

            part = null;

            // Loop through the array of text in the register file
            try
            {
                for (counter = 0; counter < arrayList.Count; counter++)
                {
                    // Only the text after the first "//" is tested. A part-number comment line
                    // must start right after the marker, with no space, to match.
                    part = Regex.Split ((string) arrayList[counter], "//");

                    // Skip comments unless this is the register info line we are looking for
                    // Toss out all of the text lines to get to the one with the part number. The part number
                    // comment line can be either 'Si533x' or 'si533x'.
                    if (part.Length > 1
                        && (part[1].StartsWith ("Si533x") || part[1].StartsWith ("si533x")))
                    {
                        // On the part number comment line, returning the part number string.
                        return (Regex.Split (Regex.Split ((string) arrayList[counter], "=")[1], ","));
                    }
                }
            }
            catch (ArgumentOutOfRangeException ae1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ae1.Message);
            }
            catch (Exception e1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + e1.Message);
            }

            // Null, not an empty array, means no part-number line was found.
            return (null);
        }

        /// <summary>
        /// Reads a text file ascii that is formatted like: hex-hex (axx-xx) where a is page bit 1 or 0.
        /// </summary>
        /// <param name="fileStream">
        /// A stream reader object that is empty or with the reader null pointer pointing to the start of the file.
        /// </param>
        /// <returns>
        /// An instance of a register map type, which is a memory collection of addresses and register byte contents.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static RegisterMap GenericReadRegisterMapTextFile (StreamReader fileStream)
        {
            StreamReader streamReader = null;
            string text = "";
            int counter = 1;
            ArrayList arrayList = new ArrayList ();
            string[] tmp;
            string[] addressRegister;
            ArrayList addresses = new ArrayList ();
            ArrayList registers = new ArrayList ();
            
            text = "";
            int posn = 0;
            RegisterMap map;

            // Open the text file to read the contents and put them in an array
            try
            {
                streamReader = fileStream;

                while (true)
                {
                    text = streamReader.ReadLine ();
                    if (text == null)
                        break;
                    arrayList.Add (text);
                    counter++;
                }
            }
            catch (IOException ie1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ie1.Message);
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close ();
                }
            }

            tmp = null;
            addressRegister = null;
            addresses = new ArrayList ();
            registers = new ArrayList ();
            text = "";
            posn = 0;


            // Loop through the array of text in the register file
            try
            {
                for (counter = 0; counter < arrayList.Count; counter++)
                {
                    // Any text after "//" is ignored. Lines that start with "//" or are empty give
                    // an empty first part and are skipped.
                    addressRegister = Regex.Split ((string) arrayList[counter], "//");

                    // Check that the line is not blank or at least not a comment line
                    if (addressRegister[0].Length > 0)
                    {
                        tmp = Regex.Split (addressRegister[0], "-");

                        // Each data line must have exactly one '-' before any comment, splitting
                        // it into address and value.
                        if (tmp.Length != 2)
                            throw new CommunicationException ("Register format on line " + counter.ToString () + " is incorrect: " + tmp.Length.ToString () + " - " + text);

                        // The address is parsed as decimal, not hex. For example, "300-1Fh0x..."
                        // gives address 300, which is on page 1 because it is above 255.
                        addresses.Add (Int32.Parse (tmp[0]));

                        // The value is the hex text before the first "0x" in the part after the
                        // dash. For example, "5-A3 0x" yields 0xA3. A value with no "0x" anywhere
                        // is rejected.
                        posn = tmp[1].IndexOf ("0x");
                        if (posn > -1)
                        {
                            registers.Add (byte.Parse (tmp[1].Substring (0, posn), NumberStyles.HexNumber));
                        }
                        else
                        {
                            throw new CommunicationException ("Register format is incorrect.  0x needed on line " + counter.ToString ());
                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException ae1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ae1.Message);
            }
            catch (FormatException fe1)
            {
                // The line number in these messages is zero-based, and the quoted text is always
                // empty, because text is cleared before parsing.
                throw new CommunicationException ("Cannot parse integer from text/line number " + counter.ToString () + " - \"" + text + "\". " + fe1.Message);
            }
            catch (Exception e1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + e1.Message);
            }

            // Construct map from arrays
            map = new RegisterMap (false);
            for (counter = 0; counter < addresses.Count; counter++)
            {
                map.AddRegister ((int) addresses[counter], (byte) registers[counter]);
            }

            return (map);
        }

        /// <summary>
        /// Reads a text file ascii that is formatted like: '58, 256, 131, 3, 80');.
        /// </summary>
        /// <param name="fileName">
        /// A string representation containing where the decoded GUI setting information resides.
        /// </param>
        /// <returns>
        /// A string containing the pull range.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static string GenericRegisterMapPullRange (string fileName)
        {
            if (!File.Exists (fileName))
            {
                throw new CommunicationException ("File does not exist: " + fileName);
            }
            else
            {
                return (GenericRegisterMapPullRange (new StreamReader (fileName)));
            }
        }

        /// <summary>
        /// Reads a text file ascii that is formatted like: '58, 256, 131, 3, 80');.
        /// </summary>
        /// <param name="fileStream">
        /// A stream reader object that is empty or with the reader null pointer pointing to the start of the file.
        /// </param>
        /// <returns>
        /// A string containing the pull range.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static string GenericRegisterMapPullRange (StreamReader fileStream)
        {
            StreamReader streamReader = null;
            string text = "";
            int counter = 1;
            ArrayList arrayList = new ArrayList ();
            string[] part;

            // Open the text file to read the contents and put them in an array
            try
            {
                streamReader = fileStream;

                while (true)
                {
                    text = streamReader.ReadLine ();
                    if (text == null)
                        break;
                    arrayList.Add (text);
                    counter++;
                }
            }
            catch (IOException ie1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ie1.Message);
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close ();
            }

            part = null;


            // Loop through the array of text in the register file
            try
            {
                for (counter = 0; counter < arrayList.Count; counter++)
                {
                    part = Regex.Split ((string) arrayList[counter], "//");

                    // Skip comments unless this is the register info line we are looking for
                    // Toss out all of the text lines to get to the one with the pull range. The pull range
                    // comment line can be either 'Pull range' or 'Pullable range'.
                    if (part.Length > 1
                        && (part[1].StartsWith ("Pull range") || part[1].StartsWith ("Pullable range")))
                    {
                        // On the pull range comment line, returning the pull range string.
                        return (Regex.Split ((string) arrayList[counter], ":")[1]);
                    }
                }
            }
            catch (ArgumentOutOfRangeException ae1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ae1.Message);
            }
            catch (Exception e1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + e1.Message);
            }

            // An empty string, not null, means no pull-range line was found.
            return ("");
        }

        /// <summary>
        /// Reads a text file ascii that is formatted has comment text.
        /// </summary>
        /// <param name="fileName">
        /// A string representation containing where the decoded GUI setting information resides.
        /// </param>
        /// <returns>
        /// A string containing the entire text of the file comment block.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static string GenericRegisterMapComments (string fileName)
        {
            if (!File.Exists (fileName))
            {
                throw new CommunicationException ("File does not exist: " + fileName);
            }
            else
            {
                return (GenericRegisterMapComments (new StreamReader (fileName)));
            }
        }

        /// <summary>
        /// Reads a text file ascii that is formatted has comment text.
        /// </summary>
        /// <param name="fileStream">
        /// A stream reader object that is empty or with the reader null pointer pointing to the start of the file.
        /// </param>
        /// <returns>
        /// A string containing the entire text of the file comment block.
        /// </returns>
        /// <remarks>
        /// An exception is thrown if the file name provided does not exist or a data processing error occurs.
        /// </remarks>
        public static string GenericRegisterMapComments (StreamReader fileStream)
        {
            StreamReader streamReader = null;
            string text = "";
            int counter = 1;
            ArrayList arrayList = new ArrayList ();
            string[] part;
            string result = "";
            int commentStart = 0;
            int commentEnd = 0;

            // Open the text file to read the contents and put them in an array
            try
            {
                streamReader = fileStream;

                while (true)
                {
                    text = streamReader.ReadLine ();
                    if (text == null)
                        break;
                    arrayList.Add (text);
                    counter++;
                }
            }
            catch (IOException ie1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ie1.Message);
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close ();
            }

            part = null;
            result = "";
            commentStart = 0;
            commentEnd = 0;

            // Loop through the array of text in the register file
            try
            {
                for (counter = 0; counter < arrayList.Count; counter++)
                {
                    if (Convert.ToString (arrayList[counter]).Contains ("// COMMENT START")
                        || Convert.ToString (arrayList[counter]).Contains ("// COMMENTS START"))
                    {
                        // If the start or end markers appear more than once, the last one of each
                        // wins. If either is missing, it stays 0 and the loop below collects
                        // nothing unless the end comes after the start.
                        commentStart = counter + 1;
                    }
                    if (Convert.ToString (arrayList[counter]).Contains ("// COMMENT END")
                        || Convert.ToString (arrayList[counter]).Contains ("// COMMENTS END"))
                    {
                        commentEnd = counter;
                    }
                }

                // The marker lines themselves are excluded. Only text after the first "//" on each
                // inner line is collected, and lines with no "//" are dropped.
                for (counter = commentStart; counter < commentEnd; counter++)
                {
                    part = Regex.Split ((string) arrayList[counter], "//");
                    // Collect the text following the comment marker on each line of the comment block.
                    if (part.Length > 1)
                        result += (part[1] + System.Environment.NewLine);
                }
            }
            catch (ArgumentOutOfRangeException ae1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ae1.Message);
            }
            catch (Exception e1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + e1.Message);
            }

            return (result);
        }
        #endregion

        #region Public Instance Methods
        /// <summary>
        /// Processes a read-setting command through the low level controller.
        /// </summary>
        /// <param name="settingName">
        /// A string reference to a defined setting definition.
        /// </param>
        /// <returns>
        /// The setting value or content of the read found at mapped address defined generic description xml file setting value mask bits.
        /// This is a decimal forced value of the masked register reads.
        /// </returns>
        /// <remarks>
        /// All exceptions are caught, logged, and re-thrown.
        /// </remarks>
        public Int64 ReadSetting (string settingName)
        {
            Int64 value = 0;

            // Check for invalid setting name.
            if (settingName == null)
            {
                DUTException ue = new DUTException (
                    "Setting Name provided is null.");

                ue.Log ();

                throw ue;
            }

            settingName = settingName.ToLower ();

            // Check to see if device family descriptor metadata defines the given setting name.
            if (this._settings.ContainsKey (settingName))
            {
                try
                {
                    // Retrieve the setting information object from the hash table using the given setting name and cast it to the correct type.
                    chipConfigGroupSetting settingInformation = ((chipConfigGroupSetting) _settings.GetValueByKey (settingName));
                    for (int index = 0; index < settingInformation.register.Length; index++)
                    {
                        register registerStruct = settingInformation.register[index];

                        // Each register is read through ReadRegister, so when connected this reads
                        // the chip, possibly with one open/close per register.
                        byte registerValue = (byte) ReadRegister ((int) registerStruct.addr);
                        byte mask = (byte) registerStruct.mask;
                        // Each field is masked, shifted down to bit 0, then placed at its lsb
                        // position in the result. For example, with register 0xB4, mask 0xF0,
                        // startBit 4 and lsb 8: (0xB4 & 0xF0) >> 4 = 0xB, and 0xB << 8 = 0xB00.
                        int localValue = (registerValue & mask) >> registerStruct.startBit;
                        value += (Int64) (localValue) << registerStruct.lsb;
                    }

                    return (value);
                }
                catch (Exception e)
                {
                    DUTException ue = new DUTException (
                        "ReadSetting failed: " + settingName + " - " + e.Message);

                    ue.Log ();

                    throw ue;
                }
            }
            else
            {
                DUTException ue = new DUTException (
                            "Setting does not exist: " + settingName);

                ue.Log ();

                throw ue;
            }
        }

        /// <summary>
        /// Processes a write-setting command through the low level controller.
        /// </summary>
        /// <param name="settingName">
        /// A string reference to a defined setting definition.
        /// </param>
        /// <param name="settingValue">
        /// The setting value.
        /// </param>
        /// <remarks>
        /// All exceptions are caught, logged, and re-thrown.
        /// </remarks>
        public void WriteSetting (string settingName, Int64 settingValue)
        {
            // Check for invalid setting name.
            if (settingName == null)
            {
                DUTException ue = new DUTException (
                    "Setting Name provided is null.");

                ue.Log ();

                throw ue;
            }

            settingName = settingName.ToLower ();

            // Check to see if device family descriptor metadata defines the given setting name.
            if (this._settings.ContainsKey (settingName))
            {
                try
                {
                    // Retrieve the setting information object from the hash table using the given setting name and cast it to the correct type.
                    chipConfigGroupSetting settingInformation = ((chipConfigGroupSetting) _settings.GetValueByKey (settingName));

                    // Check for write restriction.
                    if (settingInformation.readOnly)
                    {
                        DUTException ue = new DUTException (
                            "Setting is marked as a read-only setting.");

                        ue.Log ();

                        throw ue;
                    }

                    // Check to see if the given value is with in the range of the number of bits defined by the number of bits attribute piece of the setting.
                    if (settingValue > (Math.Pow (2, settingInformation.numberOfBits) - 1))
                    {
                        DUTException ue = new DUTException (
                            "Setting value exceeds maximum value for given number of bits represented: " + settingName);

                        ue.Log ();

                        throw ue;
                    }

                    // Write the given value to the associated registers.
                    for (int index = 0; index < settingInformation.register.Length; index++)
                    {
                        register registerStruct = settingInformation.register[index];
                        // This is read-modify-write. The current register is read first so that
                        // bits outside the mask keep their value.
                        byte newSettingValue = (byte) ReadRegister ((int) registerStruct.addr);
                        byte mask = (byte) registerStruct.mask;
                        // The value is shifted right by lsb, placed at startBit, then masked. For
                        // example, with 0xB00, lsb 8, startBit 4 and mask 0xF0, the result is
                        // 0xB0.
                        Int64 actualValue = settingValue >> registerStruct.lsb << registerStruct.startBit & mask;
                        // The kept bits and the new field bits do not overlap, because they come
                        // from opposite sides of the mask, so adding them gives the same result as
                        // OR.
                        int overlayValue = (byte) (~mask & newSettingValue) + (byte) actualValue;

                        WriteRegister ((int) registerStruct.addr, (byte) overlayValue);
                    }
                }
                catch (Exception e)
                {
                    DUTException ue = new DUTException (
                        "WriteSetting failed: " + settingName + " - " + e.Message);

                    ue.Log ();

                    throw ue;
                }
            }
            else
            {
                DUTException ue = new DUTException (
                            "Setting does not exist: " + settingName);

                ue.Log ();

                throw ue;
            }
        }
        #endregion

        #region Public Instance Events
        /// <summary>
        /// Clients for event implement internal method as event handler.
        /// </summary>
        public event SendStatusMessageEventHandler SendStatusMessage;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Raise an event to send a status message string that is used to update the main GUI status line with any over-all explanation of what is going on.
        /// </summary>
        /// <param name="message"></param>
        protected void RaiseSendStatusMessageEvent (string message)
        {
            // The handler is copied first so a subscriber removed on another thread between the
            // null check and the call cannot cause a null dereference.
            SendStatusMessageEventHandler handler = SendStatusMessage;
            if (handler != null)
                handler (message);
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Read this text file to see if the chip has been configured for external xtal crystal input mode.
        /// </summary>
        /// <param name="fileName">
        /// Full path and file name to the ascii text file.
        /// </param>
        /// <returns>
        /// The parts of the input mode line, or null if the file holds no such line.
        /// </returns>
        /// <remarks>
        /// Exception thrown if the contained text register text string is incorrectly formatted.
        /// </remarks>
        public static string[] UseXTAL (string fileName)
        {
            if (!File.Exists (fileName))
            {
                throw new CommunicationException ("File does not exist: " + fileName);
            }
            else
            {
                return (UseXTAL (new StreamReader (fileName)));
            }
        }

        /// <summary>
        /// Read this text file to see if the chip has been configured for clkin clock input mode.
        /// </summary>
        /// <param name="fileName">
        /// Full path and file name to the ascii text file.
        /// </param>
        /// <returns>
        /// The parts of the input mode line, or null if the file holds no such line.
        /// </returns>
        /// <remarks>
        /// Exception thrown if the contained text register text string is incorrectly formatted.
        /// </remarks>
        public static string[] UseCLKIN (string fileName)
        {
            if (!File.Exists (fileName))
            {
                throw new CommunicationException ("File does not exist: " + fileName);
            }
            else
            {
                return (UseCLKIN (new StreamReader (fileName)));
            }
        }

        /// <summary>
        /// Read this text file to see if the chip has been configured for external xtal crystal input mode.
        /// </summary>
        /// <param name="fileStream">
        /// A stream reader object that is empty or with the reader null pointer pointing to the start of the file.
        /// </param>
        /// <returns>
        /// The parts of the input mode line, or null if the file holds no such line.
        /// </returns>
        /// <remarks>
        /// Exception thrown if the contained text register text string is incorrectly formatted.
        /// </remarks>
        public static string[] UseXTAL (StreamReader fileStream)
        {
            StreamReader streamReader = null;
            string text = "";
            int counter = 1;
            ArrayList arrayList = new ArrayList ();
            string[] xtal;

            // Open the text file to read the contents and put them in an array
            try
            {
                streamReader = fileStream;

                while (true)
                {
                    text = streamReader.ReadLine ();
                    if (text == null)
                        break;
                    arrayList.Add (text);
                    counter++;
                }
            }
            catch (IOException ie1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ie1.Message);
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close ();
            }

            xtal = null;

            // Loop through the array of text in the register file
            try
            {
                for (counter = 0; counter < arrayList.Count; counter++)
                {
                    xtal = Regex.Split ((string) arrayList[counter], "//");
                    // Skip comments unless this is the reference clock line we are looking for
                    if (xtal.Length > 1
                        && (xtal[1].StartsWith ("-Input mode") || xtal[1].StartsWith ("Input mode")))
                    {
                        // The line is split on " :", including the leading space. A colon without
                        // a space before it does not split.
                        return (Regex.Split ((string) arrayList[counter], " :"));
                    }
                }
            }
            catch (Exception e1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + e1.Message);
            }

            return (null);
        }

        /// <summary>
        /// Read this text file to see if the chip has been configured for external clock input mode.
        /// </summary>
        /// <param name="fileStream">
        /// A stream reader object that is empty or with the reader null pointer pointing to the start of the file.
        /// </param>
        /// <returns>
        /// The parts of the input mode line, or null if the file holds no such line.
        /// </returns>
        /// <remarks>
        /// Exception thrown if the contained text register text string is incorrectly formatted.
        /// </remarks>
        public static string[] UseCLKIN (StreamReader fileStream)
        {
            StreamReader streamReader = null;
            string text = "";
            int counter = 1;
            ArrayList arrayList = new ArrayList ();
            string[] clkin;

            // Open the text file to read the contents and put them in an array
            try
            {
                streamReader = fileStream;

                while (true)
                {
                    text = streamReader.ReadLine ();
                    if (text == null)
                        break;
                    arrayList.Add (text);
                    counter++;
                }
            }
            catch (IOException ie1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + ie1.Message);
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close ();
            }

            clkin = null;

            // Loop through the array of text in the register file
            try
            {
                for (counter = 0; counter < arrayList.Count; counter++)
                {
                    clkin = Regex.Split ((string) arrayList[counter], "//");
                    // Skip comments unless this is the reference clock line we are looking for
                    if (clkin.Length > 1
                        && (clkin[1].StartsWith ("-Input mode") || clkin[1].StartsWith ("Input mode")))
                    {
                        // This uses the same match as UseXTAL, so both methods return the same
                        // input-mode line and callers must inspect its parts to tell the modes
                        // apart.
                        return (Regex.Split ((string) arrayList[counter], " :"));
                    }
                }
            }
            catch (Exception e1)
            {
                throw new CommunicationException ("Cannot read text/line number " + counter.ToString () + " - \"" + text + "\". " + e1.Message);
            }

            return (null);
        }
        #endregion
    }

    /// <summary>
    /// General purpose exception derived specifically for reporting errors that occur in the DUTBase class and its children.
    /// </summary>
    public class DUTException : LoggableException
    {
        #region Public Instance Constructors
        public DUTException ()
        {
        }

        public DUTException (String message)
            : base (message)
        {
        }
        #endregion
    }
}
