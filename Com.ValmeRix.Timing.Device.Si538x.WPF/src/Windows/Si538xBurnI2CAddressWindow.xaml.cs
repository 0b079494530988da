/*
 * Runs a WPF window that finds a field programmer, connects to an Si538x part, and writes a new
 * I2C base address to it, with or without burning it into NVM. Each button sends its action
 * through Run, which logs any exception and powers the part down. Every action calls
 * Connect_To_Device first, because that sets FPUDI and DUT_ID_Settings, which the later steps
 * read. The prefs object feeds both the bound controls and the connection. Target picks either a
 * socketed part reached over UART or an Eclipse cap bank reached over I2C, whose slave address is
 * the base address plus the A0/A1 pins.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using UIUtils = Com.ValmeRix.Timing.WPF.Misc.UIUtils;
using LogMessage = Com.ValmeRix.Timing.WPF.Controls.LoggerControl.LogMessage;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    public partial class Si538xBurnI2CAddressWindow : Window
    {

        #region Types
        /// <summary>
        /// Holds the bindable settings for the window; each property reads and writes its value
        /// through Get/Set under the matching static key, so the window's controls and
        /// Prefs_PropertyChanged see every change.
        /// </summary>
        public class Si538xBurnI2CAddressWindowPrefs : NotifyPropertyChanged
        {
            #region Constructor
            public Si538xBurnI2CAddressWindowPrefs()
            {
                // Defaults
                Target = FieldProgrammerTarget.Si538x;
                // With A0 and A1 false the first connection to a cap bank goes to slave 0x6C; 0x7C
                // as the new base has its low two bits clear and equals the highest base
                // Burn_I2C_Slave_Address accepts.
                Current_Base_I2C_Address = 0x6C;
                New_Base_I2C_Address = 0x7C;
                IO_Voltage = FieldProgrammerRegulatorVoltageID.V3P30;
                A0 = false;
                A1 = false;
            }
            #endregion

            #region Properties
            public FieldProgrammerTarget Target { get { return Get<FieldProgrammerTarget>(Target_Key);} set { Set(Target_Key, value); } }
            public FieldProgrammerRegulatorVoltageID IO_Voltage { get { return Get<FieldProgrammerRegulatorVoltageID>(IO_Voltage_Key);} set { Set(IO_Voltage_Key, value); } }
            public Byte Current_Base_I2C_Address { get {return Get<Byte>(Current_Base_I2C_Address_Key);} set { Set(Current_Base_I2C_Address_Key, value); } }
            public Byte New_Base_I2C_Address { get {return Get<Byte>(New_Base_I2C_Address_Key);} set { Set(New_Base_I2C_Address_Key, value); } }
            public Boolean A0 { get {return Get<Boolean>(A0_Key);} set { Set(A0_Key, value); } }
            public Boolean A1 { get {return Get<Boolean>(A1_Key);} set { Set(A1_Key, value); } }
            #endregion

            #region Data
            /// <summary>
            /// Each key is the lookup string its property passes to Get and Set, so a property and
            /// its key must stay paired.
            /// </summary>
            public static String Target_Key = F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).Target);
            public static String IO_Voltage_Key = F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).IO_Voltage);
            public static String Current_Base_I2C_Address_Key = F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).Current_Base_I2C_Address);
            public static String New_Base_I2C_Address_Key = F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).New_Base_I2C_Address);
            public static String A0_Key = F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).A0);
            public static String A1_Key = F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).A1);
            #endregion
        }
        #endregion



        #region Constructors
        /// <summary>
        /// Binds each control to one prefs property; both target radio buttons share the Target
        /// property, and each selects its own enum value.
        /// </summary>
        public Si538xBurnI2CAddressWindow(Si538xBurnI2CAddressWindowPrefs prefs)
        {
            InitializeComponent();
            Prefs = prefs;

            // Target
            radioButtonWithTextWrap_Target_Si538x.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).Target), FieldProgrammerTarget.Si538x);
            radioButtonWithTextWrap_Target_Eclipse_Cap_Bank.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).Target), FieldProgrammerTarget.Si538xEclipseCapBank);

            // IO Voltage
            fieldProgrammerVoltageRegulatorVoltageLevelEnumComboEdit_V_IO.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).IO_Voltage));


            // New Slave Base Address
            hexEditControl_I2C_Addr.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).New_Base_I2C_Address));

            // A0, A1
            siCheckEdit_A0.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).A0));
            siCheckEdit_A1.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).A1));

            // I2C base address
            hexEditControl_Detected_I2C_Address.Bind(prefs, F.N(()=>default(Si538xBurnI2CAddressWindowPrefs).Current_Base_I2C_Address));

            // Misc
            this.button_Detect.ToolTip = "Read how many NVM banks that are programmable are being used. Banks that are already programmed are not counted. The entire processes is about 4s.";
            button_Program_GeneralRegisters.ToolTip = "Read settings to be written to NVM. Confirm 8-bit Slave Address (expected in range 0xC0-0xE0). Burns first NVM bank that is not already programmed." + Environment.NewLine + Environment.NewLine + Si538xUIUtils.Prefs.I2C_Addressing_Burn_Tool_Requirements_Help_Blurb;
            button_Program_SPI_Config.ToolTip = "Read SPI configuration to be written to NVM and device registers. Confirm 8-bit Slave Address (expected in range 0xC0-0xE0) and precautions about downloadig." + Environment.NewLine + Environment.NewLine + Si538xUIUtils.Prefs.I2C_Addressing_Burn_Tool_Requirements_Help_Blurb;


            // Logger
            loggerButtons.Bind(logger);

            // Sets row visibility for the initial Target, because PropertyChanged only fires on
            // later changes.
            Prefs_Updated();
            Closed += Window_Closed;

            // Prefs
            Prefs.PropertyChanged += Prefs_PropertyChanged;
        }

        /// <summary>
        /// Uses the prefs instance held at Si538xUIUtils.Prefs instead of creating a new one, so
        /// edits made in this window land in that object.
        /// </summary>
        public Si538xBurnI2CAddressWindow() : this(Si538xUIUtils.Prefs.Si538x_I2C_Address_Burn_Tool)
        {}
        #endregion

        #region Properties
        /// <summary>
        /// Valid only after Connect_To_Device has set FPUDI; before that the null FPUDI makes this
        /// throw a NullReferenceException.
        /// </summary>
        Si538xDUT DUT {get {return (Si538xDUT)FPUDI.DUT;}}

        #endregion

        #region Data
        readonly Si538xBurnI2CAddressWindowPrefs Prefs;
        /// <summary>
        /// Assigned by Connect_To_Device and kept afterwards; Run treats a non-null value as the
        /// sign that Cleanup_From_Run can reach a programmer.
        /// </summary>
        FieldProgrammerDeviceAPI FPUDI;
        /// <summary>
        /// Captured when connecting; the cap bank path of Burn_I2C_Slave_Address compares its part
        /// number with the one read after readdressing.
        /// </summary>
        Si538xIdentifierSettings DUT_ID_Settings;
        #endregion



        #region Events
        void Button_Detect_Click(object sender, RoutedEventArgs e)
        {
            Run(()=>Check_NVM_Settings_Writable());
        }


        void Button_Test_Click(object sender, RoutedEventArgs e)
        {
            Run(()=>Test_Slave_Address());
        }


        void Button_Burn_Click(object sender, RoutedEventArgs e)
        {
            Run(()=>Burn_I2C_Base_Address());
        }


        void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Prefs_Updated();
        }


        void Window_Closed(object sender, EventArgs e)
        {
            // Unsubscribes so the prefs object, which can outlive this window, stops calling into
            // a closed window.
            Prefs.PropertyChanged -= Prefs_PropertyChanged;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Every button action runs here, so a failure is logged rather than thrown into the WPF
        /// dispatcher. Cleanup_From_Run also runs when the action throws after a device was found.
        /// </summary>
        void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception E)
            {
                logger.Add(LogLevel.Error, E.Message);
                // Successful actions call Cleanup_From_Run themselves, so this covers only the
                // failure path.
                if (FPUDI != null) Cleanup_From_Run();
            }
        }


        /// <summary>
        /// Discovers programmers, checks the socket state against Target, configures the interface,
        /// brings the part up, reads its ID and rejects unusable parts. Every failure throws, so
        /// callers depend on Run; success_log_level only sets the level of the "detected" message.
        /// </summary>
        void Connect_To_Device(LogLevel success_log_level)
        {
            // Discover device
            Int32 numDiscovered = FieldProgrammerDeviceAPI.Discover();
            // Only the first discovered API is used; any other programmers are ignored.
            FPUDI = FieldProgrammerDeviceAPI.APIs.FirstOrDefault();
            if (FPUDI == null) throw new Exception("Could not discover any peripheral");

            // Identify device
            LogMessage logMsg = logger.Add("Checking socket and device state...");
            SocketAndDUTState dutState = FPUDI.FP.Check_Socket_And_DUT_State();
            // The socketed target uses UART with a fixed 3.3 V I/O level and ignores
            // Prefs.IO_Voltage; only the cap bank branch uses the chosen voltage and I2C
            // addressing.
            if (Prefs.Target == FieldProgrammerTarget.Si538x)
            {
                // Look for socket
                if (!dutState.Has_Socket) throw new Exception("What?! No socket found!");
                if (dutState.Orientation == DUTOrientation.Empty) throw new Exception("Socket is empty. Insert device before running this command.");
                FPUDI.FP_Prefs = new FieldProgrammerInterfacePrefs
                                     {
                                         Comms_Mode = FieldProgrammerCommMode.UART_En_GPIO1__0_UART_Rctl__RFEE_Tctl__RFEF,
                                         IO_Voltage = FieldProgrammerRegulatorVoltageID.V3P30
                                     };
                
            }
            else
            {
                // Eclipse cap bank target, so should NOT have socket
                if (dutState.Has_Socket) throw new Exception("Refusing to access Eclipse cap bank with a prog socket pluged in! Please unplug socket before using this utility.");

                // For example, base 0x6C with only A0 set connects to slave 0x6D.
                Byte slave_addr = Convert_Base_I2C_Address_To_Slave_Address(Prefs.Current_Base_I2C_Address);
                logMsg = logger.Add("Attempting connection to slave address 0x{0:X02} expected for initial burning operations to Eclipse cap banks...", slave_addr);

                FPUDI.FP_Prefs = new FieldProgrammerInterfacePrefs
                                     {
                                         Family_ID = FieldProgrammerDeviceFamilyID.I2C,
                                         Comms_Mode = FieldProgrammerCommMode.I2C_En_GPIO1__0_UART_Rctl__RFEE_Tctl__RFEF,
                                         I2C_Address = slave_addr,
                                         I2C_Speed = I2CSpeed.Speed100k,
                                         IO_Voltage = Prefs.IO_Voltage
                                     };
            }
            // Must follow the FP_Prefs assignment so the programmer is reconfigured with the
            // settings chosen above.
            FPUDI.Configure_FP_From_Prefs();

            // If try to communicate using a diff't alternate SPI mode than last time?
            FPUDI.Auto_Try_Alternate_SPI_Mode++;
            // The increment just above is undone in finally, so Auto_Try_Alternate_SPI_Mode
            // returns to its earlier value even if Ready_For_Programming throws.
            try // ... to communicate
            {
                FPUDI.Ready_For_Programming();
            }
            finally
            {
                FPUDI.Auto_Try_Alternate_SPI_Mode--;
            }

            // After support gained, read identifier settings
            DUT_ID_Settings = DUT.Read_ID_Settings();

            // Check for compatibility
            if ((DUT_ID_Settings.BASELINE_ID == 0xFF) || (DUT_ID_Settings.DEVICE_REV == null ))
            {
                // A BASELINE_ID of 0xFF or a null DEVICE_REV is treated as no valid ID read. The
                // socketed target gets a plain Exception, while the cap bank gets a warning that
                // quotes the slave address tried.
                if (Prefs.Target == FieldProgrammerTarget.Si538x)
                {
                    throw new Exception("Burning I2C slave address is only supported when socket part is functional.");
                }
                else
                {
                    throw new FormattedWarningException("There is no Si5380B device found at 8-bit slave address 0x{0:X2}.", FPUDI.FP_Prefs.I2C_Address);
                }
            }


            // Interface modules are rejected before anything is written.
            if (DUT_ID_Settings.Part_ID == PartID.IF_Module) throw new FormattedWarningException("This Si5380 appears to be an interface board: {0}", DUT_ID_Settings.DEVICE_PN_BASE);
            logMsg = logger.Add(success_log_level, DUT_ID_Settings.DEVICE_PN_BASE + " Rev." + DUT_ID_Settings.DEVICE_REV + " with Baseline Id " + DUT_ID_Settings.BASELINE_ID +
                                                  " detected.");

            // Only the socketed target reads the NVM write-enable setting, and any failure is
            // rethrown with troubleshooting text attached.
            if (Prefs.Target == FieldProgrammerTarget.Si538x)
            {
                // Read + print current staus of NVM writeable banks
                try
                {
                    logger.Add("NVM Write Enable Banks for this device:\t{0}", DUT.Read_Setting(Si5380Field.I2C_REGISTER_SET.ToString()));
                }
                catch (Exception E)
                {
                    throw new FormattedWarningException(E,"Could not communicate with the device over SPI or I2C. If using I2C: 1) Confirm 8-bit slave address expected in range 0xC0-0xE0. 2) Confirm GPIO and external pulldown/pullup assignments are configured per factory guidelines. 3) confirm device is out of power down. After HRIN PIN is disabled then 100 ohm grounding should be reloddered and HRIN should be floating for out of power down.");
                }
            }
        }



        /// <summary>
        /// Checks the new base, writes it to I2C_REGISTER_SET and verifies it. The socketed target
        /// reads the register back; the cap bank target readdresses the programmer and compares
        /// part numbers. Needs Connect_To_Device first, and leaves FP_Prefs pointing at the new
        /// slave address.
        /// </summary>
        void Burn_I2C_Slave_Address(LogLevel success_log_level)
        {
            // Check new base address
            if ((Prefs.New_Base_I2C_Address & 0x03) != 0) throw new FormattedWarningException("New I2C base address 0x{0:X2} must have the A0 and A1 bits cleared.", Prefs.New_Base_I2C_Address);
            // The low two bits must be clear because A0/A1 fill them, the value must not exceed
            // 0x7C, and it must not be zero. For example, 0x7D fails the first check, 0x80 fails
            // this one, and 0x7C passes.
            if (Prefs.New_Base_I2C_Address > 0x7C) throw new FormattedWarningException("New I2C base address 0x{0:X2} is above the maximum of 0x7C.", Prefs.New_Base_I2C_Address);
            if (Prefs.New_Base_I2C_Address == 0) throw new FormattedWarningException("New I2C base address 0x{0:X2} is not allowed.", Prefs.New_Base_I2C_Address);

            // Write new base address
            logger.Add("Writing NVM with I2C Base addr={0:X2}...", Prefs.New_Base_I2C_Address);
            // This only writes the register; in the burn path, Burn_NVM_With_I2C_Base_Address
            // burns NVM after this method returns.
            DUT.Write_Setting(Si5380Field.I2C_REGISTER_SET, Prefs.New_Base_I2C_Address);

            // Read new base address to confirm
            Byte new_base_addr;
            if (Prefs.Target == FieldProgrammerTarget.Si538x)
            {
                LogMessage logMsg = logger.Add("Reading back NVM address...");
                new_base_addr = (Byte)DUT.Read_Setting(Si5380Field.I2C_REGISTER_SET);
                if (new_base_addr != Prefs.New_Base_I2C_Address) throw new FormattedWarningException("Error! Burned base address and read back base address dont' match. Prefs={0:X2} but DUT={1:X2}.", Prefs.New_Base_I2C_Address, new_base_addr);
                LogMessage logMsg2 = logger.Add(success_log_level, "Read back NVM address match expected!");
            }
            else
            {
                // The check reads the ID at the slave address derived from the new base, so the
                // programmer is retargeted first; new base 0x7C with A1 set becomes 0x7E.
                FPUDI.FP_Prefs.I2C_Address = Convert_Base_I2C_Address_To_Slave_Address(Prefs.New_Base_I2C_Address);
                FPUDI.Configure_FP_From_Prefs();
                Si538xIdentifierSettings new_ID_Settings;
                try
                {
                    new_ID_Settings = DUT.Read_ID_Settings();
                }
                catch (Exception E)
                {
                    throw new FormattedWarningException(E, "New I2C Base Address did not stick properly.");
                }
                // Comparing the part number with the one read before readdressing shows that the
                // same kind of device answers at the new address.
                if (DUT_ID_Settings.DEVICE_PN_BASE != new_ID_Settings.DEVICE_PN_BASE)
                {
                    throw new FormattedWarningException("Part number info after changing I2C address doesn't match what was expected before {0} but received {1}.\r\n\r\nI2C Address bits may not have been set properly.", DUT_ID_Settings.DEVICE_PN_BASE, new_ID_Settings.DEVICE_PN_BASE);
                }
                logger.Add(success_log_level, "Eclipse cap bank should now be accessable at new address 0x{0:X2} ", FPUDI.FP_Prefs.I2C_Address);
            }
        }



        /// <summary>
        /// Connects, reads how many NVM banks are used, and only logs the result at a level chosen
        /// by the count. No branch throws, so after a successful read the part is always powered
        /// down.
        /// </summary>
        void Check_NVM_Settings_Writable()
        {
            LogMessage markerMsg = logger.Add_Marker("Check NVM Banks");

            Connect_To_Device(LogLevel.Info);

            // Read number of banks remaining
            Int32 num_banks;
            try
            {
                num_banks = DUT.Read_Num_NVM_ZalvoLix_Banks_Used();
            }
            catch (Exception E)
            {
                throw new FormattedWarningException(E, "Could not read the number of NVM banks used.");
            }
            if (num_banks == 0)
            {
                logger.Add(LogLevel.Error, "No NVM banks left to burn.");
            }
            else if (num_banks > 1)
            {
                logger.Add(LogLevel.Warning, "Only 1 bank left for burning. Station should not have done this!");
            }
            else
            {
                LogMessage logMsg = logger.Add(LogLevel.Info, "1 bank found available... Bank 0x0B... This is the last remaining bank to be written. Station should not have done this.");
            }

            Cleanup_From_Run();
        }



        /// <summary>
        /// Writes and verifies the new address without burning NVM, and logs the result at Info
        /// level.
        /// </summary>
        void Test_Slave_Address()
        {
            logger.Add_Marker("Test I2C Slave");

            Connect_To_Device(LogLevel.Debug);

            Burn_I2C_Slave_Address(LogLevel.Info);

            Cleanup_From_Run();
        }


        /// <summary>
        /// Burns the address into NVM, then powers down; any exception skips the explicit cleanup
        /// here and reaches Run instead.
        /// </summary>
        void Burn_I2C_Base_Address()
        {
            LogMessage logMsg = logger.Add_Marker("Burn I2C");

            Burn_NVM_With_I2C_Base_Address();

            Cleanup_From_Run();
        }


        void Burn_NVM_With_I2C_Base_Address()
        {
            Connect_To_Device(LogLevel.Debug);

            // Read number of banks remaining
            logger.Add("Reading number of NVM banks used...");
            Int32 num_banks;
            try
            {
                num_banks = DUT.Read_Num_NVM_ZalvoLix_Banks_Used();
            }
            catch (Exception E)
            {
                throw new FormattedWarningException(E, "Could not read the number of NVM banks used.");
            }
            // Together with the next check, this lets the burn go ahead only when exactly one bank
            // is reported as used.
            if (num_banks == 0) throw new Exception("No NVM banks left to burn.");
            if (num_banks > 1) throw new Exception("Only 1 bank left for burning. Station should not have done this!");
            logger.Add("NVM bank available for burning.");

            Burn_I2C_Slave_Address(LogLevel.Debug);

            // Burn it
            LogMessage logMsg = logger.Add("Burning NVM with chip settings...");
            // The burn runs only after Burn_I2C_Slave_Address has verified the write, so a failed
            // check leaves NVM unburned; for the cap bank, the programmer already targets the new
            // slave address at this point.
            DUT.Burn_Zalvolix_NVM_Bank(1);
            LogMessage logMsg2 = logger.Add("NVM Burn complete!");

            // Confirm
            Byte readback = (Byte)DUT.Read_Setting(Si5380Field.I2C_REGISTER_SET);
            // A mismatch throws a warning, but the NVM burn has already happened by then.
            if (readback == Prefs.New_Base_I2C_Address)
            {
                logger.Add(LogLevel.Info, "Readback matches. Make sure to power cycle the Eclipse board before communicating to it over the I2C.");
            }
            else
            {
                throw new FormattedWarningException("Readback does not match  new I2C base address. ReadBack=0x{0:X2}, I2C_BASE_ADDR=0x{1:X2}. Make sure that the correct device is being programmed. ", readback, Prefs.New_Base_I2C_Address);
            }
        }


        // Slave address = base address + A0, A1 bits.
        Byte Convert_Base_I2C_Address_To_Slave_Address(Byte base_addr)
        {
            // For a base with the low two bits clear, adding works like setting those bits: 0x6C
            // with both pins set gives 0x6F.
            if (Prefs.A0) base_addr++;
            if (Prefs.A1) base_addr+=2;
            return base_addr;
        }

        /// <summary>
        /// Runs on every prefs change, not only on Target changes; grid rows 1 to 3 are shown only
        /// for the Eclipse cap bank target.
        /// </summary>
        void Prefs_Updated()
        {
            // Show rows only used by the Eclipse cap bank target
            for (Int32 rowInd = 1; rowInd <= 3; rowInd++) UIUtils.Set_Grid_Row_Visibility(grid, rowInd, Prefs.Target == FieldProgrammerTarget.Si538xEclipseCapBank, "");
        }


        /// <summary>
        /// Only the socketed target has its DUT power turned off. A failure here is logged as a
        /// warning instead of thrown, so within Run it does not replace the error already logged.
        /// </summary>
        void Cleanup_From_Run()
        {
            if (Prefs.Target == FieldProgrammerTarget.Si538x)
            {
                // Turn off output power planes
                try
                {
                    FPUDI.FP.Set_DUT_Power(false, false);
                }
                catch (Exception E)
                {
                    LogMessage logMsg = logger.Add(LogLevel.Warning, "Error turning of DUT output power:  " + E);
                }
            }
        }
        #endregion
    }
}
