/*
 * Sets up construction and shared state for an abstract generic board class built on
 * CommonEVB1WithTables, using its nested InfoTables and the CommonEEVB1 device, regulator and
 * voltage IDs. The constructor passes the MCU to the base, creates the info tables, then calls the
 * derived class's Define_DUT_Boards. Fields hold EEPROM caching, digipot memory mode, mux
 * behaviour and settle or hold times, plus the board ID, detected board info and embedded DUT
 * drivers.
 */
using A;
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo> : CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables, CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary>, ICommonEEVB1
        where TDesign : ISingleDeviceDesign
        where TRegulatorID : struct
        where TDUTSignalID : struct
        where TDUTSignal : DUTSignal<TDUTSignalID>, new()
        where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
        where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
        where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
        where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
    {
        #region Constructors
        protected CommonEEVB1(CommonMCU1 mcu)
            : base(mcu)
        {
            // Tables is assigned before Define_DUT_Boards runs, so the override can reach it; the
            // override runs before any derived constructor body.
            Tables = new InfoTables();
            Define_DUT_Boards();
        }

        /// <summary>
        /// Builds its own CommonMCU1 and chains to the MCU constructor, so table setup and board
        /// definition still happen.
        /// </summary>
        protected CommonEEVB1()
            : this(new CommonMCU1(true))
        {
        }
        #endregion

        #region ConfiguredResistance
        public bool Enable_Eeprom_Cache = true;
        private sbyte[] _LastEepromData = new sbyte[16] { 00, -01, 01, -02, 02, -03, 03, -04, 04, -05, 05, -06, 06, -07, 07, -08 };
        protected ZGL<int, MemoryType> Digipot_Memory_Mode = new ZGL<int, MemoryType>();
        private NonVolatileMemoryWriter _NonVolatileMemoryWriter = new NonVolatileMemoryWriter();

        public bool Always_Open_Voltage_Mux_After_Reading_Completed;

        /// <summary>
        /// Static members of a generic class exist once per closed type, so each set of type
        /// arguments keeps its own copy of these four times.
        /// </summary>
        public static int MUX_SETTLE_TIME;

        public static int ADC_SETTLE_TIME;

        public static int DIGIPOT_NVM_WRITE_HOLD_TIME;

        public static int EEPROM_WRITE_HOLD_TIME;
        #endregion

        #region Embedded DUT Drivers
        /// <summary>
        /// Holds at most one driver for each embedded DUT key.
        /// </summary>
        protected Dictionary<CommonEEVB1.EmbeddedDUT, IEmbeddedDUTDriver> Embedded_DUT_Drivers = new Dictionary<CommonEEVB1.EmbeddedDUT, IEmbeddedDUTDriver>();
        #endregion

        #region DUT_Board
        private int _Board_ID;

        private TDUTBoardActualInfo _Actual_Board_Info;

        protected abstract void Detect_DUT_And_Configure_Comms();

        protected abstract void Define_DUT_Boards();

        protected abstract void Do_Define_DUT_Signals(TDUTSignalDictionary table);
        #endregion

        #region Output_Regulator
        private FGTMController current_controller = new FGTMController();

        private ELL _Outputs_Off_Callback_Proxy;
        #endregion
    }
}
