using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.MCUInterfaceExpanded
{
    /// <summary>
    /// Provide an abstract method to keep track of the 
    /// status of the internal BaseClockControl object
    /// </summary>
    /// <remarks>
    /// <para>
    /// This extends the DUT base class to be used by 
    /// both SMBUSDUT and UDP_DUT.
    /// </para>
    /// </remarks>
    public abstract class DUTBase
    {
        #region -- Delegate Declaration -- 

        /// <summary>
        /// Delegate to track connectivity.
        /// </summary>
        /// <param name="message">status message to pass.</param>
        public delegate void SendStatusMessageEventHandler( string message );
        #endregion

        #region -- Event Declaration --	

        /// <summary>
        /// Event to track the connectivity of this device.
        /// </summary>
        public event DUTBase.SendStatusMessageEventHandler SendStatusMessage;

        /// <summary>
        /// Fires the single instance handler
        /// </summary>
        /// <param name="message"></param>
        protected void RaiseSendStatusMessageEvent( string message )
        {
            // SendStatusMessage is invoked without a null check, so raising the event with no
            // subscriber attached throws a NullReferenceException.
            SendStatusMessage( message );
        }


        #endregion

        #region -- Member and Field Declaration --

        /// <summary>
        /// Reference to the device register map.
        /// </summary>
        protected RegisterMap _map;

        /// <summary>
        /// flag to indicate whether or not the DUT
        /// is connected for read/write operations
        /// </summary>
        protected bool _connected;

        /// <summary>
        /// Reference to the serial number or mcuIdentifier of the MCU
        /// passed to the constructor and stored here
        /// </summary>
        protected string _serialNumber;

        /// <summary>
        /// Refernce to the low level control object
        /// that accesses the microcontroller and therefore
        /// the target clock generator device
        /// </summary>
        protected ILowLevelController _dut;

        /// <summary>
        /// The I2C slave address of the clock device (non-shifted).
        /// </summary>
        protected int _slaveAddress;

        /// <summary>
        /// Reference to the XML configuration file.
        /// </summary>
        protected XMLDataInterface _data;
        /// <summary>
        /// Settings table for the chip type chosen in Open, keyed by lower-case setting name; it
        /// stays null until Open runs, so setting lookups before Open throw.
        /// </summary>
        protected HashedArrayList _settings;

        /// <summary>
        /// Field to determine whether or not to leave
        /// the DUT connected throughout operations.
        /// This is helpful when doing multiple transactions
        /// with the MCU.
        /// </summary>
        protected bool _leaveConnected;

        #endregion

        #region -- Constructor --

        /// <summary>
        /// Creates a DUT object specific to the Dut type
        /// </summary>
        /// <param name="registerMapStream">Input register map data stream</param>
        /// <param name="configXMLStream">Input configuration XML file data stream</param>
        protected DUTBase( Stream registerMapStream, Stream configXMLStream )
        {
            // is this device connected?
            _connected = false;
            // Persistent connection starts off, so each register access opens and closes the
            // bridge itself until PersistConnection is set.
            _leaveConnected = false;

            // Any failure loading the map or the configuration is rethrown as a logged
            // DUTException carrying only the inner message; the original stack trace is not kept.
            try
            {
                // Load the specified register map stream
                //-----------------------------------------
                _map = new RegisterMap( registerMapStream, true );

                // Create the XML Data and load the settings for this device.
                //-----------------------------------------------------------
                _data = new XMLDataInterface();
                // The register map is loaded before the configuration, so a bad map stream fails
                // first and the configuration stream is never read.
                _data.LoadXMLDataFromStream( configXMLStream );
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "DUTBase(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }

        /// <summary>
        /// Creates a DUT object specific to the Dut type
        /// </summary>
        /// <param name="registerMapTextFile">Input register map file</param>
        /// <param name="configXMLFile">Input configuration XML file</param>
        protected DUTBase( string registerMapTextFile, string configXMLFile )
        {
            // is this device connected?
            _connected = false;
            // Same initial state as the stream constructor: disconnected, and no persistent
            // connection.
            _leaveConnected = false;

            try
            {
                // Load the specified register map
                //---------------------------------
                _map = new RegisterMap( registerMapTextFile, true );

                // Create the XML Data and load the settings for this device.
                //-----------------------------------------------------------
                _data = new XMLDataInterface();
                // File paths are passed through as given; a missing file shows up here as the
                // wrapped DUTException.
                _data.LoadXMLDataFromFile( configXMLFile );
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "DUTBase(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }

        /// <summary>
        /// Creates a DUT object specific to the Dut type
        /// </summary>
        /// <param name="regMap">Input register map data</param>
        /// <param name="configXMLStream">Input configuration XML file data stream</param>
        protected DUTBase( RegisterMap regMap, Stream configXMLStream )
        {
            // is this device connected?
            _connected = false;
            // Same initial state as the other constructors.
            _leaveConnected = false;

            try
            {
                // Load the specified register map
                //---------------------------------
                _map = regMap;

                // Create the XML Data and load the settings for this device.
                //-----------------------------------------------------------
                _data = new XMLDataInterface();
                _data.LoadXMLDataFromStream( configXMLStream );
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "DUTBase(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }

        #endregion 

        #region -- Member Functions --
        /// <summary>
        /// Used to log messages locally.
        /// </summary>
        /// <param name="message">String to get logged.</param>
        protected void LogStatus( string message )
        {
            // Status text goes only to the shared status log; nothing is raised through
            // SendStatusMessage here.
            StatusLogFile.WriteLine( message );
        }

        /// <summary>
        /// Used to open the connection to the target MCU and therefore associcated device
        /// </summary>
        /// <remarks>
        /// <para>
        /// This opens the connections to the microcontroller - the microcontroller
        /// passes along instructions to the target device via I2C, this function
        /// does not attempt to locate or access the target device through this connection
        /// </para>
        /// <para>
        /// The implementer should record the mcuIdentifier before passing it to the base
        /// class' constructor
        /// </para>
        /// </remarks>
        /// <param name="connected">flag to determine whether or not the device is connected or disconnected</param>
        /// <param name="chipType">device part number</param>
        /// <param name="mcuIdentifier">the target MCU unique identifier</param>
        /// <param name="slaveAddress">I2C slave address of the target device</param>
        protected void Open( bool connected, String chipType, String mcuIdentifier, int slaveAddress )
        {
            // set the local connection variable
            _connected = connected;

            // The identifier and slave address stored here are the ones later passed to every
            // _dut.Open call, so they must be set before any register access.
            _serialNumber = mcuIdentifier;

            // populate the SMBUSDUT-specific variables
            _slaveAddress = slaveAddress;

            // Actual model of the chip being used e.g. "Si5380A"
            _settings = _data.GetRegisterMap( chipType );

            // sanity check the data
            if ( _settings == null )
            {
                DUTException ex = new DUTException( "Select chip not recognized as a Si3360/Si3361: " + chipType );
                ex.Log();
                throw ( ex );
            }
            // A chip that is known but has no settings is refused too, so SettingCount and the
            // setting lookups never run against an empty table.
            if ( _settings.Count == 0 )
            {
                DUTException ex = new DUTException( "No settings available for Si513x: " + chipType );
                ex.Log();
                throw ( ex );
            }
        }

        /// <summary>
        /// Opens the device and fills in the register map with the
        /// device settings in the specified file.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Whether or not data will be written to the part rests on if the connected flag is set
        /// true, the file simply contains the data that should be written to the device.
        /// </para>
        /// </remarks>
        /// <param name="connected">flag to determine whether or not the device is connected or disconnected</param>
        /// <param name="chipType">device part number</param>
        /// <param name="mcuIdentifier">the target MCU unique identifier</param>
        /// <param name="slaveAddress">I2C slave address of the target device</param>
        /// <param name="registerMapFile">a file containing register map data</param>
        protected void Open( bool connected, String chipType, String mcuIdentifier, int slaveAddress, String registerMapFile )
        {
            // The settings table is loaded first, then the file content is applied, so a bad chip
            // type fails before the register map file is read.
            Open( connected, chipType, mcuIdentifier, slaveAddress );
            // When connected, this step writes the file content to the device and reads it back;
            // otherwise it only merges the content into the in-memory map.
            ReadRegisterMapFile( registerMapFile );
        }

        #endregion

        #region -- Public Properties --
        /// <summary>
        /// Access to the connection status of this device
        /// </summary>
        public bool Connected
        {
            set
            {
                // Setting the flag only changes whether later reads and writes reach the device;
                // no connection is opened or closed here.
                _connected = value;
            }
            get
            {
                return _connected;
            }
        }
        /// <summary>
        /// get/set the behavior of this device for keeping the DUT
        /// connected throughout multiple operations.
        /// </summary>
        public bool PersistConnection
        {
            set
            {
                // update only when the value is different than before
                if ( _leaveConnected != value )
                {
                    // set the flag being sure to open the connection
                    // should the change be positive (leaving connected);
                    _leaveConnected = value;

                    // when the DUT is connected, open the connection to keep it
                    // or close it to release it.
                    if ( _connected )
                    {
                        // The bridge is opened here only when the device is marked connected, so
                        // turning persistence on while disconnected opens nothing until a later
                        // access.
                        if ( _leaveConnected )
                        {
                            // This open stays in place across ReadRegister and WriteRegister
                            // calls, because both skip their own Open and Close while
                            // _leaveConnected is true.
                            _dut.Open( _serialNumber, _slaveAddress );
                        }
                        else
                        {
                            // Turning persistence off releases the connection that was kept open.
                            _dut.Close();
                        }
                    }
                }
            }
            get
            {
                return _leaveConnected;
            }
        }
        /// <summary>
        /// Property to get the serial number of the MCU which is 
        /// housing the target clock control device.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
        }
        /// <summary>
        /// Property to get/set the device slave address (non-shifted).
        /// </summary>
        public int SlaveAddress
        {
            get
            {
                return _slaveAddress;
            }
            set
            {
                _slaveAddress = value;
            }
        }
        /// <summary>
        /// Property to get the count of all settings avialable for this device
        /// </summary>
        /// <remarks>
        /// <para>This value includes frequency settings as well as device settings</para>
        /// </remarks>
        public int SettingCount
        {
            get
            {
                // Throws if Open has not run, because _settings is still null.
                return _settings.Count;
            }
        }
        /// <summary>
        /// Property to access a copy of the current device map settings
        /// </summary>
        public RegisterMap CurrentMap
        {
            get
            {
                // A clone is returned, so the caller's edits do not reach this device's map;
                // CurrentMapInstance returns the live object.
                return _map.Clone();
            }
        }
        /// <summary>
        /// Property to access the current device map settings
        /// </summary>
        public RegisterMap CurrentMapInstance
        {
            get
            {
                // The live map is returned; changes made through it alter the cached register
                // values without writing to the device.
                return _map;
            }
        }
        #endregion

        #region -- Setting Information Functions --

        /// <summary>
        /// Gets information for a specific setting.
        /// </summary>
        /// <param name="settingName">The setting for which settings
        /// inforamtion is being gathered.</param>
        /// <returns>An object with the settings information</returns> 

        public chipConfigGroupSetting GetSettingInformation( string settingName )
        {
            // The null check must come before ToLower, which is called on the name below.
            if ( settingName == null )
            {
                DUTException ex = new DUTException( "get setting information: setting name is null" );
                ex.Log();
                throw ( ex );
            }

            // Lookup ignores case, because the name is lower-cased before it is matched against
            // the keys.
            if ( _settings.ContainsKey( settingName.ToLower() ) )
            {
                return (chipConfigGroupSetting)_settings.GetValueByKey( settingName.ToLower() );
            }
            else
            {
                DUTException ex = new DUTException( "Setting not supported: " + settingName );
                ex.Log();
                throw ( ex );
            }
        }
        /// <summary>
        /// returns the setting information for the specified setting index starting
        /// at zero
        /// </summary>
        /// <param name="settingIndex">zero-based specification of the internal device
        /// setting availabe</param>
        /// <returns>an object containing all setting information</returns>

        public chipConfigGroupSetting GetSettingInformation( int settingIndex )
        {
            // The valid range is 0 to SettingCount - 1; anything outside it, including negatives,
            // falls through to the throw.
            if ( settingIndex > -1 )
            {
                if ( settingIndex < this.SettingCount )
                {
                    return (chipConfigGroupSetting)_settings.GetValueByIndex( settingIndex );
                }
            }
            DUTException ex = new DUTException( "Setting index out of valid range" );
            ex.Log();
            throw ( ex );
        }

        #endregion

        #region -- Generic Methods To Read Registers And RAM --

        /// <summary>
        /// Selects the register page of the device by writing the
        /// page number to the page register.
        /// </summary>
        /// <param name="pageNumber">The page to select.</param>
        /// <param name="dutControl">Low level interface.</param>
        public static void SetPageBit( byte pageNumber, ref ILowLevelController dutControl )
        {
            try
            {
                // Register 0xFF is the page select register; the page number is written to it in
                // place of a register address.
                dutControl.SetAddress( 0xFF );
                dutControl.Write( pageNumber );
            }
            catch ( CommunicationException ex )
            {
                // The message is rethrown with the page number added; the inner exception object
                // is not kept.
                throw new CommunicationException( "DUTBase.SetPageBit(), error selecting page " + pageNumber.ToString() + ": " + ex.Message );
            }
        }

        /// <summary>
        /// Implemented in base class, called by subclasses
        /// </summary>
        /// <param name="registerMapTextFile"></param>
        public void ReadRegisterMapFile( string registerMapTextFile )
        {
            // validate the file exists before doing anything
            if ( registerMapTextFile == null )
            {
                DUTException ex = new DUTException( "ReadRegisterMapFile(): null file name" );
                ex.Log();
                throw ( ex );
            }

            // Logging happens before parsing, so a failed load still leaves a record of the file
            // name.
            LogStatus( "ReadRegisterMapFile(), loading file: " + registerMapTextFile + " ..." );

            try
            {
                // read a register map from the specified text file
                RegisterMap tempMap;
                // The whole file is parsed before anything is written, so a malformed line aborts
                // the load with neither the device nor the map changed.
                tempMap = GenericReadRegisterMapTextFile( registerMapTextFile );

                // update the register map and the target device only if
                // we actually have a connection
                //---------------------------------------------------------

                // Write the new current map to the connected device 
                // Read it back so we can validate we are properly connected to a device
                // and so we have a correct reflection between the connected device and our map. 
                // [Note that many of these registers are volatile, but we still map out 
                // all register state as best we can].
                if ( _connected )
                {
                    // Only the addresses in the file are written to the device.
                    WriteRAM( ref tempMap );
                    // The whole cached map is then read back from the device, so registers left
                    // out of the file are also refreshed; an all-0x00 or all-0xFF result throws
                    // here.
                    ReadRAM( ref _map );
                }
                // Otherwise, just add the file content to the existing map
                else
                {
                    // Offline, each file entry overwrites or adds that address in the existing
                    // map, and registers not named in the file keep their values.
                    for ( int i = 0; i < tempMap.Count; i++ )
                        _map.SetRegister( tempMap.Address( i ), tempMap.Register( i ) );
                }
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.ReadRegisterMapFile(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }
        /// <summary>
        /// Implemented in base class, called by subclasses
        /// </summary>
        /// <param name="registerMapTextFile"></param>
        public virtual void WriteRegisterMapTextFile( string registerMapTextFile )
        {
            try
            {
                // Writes the cached values; nothing is read from the device first, so call
                // ReadAllRegisters beforehand if the device state is wanted.
                _map.WriteRegisterMapTextFile( registerMapTextFile );
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.WriteRegisterMapTextFile(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }

        /// <summary>
        /// This method reads all device registers into memory.
        /// </summary>
        public void ReadAllRegisters()
        {
            LogStatus( "ReadAllRegisters(), reading the RAM" );

            try
            {
                // When disconnected this does nothing and the cached values stay as they are.
                if ( _connected )
                {
                    ReadRAM( ref _map );
                }
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.ReadAllRegisters(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }
        /// <summary>
        /// This method writes all in-memory registers to the device.
        /// </summary>
        public void WriteAllRegisters()
        {
            LogStatus( "WriteAllRegisters(), writing the RAM" );

            try
            {
                // When disconnected nothing is sent; the in-memory map is the only copy.
                if ( _connected )
                {
                    WriteRAM( ref _map );
                }
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.WriteAllRegisters(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }
        /// <summary>
        /// This method allows retrieval of values which have
        /// been previously read from the device.
        /// </summary>
        /// <param name="address">the device register address.</param>
        /// <returns>device register value</returns>
        public byte ReadInMemoryRegister( int address )
        {
            try
            {
                // No device access; the value is whatever was last read, written or loaded from a
                // file.
                return _map.GetRegister( address );
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.ReadInMemoryRegister(): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }
        /// <summary>
        /// This method reads the current register value from
        /// the target device.
        /// </summary>
        /// <param name="address">Register address.</param>
        /// <returns>Register contents.</returns>
        public byte ReadRegister( int address )
        {
            try
            {
                if ( _connected )
                {
                    // Only close and open the connection if we specified to do so
                    // at open.  This is useful for allowing multiple transactions
                    // with the MCU rather than opening and closing at each.
                    if ( !_leaveConnected )
                    {
                        // Each call opens and closes its own connection unless persistence is on,
                        // so a long run of single reads is slower without it.
                        _dut.Open( _serialNumber, _slaveAddress );
                    }
                    
                    // No page select is written here, so an address above 0xFF reaches whichever
                    // page was last selected; ReadRAM always leaves page 0 selected.
                    _dut.SetAddress( address );
                    // The device value is stored in the map before it is returned, so later
                    // in-memory reads see it.
                    _map.SetRegister( address, _dut.Read() );

                    // Only close and open the connection if we specified to do so
                    // at open.  This is useful for allowing multiple transactions
                    // with the MCU rather than opening and closing at each.
                    if (!_leaveConnected )
                    {
                        _dut.Close();
                    }
                }
                // When disconnected, the cached value is returned.
                return _map.GetRegister( address );
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.ReadRegister(" + address.ToString() + "): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }
        /// <summary>
        /// This method writes the current register value to
        /// the target device.
        /// </summary>
        /// <param name="address">Register address.</param>
        /// <param name="data">data to write.</param>
        public void WriteRegister( int address, byte data )
        {
            try
            {
                // The map is updated first, so a failed device write still leaves the new value in
                // memory.
                _map.SetRegister( address, data );

                if ( _connected )
                {
                    // Only close and open the connection if we specified to do so
                    // at open.  This is useful for allowing multiple transactions
                    // with the MCU rather than opening and closing at each.
                    if ( !_leaveConnected )
                    {
                        _dut.Open( _serialNumber, _slaveAddress );
                    }

                    // As in ReadRegister, the page register is not touched here, so addresses
                    // above 0xFF depend on the currently selected page.
                    _dut.SetAddress( address );
                    _dut.Write( data );

                    // Only close and open the connection if we specified to do so
                    // at open.  This is useful for allowing multiple transactions
                    // with the MCU rather than opening and closing at each.
                    if ( !_leaveConnected )
                    {
                        _dut.Close();
                    }
                }
            }
            catch ( Exception ex )
            {
                DUTException dutEx = new DUTException( "BaseClockControlDut.WriteRegister(" + address.ToString() + "): exception thrown.  " + ex.Message );
                dutEx.Log();
                throw ( dutEx );
            }
        }
        /// <summary>
        /// Invokes the hardware access to the Device and read
        /// the registers of the map.
        /// </summary>
        /// <param name="map">It is the device registers</param>
        protected void ReadRAM( ref RegisterMap map )
        {
            // Uses the identifier and slave address saved by Open.
            ReadRAM(ref map, ref _dut, _serialNumber, _slaveAddress);
        }


        /// <summary>
        /// Invokes the hardware access to the Device and read
        /// the registers of the map, switching pages as needed.
        /// </summary>
        /// <param name="map">It is the device registers.</param>
        /// <param name="dutControl">Low level interface.</param>
        /// <param name="serialNumber">platform serial number.</param>
        /// <param name="slaveAddress">slave address</param>
        public static void ReadRAM( ref RegisterMap map, ref ILowLevelController dutControl,
                                    string serialNumber, int slaveAddress )
        {
            // Reads go into a clone, so a failed transfer or a failed sanity check leaves the
            // caller's map unchanged.
            RegisterMap returnMap = map.Clone();
            int index = 0;
            int currAddress = 0;
            if ( map.Count > 0 )
            {
                // The starting page is chosen from the first address, so the maps are expected to
                // be ordered; the page switch below only tests the previous address.
                currAddress = returnMap.Address( 0 );
            }
            else
            {
                // An empty map returns at once, with no bridge access and no all-zero check, which
                // would otherwise treat 0 of 0 as all zeros.
                return;
            }

            try
            {
                dutControl.Open( serialNumber, slaveAddress );

                // set up the I2C mux for the VCO branch (page 0) or the input branch (page 1)
                if ( currAddress < 0xFF )
                {
                    // Address 0xFF itself, and addresses from 0x1FF up, match neither test, so no
                    // page is selected for them before the loop.
                    SetPageBit( 0, ref dutControl );
                }
                else if ( ( currAddress > 0xFF ) && ( currAddress < 0x1FF ) )
                {
                    SetPageBit( 1, ref dutControl );
                }

                for ( int i = 0; i < returnMap.Count; i++ )
                {
                    // Get address and increment address pointer
                    index = returnMap.Address( i );

                    // check to see if we've crossed to a new page
                    if ( ( index > 0xFF ) && ( currAddress < 0x100 ) )
                    {
                        SetPageBit( 1, ref dutControl );
                    }
                    else if ( ( index < 0x100 ) && ( currAddress > 0xFF ) )
                    {
                        SetPageBit( 0, ref dutControl );
                    }

                    // The page number is carried by the page register, so only the low byte of the
                    // address should matter to the device; the full int is passed on as given.
                    dutControl.SetAddress( index );
                    returnMap.SetRegister( index, dutControl.Read() );
                    currAddress = index;
                }

                // Set back to default page = 0
                SetPageBit( 0, ref dutControl );
                // This closes the connection regardless of PersistConnection, so a persistent
                // connection is released by every ReadRAM and WriteRAM.
                dutControl.Close();
            }
            catch ( Exception ex )
            {
                // Rethrowing with throw ex resets the stack trace. On a failure the connection is
                // not closed and the page is not restored.
                throw ( ex );
            }

            // Now we need to error check the return from the MCU
            // to see if all registers are all 0x00 or all 0xFF
            int numErrors0 = 0;
            int numErrorsF = 0;
            for ( int i = 0; i < returnMap.Count; i++ )
            {
                byte data = returnMap.Register( i );
                if ( data == 0x00 )
                {
                    numErrors0++;
                }
                if ( data == 0xFF )
                {
                    numErrorsF++;
                }
            }

            // Exceptions conditions found
            if ( numErrors0 == returnMap.Count )
            {
                throw ( new CommunicationException( "ReadRAM(), returned data all 0x00 -- there is an error in talking to the device, is the device address correct?" ) );
            }
            if ( numErrorsF == returnMap.Count )
            {
                throw ( new CommunicationException( "ReadRAM(), returned data all 0xFF -- there is an error in talking to the device, did you specify the correct chip model and serial number?" ) );
            }

            // data passes preliminary integrity checks, pass it back
            map = returnMap.Clone();
        }


        /// <summary>
        /// Static method to write the RAM from a specific 
        /// connected device.
        /// </summary>
        /// <param name="map">Map to write to hardware.</param>
        /// <param name="dutControl">the low level access to the bridge.</param>
        /// <param name="serialNumber">board serial number.</param>
        /// <param name="slaveAddress">the slave address.</param>
        public static void WriteRAM( ref RegisterMap map, ref ILowLevelController dutControl,
                                    string serialNumber, int slaveAddress )
        {
            int index;
            byte data;
            int currAddress = 0;

            if ( map.Count > 0 )
            {
                // The first address picks the starting page in the same way as ReadRAM.
                currAddress = map.Address( 0 );
            }
            else
            {
                return;
            }

            try
            {
                // No read-back and no all-0x00 or all-0xFF check are done here;
                // ReadRegisterMapFile does its check through the following ReadRAM.
                dutControl.Open( serialNumber, slaveAddress );

                // set up the I2C mux for the VCO branch (page 0) or the input branch (page 1)
                if ( currAddress < 0xFF )
                {
                    SetPageBit( 0, ref dutControl );
                }
                else if ( ( currAddress > 0xFF ) && ( currAddress < 0x1FF ) )
                {
                    SetPageBit( 1, ref dutControl );
                }

                for ( int i = 0; i < map.Count; i++ )
                {
                    // Get address and increment address pointer
                    index = map.Address( i );

                    // check to see if we've crossed to a new page
                    if ( ( index > 0xFF ) && ( currAddress < 0x100 ) )
                    {
                        SetPageBit( 1, ref dutControl );
                    }
                    else if ( ( index < 0x100 ) && ( currAddress > 0xFF ) )
                    {
                        SetPageBit( 0, ref dutControl );
                    }

                    // Get data to write to MCU and device
                    data = map.Register( i );

                    dutControl.SetAddress( index );
                    dutControl.Write( data );
                    currAddress = index;
                }

                // Set back to default page = 0 and close
                SetPageBit( 0, ref dutControl );
                dutControl.Close();
            }
            catch ( Exception ex )
            {
                // On a failure the connection stays open and the device may hold a partial write.
                throw ( ex );
            }
        }
        /// <summary>
        /// Implemented in base class, called by subclasses
        /// </summary>
        /// <param name="map"></param>
        protected void WriteRAM( ref RegisterMap map )
        {
            // Uses the identifier and slave address saved by Open.
            WriteRAM(ref map, ref _dut, _serialNumber, _slaveAddress);
        }

        #endregion

        #region -- Static Register Map Text File Functions --

        /// <summary>
        /// Reads the text file containing register map data.
        /// </summary>
        /// <param name="fileName">register map text file</param>
        /// <returns>this register map</returns>
        public static RegisterMap GenericReadRegisterMapTextFile( String fileName )
        {
            // A missing file is reported as a CommunicationException, not FileNotFoundException.
            if ( !File.Exists( fileName ) )
            {
                throw new CommunicationException( "Register map text file does not exist: " + fileName );
            }

            // The reader is closed by the stream overload once all lines are read.
            return GenericReadRegisterMapTextFile( new StreamReader( fileName ) );
        }

        /// <summary>
        /// This method provides the MCP part number associated with a specific
        /// register map  file.
        /// </summary>
        /// <param name="fileName">The register map file.</param>
        /// <returns>The part number of the file.</returns>
        public static String[] GenericRegisterMapPartNumber( String fileName )
        {
            if ( !File.Exists( fileName ) )
            {
                throw new CommunicationException( "Register map text file does not exist: " + fileName );
            }

            return GenericRegisterMapPartNumber( new StreamReader( fileName ) );
        }


        /// <summary>
        /// This method provides the MCP part number associated with a specific
        /// register map  file.
        /// </summary>
        /// <param name="fileStream">The register map file.</param>
        /// <returns>The part number of the file.</returns>
        public static String[] GenericRegisterMapPartNumber( StreamReader fileStream )
        {
            StreamReader reader = null;
            String line = string.Empty;
            int lineNumber = 1;
            ArrayList lines;
            String[] responseLine;
            responseLine = null;

            // read in all lines of data.
            // save the full character count of the input for error 
            // detection
            try
            {
                // The caller's reader is closed in the finally below, so it cannot be reused after
                // this call.
                reader = fileStream;
                line = string.Empty;
                lines = new ArrayList();
                while ( true )
                {
                    line = reader.ReadLine();
                    if ( line == null )
                        break;
                    lines.Add( line );
                    lineNumber++;
                }
            }
            catch ( System.IO.IOException ex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
            }

            // now for each of the lines read from the file, query for the part number line 
            // specification
            try
            {
                lineNumber = 0;
                while ( lineNumber < lines.Count )
                {
                    responseLine = Regex.Split( (String)lines[lineNumber], @"//" );
                    if ( responseLine.Length > 1 )
                    {
                        // StartsWith("Chip") already covers "ChipPN"; the text after the first
                        // "//" must start with it directly, with no space between.
                        if ( responseLine[1].StartsWith( "Chip" ) || responseLine[1].StartsWith( "ChipPN" ) )
                        {
                            // The text after the first "Chip" is split on "Si", so element 0 is
                            // whatever precedes the first part number; for example "//Chip=Si5338"
                            // gives "=" and "5338".
                            return Regex.Split( Regex.Split( (String)lines[lineNumber], "Chip" )[1], @"Si" );
                        }
                    }

                    lineNumber++;
                }
            }
            catch ( ArgumentOutOfRangeException aoe )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error query part number text on line: " + lineNumber.ToString() + "<" + line + "> " + aoe.Message );
            }
            catch ( Exception ex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }

            // null means no part number line was found.
            return null;
        }


        /// <summary>
        /// Reads the text file containing register map data.
        /// </summary>
        /// <param name="fileStream">register map text file</param>
        /// <returns>this register map</returns>
        public static RegisterMap GenericReadRegisterMapTextFile( StreamReader fileStream )
        {
            StreamReader reader = null;
            String line;
            int lineNumber = 1;
            ArrayList lines;
            String[] tempLine, responseLine;
            responseLine = null;
            ArrayList addresses, data;
            addresses = new ArrayList();
            data = new ArrayList();
            line = string.Empty;
            int commentIndex = 0;
            RegisterMap map;

            // read in all lines of data.
            // save the full character count of the input for error 
            // detection
            try
            {
                // Ownership passes to this method: the reader is closed in the finally below.
                reader = fileStream;
                line = String.Empty;
                lines = new ArrayList();
                while ( true )
                {
                    line = reader.ReadLine();
                    if ( line == null )
                    {
                        break;
                    }
                    lines.Add( line );
                    lineNumber++;
                }
            }
            catch ( System.IO.IOException ex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
            }

            // now for each of the lines read from the file, parse out the hex and decimal data
            // if the line is either all comment or whitespace, move to the next line.  if the line
            // contains non-whitespace characters then attempt to parse.
            try
            {
                lineNumber = 0;
                while ( lineNumber < lines.Count )
                {
                    // Everything from the first "//" on is a comment; a line that begins with "//"
                    // leaves an empty data part and is skipped.
                    responseLine = Regex.Split( (String)lines[lineNumber], @"//" );
                    if ( responseLine[0].Length > 0 )
                    {
                        tempLine = Regex.Split( responseLine[0], " " );
                        // The data part must be exactly one address, a single space and a value; a
                        // trailing space, a tab or doubled spaces change the element count and
                        // fail the line.
                        if ( tempLine.Length != 2 )
                        {
                            throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error parsing register map file: error on line " + lineNumber.ToString() + " contained " + tempLine.Length.ToString() + "<" + line );
                        }

                        // The address is decimal; the value is hex and must end in "h". For
                        // example "10 1Fh" gives address 10 and data 0x1F.
                        addresses.Add( int.Parse( tempLine[0] ) );
                        commentIndex = tempLine[1].IndexOf( "h" );
                        if ( commentIndex > -1 )
                        {
                            // Values above FF overflow byte.Parse and are reported through the
                            // generic handler below.
                            data.Add( byte.Parse( tempLine[1].Substring( 0, commentIndex ), System.Globalization.NumberStyles.HexNumber ) );
                        }
                        else
                        {
                            throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading hexadecimal data: " + lineNumber.ToString() );
                        }
                    }

                    lineNumber++;
                }
            }
            catch ( System.ArgumentOutOfRangeException aoe )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error parsing register map file: error on line " + lineNumber.ToString() + " <" + line + "> " + aoe.Message );
            }
            catch ( System.FormatException fe )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error parsing register map file: error on line " + lineNumber.ToString() + " <" + line + "> " + fe.Message );
            }
            catch ( Exception ex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }

            // Registers are added only after the whole file has parsed, so a single bad line
            // yields no map at all.
            map = new RegisterMap( false );
            lineNumber = 0;
            // The address and data lists always grow together, so one counter indexes both.
            while ( lineNumber < addresses.Count )
            {
                map.AddRegister( (int)addresses[lineNumber], (byte)data[lineNumber] );
                lineNumber++;
            }

            return map;
        }

        /// <summary>
        /// Reads the pulling range specified in a register map text file.
        /// </summary>
        /// <param name="fileName">register map text file</param>
        /// <returns>the pulling range text</returns>
        public static string GenericRegisterMapPullRange( String fileName )
        {
            if ( !File.Exists( fileName ) )
            {
                throw new CommunicationException( "Register map text file does not exist: " + fileName );
            }

            return GenericRegisterMapPullRange( new StreamReader( fileName ) );
        }


        /// <summary>
        /// Reads the pulling range specified in a register map text file.
        /// </summary>
        /// <param name="fileStream">register map text file</param>
        /// <returns>the pulling range text</returns>
        public static string GenericRegisterMapPullRange( StreamReader fileStream )
        {
            StreamReader reader = null;
            String line = string.Empty;
            int lineNumber = 1;
            ArrayList lines;
            String[] responseLine;
            responseLine = null;

            // read in all lines of data.
            // save the full character count of the input for error 
            // detection
            try
            {
                reader = fileStream;
                line = string.Empty;
                lines = new ArrayList();
                while ( true )
                {
                    line = reader.ReadLine();
                    if ( line == null )
                    {
                        break;
                    }
                    lines.Add( line );
                    lineNumber++;
                }
            }
            catch ( System.IO.IOException ioex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ioex.Message );
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
            }

            // now for each of the lines read from the file, query for the pulling range line 
            // specification
            try
            {
                lineNumber = 0;
                while ( lineNumber < lines.Count )
                {
                    responseLine = Regex.Split( (String)lines[lineNumber], @"//" );

                    if ( responseLine.Length > 1 )
                    {
                        if ( responseLine[1].StartsWith( "Pulling_Range" ) || responseLine[1].StartsWith( "PullingRange" ) )
                        {
                            // The split is on "Pulling_Range:" with the colon, so a line using the
                            // "PullingRange" spelling matches above but then indexes out of range,
                            // and that error is wrapped below.
                            return Regex.Split( (String)lines[lineNumber], "Pulling_Range:" )[1];
                        }
                    }
                    lineNumber++;
                }
            }
            catch ( ArgumentOutOfRangeException aoe )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error query Pulling_Range text on line: " + lineNumber.ToString() + "<" + line + "> " + aoe.Message );
            }
            catch ( Exception ex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }

            // An empty string, not null, means no pulling range line was found.
            return "";
        }

        /// <summary>
        /// Returns the comments listed in the current register map file
        /// </summary>
        /// <param name="fileName">the register map file</param>
        /// <returns>the comments specified in this file</returns>
        public static string GenericRegisterMapComments( String fileName )
        {
            if ( !File.Exists( fileName ) )
            {
                throw new CommunicationException( "Register map text file does not exist: " + fileName );
            }

            return GenericRegisterMapComments( new StreamReader( fileName ) );
        }


        /// <summary>
        /// Returns the comments listed in a register map text file.
        /// </summary>
        /// <param name="fileStream">register map text file</param>
        /// <returns>the comments specified in this file</returns>
        public static string GenericRegisterMapComments( StreamReader fileStream )
        {
            // declare variables being used to parse the comments
            StreamReader reader = null;
            string line = string.Empty;
            int lineNumber = 1;
            ArrayList lines;

            // above we've declared as string[] this needs to be a totally separate
            // variable used only for comments
            string[] responseLine;
            responseLine = null;

            string comments;

            int commentStartLine, commentEndLine;

            // read in all lines of data.
            // save the full character count of the input for error 
            // detection
            try
            {
                reader = fileStream;
                line = String.Empty;
                lines = new ArrayList();
                while ( true )
                {
                    line = reader.ReadLine();
                    if ( line == null )
                    {
                        break;
                    }

                    lines.Add( line );
                    lineNumber++;
                }
            }
            catch ( System.IO.IOException ioex )
            {
                throw new CommunicationException( "RegisterMap::GenericRegisterMapComments(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ioex.Message );
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
            }

            // now for each of the lines read from the file, collect the commented output.
            comments = string.Empty;
            commentStartLine = 0;
            commentEndLine = 0;
            try
            {
                // determine the starting and ending index of the comment data - they are on fully
                // commented lines
                lineNumber = 0;
                while ( lineNumber < lines.Count )
                {
                    // The comment block starts after the last Chip line and ends at the last
                    // LF_Mask or Pulling_Range line; if the end comes before the start, nothing is
                    // returned.
                    if ( Convert.ToString( lines[lineNumber] ).Contains( "Chip=" ) || Convert.ToString( lines[lineNumber] ).Contains( "ChipPN=" ) )
                    {
                        commentStartLine = lineNumber + 1;
                    }
                    if ( Convert.ToString( lines[lineNumber] ).Contains( "LF_Mask:" ) || Convert.ToString( lines[lineNumber] ).Contains( "Pulling_Range" ) )
                    {
                        commentEndLine = lineNumber;
                    }
                    ++lineNumber;
                }

                lineNumber = commentStartLine;
                // Only the text after the first "//" on each line in the block is collected; lines
                // with no "//" are skipped.
                while ( lineNumber < commentEndLine )
                {
                    // split the line into a data set and the comment values
                    responseLine = Regex.Split( (String)lines[lineNumber], @"//" );

                    // write the non-data segment to a string
                    if ( responseLine.Length > 1 )
                    {
                        comments += responseLine[1] + Environment.NewLine;
                    }
                    lineNumber++;
                }
            }
            catch ( ArgumentOutOfRangeException aoe )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error on line " + lineNumber.ToString() + "<" + line + "> " + aoe.Message );
            }
            catch ( Exception ex )
            {
                throw new CommunicationException( "RegisterMap::ReadRegisterMapTextFile(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }

            return comments;
        }

        /// <summary>
        /// Returns the crystal input specification of a register map file.
        /// </summary>
        /// <param name="fileName">the register map file</param>
        /// <returns>the fields of the crystal input line, or null if none</returns>
        public static String[] UseXTAL( String fileName )
        {
            if ( !File.Exists( fileName ) )
            {
                throw new CommunicationException( "Register map text file does not exist: " + fileName );
            }

            return UseXTAL( new StreamReader( fileName ) );
        }

        /// <summary>
        /// Returns the clock input specification of a register map file.
        /// </summary>
        /// <param name="fileName">the register map file</param>
        /// <returns>the fields of the clock input line, or null if none</returns>
        public static String[] UseCLKIN( String fileName )
        {
            if ( !File.Exists( fileName ) )
            {
                throw new CommunicationException( "Register map text file does not exist: " + fileName );
            }

            return UseCLKIN( new StreamReader( fileName ) );
        }

        /// <summary>
        /// Returns the crystal input specification of a register map file.
        /// </summary>
        /// <param name="fileStream">the register map file</param>
        /// <returns>the fields of the crystal input line, or null if none</returns>
        public static String[] UseXTAL( StreamReader fileStream )
        {
            StreamReader reader = null;
            String line = string.Empty;
            int lineNumber = 1;
            ArrayList lines = new ArrayList();
            String[] responseLine;

            // read in all lines of data.
            try
            {
                reader = fileStream;
                while ( true )
                {
                    line = reader.ReadLine();
                    if ( line == null )
                    {
                        break;
                    }
                    lines.Add( line );
                    lineNumber++;
                }
            }
            catch ( System.IO.IOException ioex )
            {
                throw new CommunicationException( "RegisterMap::UseXTAL(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ioex.Message );
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
            }

            // now for each of the lines read from the file, query for the crystal input line
            responseLine = null;
            try
            {
                lineNumber = 0;
                while ( lineNumber < lines.Count )
                {
                    responseLine = Regex.Split( (String)lines[lineNumber], @"//" );
                    if ( responseLine.Length > 1 )
                    {
                        // StartsWith("XTAL") does not match "UseXTAL", so the second test is
                        // needed for that spelling.
                        if ( responseLine[1].StartsWith( "XTAL" ) || responseLine[1].StartsWith( "UseXTAL" ) )
                        {
                            // The whole line is split on ":", so element 0 holds the text before
                            // the first colon, including the "//" prefix.
                            return Regex.Split( (String)lines[lineNumber], ":" );
                        }
                    }
                    lineNumber++;
                }
            }
            catch ( Exception ex )
            {
                throw new CommunicationException( "RegisterMap::UseXTAL(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }

            // null means no crystal line was found.
            return null;
        }

        /// <summary>
        /// Returns the clock input specification of a register map file.
        /// </summary>
        /// <param name="fileStream">the register map file</param>
        /// <returns>the fields of the clock input line, or null if none</returns>
        public static String[] UseCLKIN( StreamReader fileStream )
        {
            StreamReader reader = null;
            String line = string.Empty;
            int lineNumber = 1;
            ArrayList lines = new ArrayList();
            String[] responseLine;

            // read in all lines of data.
            try
            {
                reader = fileStream;
                while ( true )
                {
                    line = reader.ReadLine();
                    if ( line == null )
                    {
                        break;
                    }
                    lines.Add( line );
                    lineNumber++;
                }
            }
            catch ( System.IO.IOException ioex )
            {
                throw new CommunicationException( "RegisterMap::UseCLKIN(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ioex.Message );
            }
            finally
            {
                if ( reader != null )
                {
                    reader.Close();
                }
            }

            // now for each of the lines read from the file, query for the clock input line
            responseLine = null;
            try
            {
                lineNumber = 0;
                while ( lineNumber < lines.Count )
                {
                    responseLine = Regex.Split( (String)lines[lineNumber], @"//" );
                    if ( responseLine.Length > 1 )
                    {
                        // As in UseXTAL, both spellings are tested because neither prefix contains
                        // the other at the start.
                        if ( responseLine[1].StartsWith( "CLKIN" ) || responseLine[1].StartsWith( "UseCLKIN" ) )
                        {
                            // The whole line is split on ":", so the fields include the leading
                            // comment text.
                            return Regex.Split( (String)lines[lineNumber], ":" );
                        }
                    }
                    lineNumber++;
                }
            }
            catch ( Exception ex )
            {
                throw new CommunicationException( "RegisterMap::UseCLKIN(), error reading line number: " + lineNumber.ToString() + "<" + line + "> " + ex.Message );
            }

            // null means no clock input line was found.
            return null;
        }

        #endregion

        #region -- Commmon Settings Methods --

        /// <summary>
        /// Writes the specified setting given as a decimal value.
        /// </summary>
        /// <param name="settingName">Name of setting to select.</param>
        /// <param name="settingValue">Value to select.</param>
        public abstract void WriteSettingDecimalFormat( string settingName, decimal settingValue );

        /// <summary>
        /// Reads the specified setting as a decimal value.
        /// </summary>
        /// <param name="settingName">Name of setting to read.</param>
        /// <returns>The setting value.</returns>
        public abstract decimal ReadSettingDecimalFormat( string settingName );

        /// <summary>
        /// This method reads the value of the specified setting
        /// from the device registers that hold it.
        /// </summary>
        /// <param name="settingName">Name of setting to read.</param>
        /// <returns>The setting value.</returns>
        public long ReadSetting( String settingName )
        {
            long retValue = 0;

            // ToLower runs before the null check, so a null name throws a NullReferenceException
            // here instead of the DUTException below.
            settingName = settingName.ToLower();

            if ( settingName == null )
            {
                string str = "Settings invalid for HelperDut.readSetting";
                DUTException ex = new DUTException( str );
                ex.Log();
                throw ( ex );
            }

            if ( _settings.ContainsKey( settingName ) )
            {
                try
                {
                    chipConfigGroupSetting setting = (chipConfigGroupSetting)_settings.GetValueByKey(settingName);

                    // the actual setting may span multiple registers, iterate through all of them
                    for ( int j = 0; j < setting.register.Length; j++ )
                    {
                        register reg = setting.register[j];

                        // now obtain the value of this setting in the current counter and mask out the setting
                        // bits representatively - make sure we don't write more than the actual bits - in both
                        // directions
                        byte result = (byte)( this.ReadRegister( (int)reg.addr ) & reg.mask );

                        // now shift the data so that we print correctly and got the intended value in decimal
                        result = (byte)( result >> ( reg.startBit ) );

                        // finally place the bits at their position within the setting value
                        retValue = retValue + ( (long)result << reg.lsb );
                    }

                    return retValue;
                }
                catch ( Exception ex )
                {
                    DUTException dutEx = new DUTException( "Error reading setting: " + settingName + " Exception: " + ex.Message );

                    dutEx.Log();
                    throw ( dutEx );
                }
            }
            else
            {
                DUTException ex = new DUTException( "No Setting exists for: " + settingName );
                ex.Log();
                throw ( ex );
            }
        }
        /// <summary>
        /// This method writes the device register containing the
        /// specified setting.
        /// 
        /// The setting must be available for this device,
        /// and it must contain a valid value with regard
        /// to the number of bits that setting has available.
        /// 
        /// A range check is performed.
        /// </summary>
        /// <param name="settingName">Name of setting to select.</param>
        /// <param name="settingValue">Value to select.</param>
        public void WriteSetting( String settingName,long settingValue )
        {
            // As in ReadSetting, a null name fails here before the null check below.
            settingName = settingName.ToLower();

            if ( settingName == null )
            {
                DUTException ex = new DUTException( "Write settings: setting name is null" );
                ex.Log();
                throw ( ex );
            }

            if ( _settings.ContainsKey( settingName ) )
            {
                try
                {
                    chipConfigGroupSetting setting = (chipConfigGroupSetting)_settings.GetValueByKey(settingName);

                    if ( setting.readOnly )
                    {
                        DUTException ex = new DUTException( "WriteSetting error - illegal write command of read-only setting" );
                        ex.Log();
                        throw ( ex );
                    }

                    // Check for invalid range on the current setting
                    if ( settingValue > Math.Pow( 2, setting.numberOfBits ) - 1 )
                    {
                        DUTException ex = new DUTException( "WriteSetting error - range of setting too large: " + settingName );
                        ex.Log();
                        throw ( ex );
                    }

                    // iterate through all the registers which address the current AHC
                    for ( int j = 0; j < setting.register.Length; j++ )
                    {
                        register reg = setting.register[j];

                        // read the current register, mask off the invalid AHC bits, prep the
                        // temp register to later recieve the AHC data for the device
                        byte temp = ReadRegister( (int)reg.addr );
                        byte mask = reg.mask;
                        // The inverse of ReadSetting: the shift right by lsb takes this register's
                        // part of the value, the shift left by startBit moves it to its place, and
                        // the mask keeps only its bits. For example value 0x50, lsb 4, startBit 2
                        // and mask 0x3C give 0x14.
                        int data = (int)( settingValue >> reg.lsb << reg.startBit ) & mask;


                        // invert all bits in the mask and set anything 1 in the device to 0
                        // add the AHC data in the mask to the register data and write
                        int output = (byte)( ( ~mask ) & temp ) + (byte)data;
                        // Each register is written on its own, so a multi-register setting passes
                        // through mixed old and new values on the device while the loop runs.
                        WriteRegister( (int)reg.addr, (byte)output );
                    }
                }
                catch ( Exception ex )
                {
                    DUTException dutEx = new DUTException( "Error writing setting: " + settingName + "->" + ex.Message );
                    dutEx.Log();
                    throw ( dutEx );
                }
            }
            else
            {
                DUTException ex = new DUTException( "setting not available: " + settingName );
                ex.Log();
                throw ( ex );
            }
        }

        #endregion

    }
}
