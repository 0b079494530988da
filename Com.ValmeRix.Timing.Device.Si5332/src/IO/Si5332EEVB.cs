/*
 * Specializes a generic evaluation-board base class for one board family. It maps its own
 * regulator numbering onto the base regulator IDs by plain integer casts and registers the known
 * DUT boards with their codes and IDs. On detection it powers and levels the rails, waits for them
 * to settle, then fixes the DUT to C2-over-I2C at address 0x6A with two-byte register addresses.
 * Signal tables are the four board-ID inputs plus a GPIO set chosen by the board's part and board
 * ID. DUT writes are wrapped in helper state changes, and raw I2C reads and writes can be followed
 * by a configurable delay.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Threading;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    public class Si5332EEVB : CommonEEVB1<Si5332Design, Si5332EEVB.RegulatorID, Si5332PinID, Si5332DUTSignal, Si5332DUTSignalDictionary, CommonEEVB1.DUTBoardInfo, CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo>, ISi5332EVB
    {
        /// <summary>
        /// Each value must equal the numeric value of the matching base regulator, because
        /// Map_Regulator_ID converts in both directions by a plain cast; reordering or renumbering
        /// members silently retargets regulators.
        /// </summary>
        [Serializable]
        public enum RegulatorID : int
        {
            VDD_DUT_CORE = 0,
            VDD_AUX = 1,
            VDD_0 = 2,
            VDD_1 = 3,
            VDD_2 = 4,
            VDD_3 = 5,
            VDD_4 = 6,
            VDD_5 = 7,
            VDD_6 = 8,
            VDD_7 = 9,
            VDD_8 = 10,
            VDD_9 = 11,
            VDD_DUT_3P3V = 12,
            VDD_REFCLK = 13,
        }

        /// <summary>
        /// After the base constructor runs, Construct2 is called with no DUT ID voltage, so the
        /// base setup gets null for that value.
        /// </summary>
        public Si5332EEVB(CommonMCU1 mcu) : base(mcu)
        {
            Construct2(null);
        }

        public override bool DUT_Board_Has_I2C_SEL
        {
            get { return false; }
        }
        /// <summary>
        /// Yields the detected board's own part, or Unknown before any board is known;
        /// Do_Define_DUT_Signals relies on this rather than Part_ID to tell the two boards apart.
        /// </summary>
        public override PartID Board_ID
        {
            get
            {
                if (DUT_Board != null)
                {
                    return DUT_Board.Part_ID;
                }
                return PartID.Unknown;
            }
        }

        public override bool Has_MAX14661_Mux { get { return true; } }

        // ISi5332EVB
        private int wait_after_i2c_transaction;
        /// <summary>
        /// Delay in milliseconds after every raw DUT I2C read or write; zero or a negative value
        /// skips the sleep.
        /// </summary>
        public int Wait_After_I2C_Transaction
        {
            get { return wait_after_i2c_transaction; }
            set { wait_after_i2c_transaction = value; }
        }
        public override CommonEEVBBoardIdentificationType Board_Identification_Type { get { return CommonEEVBBoardIdentificationType.MCUSignal; } }

        /// <summary>
        /// A new helper is built on every call, so nothing set on a returned helper is kept by this
        /// class. When online it is given the current DUT I2C address; otherwise it uses the
        /// overload that takes none.
        /// </summary>
        public Si5332DUTHelper DUT_Helper()
        {
            if (Is_Online)
            {
                return new Si5332DUTHelper(this, DUT_I2C.Address, I2CBus.DUT);
            }
            return new Si5332DUTHelper(this, I2CBus.DUT);
        }
        /// <summary>
        /// Register addresses sent to the DUT take two bytes each.
        /// </summary>
        protected override int Num_Address_Bytes
        {
            get { return 2; }
        }

        /// <summary>
        /// Turns the core rail off and then on again, with the third argument true for both calls,
        /// unlike the false used during detection.
        /// </summary>
        public void DUT_Power_Cycle()
        {
            Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_CORE, false, true);
            Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_CORE, true, true);
        }

        /// <summary>
        /// The cast is unchecked, so the result is never null and an unnamed number passes through
        /// as is.
        /// </summary>
        public override CommonEEVB1.RegulatorID? Map_Regulator_ID(RegulatorID regulator_id) { return (CommonEEVB1.RegulatorID)regulator_id; }

        public override RegulatorID? Map_Regulator_ID(CommonEEVB1.RegulatorID regulator_id) { return (RegulatorID)regulator_id; }

        /// <summary>
        /// Board IDs 1 to 3 under Si5332A must match the cases in Set_EVB_Specific_Signals_Si5332A;
        /// the Si5332B board uses ID 0 and gets its signals by part instead.
        /// </summary>
        protected override void Define_DUT_Boards()
        {
            Tables.DUT_Boards.Add_Code(PartID.Si5332A, "B1", "Standard~", 1);
            Tables.DUT_Boards.Add_Code(PartID.Si5332A, "B2", "Standard~", 2);
            Tables.DUT_Boards.Add_Code(PartID.Si5332A, "B3", "Standard~", 3);
            Tables.DUT_Boards.Add_Code(PartID.Si5332B, "B4", "Standard~", 0);
        }
        /// <summary>
        /// Only forwards the optional DUT ID voltage to the base.
        /// </summary>
        protected override void Construct2(double? dut_id_voltage = null)
        {
            base.Construct2(dut_id_voltage);
        }
        protected override void Construct(CommonMCU1 mcu)
        {
            base.Construct(mcu);
        }

        /// <summary>
        /// Hands both the previous and the current mode to a fresh helper.
        /// </summary>
        protected override void DUT_Communication_Mode_Changed(DUTCommunicationMode old_mode)
        {
            DUT_Helper().DUT_Communication_Mode_Changed(old_mode, DUT_Communication_Mode);
        }
        protected override void Detect_DUT_And_Configure_Comms()
        {
            DUT_Helper().EVB = this;
            // Enables the 3.3 V, core, aux and reference-clock rails, disables VDD_0 to VDD_9, and
            // sets the four enabled rails to V3P30. Any exception is only logged, and detection
            // goes on to apply the fixed configuration below.
            try
            {
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_3P3V, true, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_DUT_CORE, true, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_AUX, true, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_0, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_1, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_2, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_3, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_4, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_5, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_6, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_7, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_8, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_9, false, false);
                Set_Voltage_Regulator_Enable(RegulatorID.VDD_REFCLK, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDD_DUT_3P3V, CommonEEVB1.RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDD_DUT_CORE, CommonEEVB1.RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDD_AUX, CommonEEVB1.RegulatorVoltageID.V3P30, true, false);
                Set_Voltage_Regulator_Level(RegulatorID.VDD_REFCLK, CommonEEVB1.RegulatorVoltageID.V3P30, true, false);
                // Thread.Sleep takes milliseconds, so the settle time is used as milliseconds.
                int time_to_wait = Regulator_Settle_Time(true);
                Thread.Sleep(time_to_wait);
            }
            catch (Exception e)
            {
                Logger.Error("Unexpected exception found: {0}", e.Message);
            }

            // The part is set to Si5332A whatever board was found, and the fallback is set to the
            // same value.
            Part_ID = Part_ID_Or_Fallback = PartID.Si5332A;
            Supports_DUT_C2OverI2C = true;
            Supports_DUT_C1 = false;
            Supports_DUT_I2C = true;
            Supports_DUT_SPI = false;
            Supports_DUT_Mode_Config = false;
            // Page register at 0xFF, used together with the page-command mode set below.
            PAGE_Register_Address = 0xFF;
            _DUT_Communication_Mode = DUTCommunicationMode.C2OverI2C;
            // The address 0x6A appears in the forced address, the DUT I2C config and the device
            // table; all three must be changed together.
            Forced_DUT_I2C_Address = 0x6A;
            DUT_I2C = new DUTI2CConfig() { Address = 0x6A };
            DUT_Command_Mode = DUTCommandMode.ViaRegisterPageCommand;
            Tables.Devices[CommonEEVB1.I2CDevice.DUT] = new I2CDeviceInfo() { Address = 0x6A, Bus = I2CBus.DUT, ID = CommonEEVB1.I2CDevice.DUT };
            // Runs last, after the mode, address and device table above are in place.
            Set_DUT_To_C2OverI2C_Mode();
        }

        protected override void Do_Define_DUT_Signals(Si5332DUTSignalDictionary table)
        {
            // The four board-ID inputs are added for every part before the part-specific signals.
            table.Add(Si5332PinID.Board_ID_0, "ID0", (byte)0, 3, 3, 7, SignalDirection.Input);
            table.Add(Si5332PinID.Board_ID_1, "ID1", (byte)0, 2, 4, 5, SignalDirection.Input);
            table.Add(Si5332PinID.Board_ID_2, "ID2", (byte)0, 1, 5, 3, SignalDirection.Input);
            table.Add(Si5332PinID.Board_ID_3, "ID3", (byte)0, 0, 6, 1, SignalDirection.Input);
            switch (Part_ID_Or_Fallback)
            {
                case PartID.Si5332A:
                case PartID.Si5332B:
                    // Part_ID is Si5332A for every board, so the board's own part picks the set.
                    if (Board_ID == PartID.Si5332B)
                        Set_EVB_Specific_Signals_Si5332B(table);
                    else
                        Set_EVB_Specific_Signals_Si5332A(table);
                    break;
                // For any other part the error is logged and GPIO and I2C support are turned off,
                // leaving only the ID inputs in the table.
                default:
                    Logger.Error("Not supported Part {0}, {1} ", Part_ID_Or_Fallback, DUT_Board.Package);
                    Supports_DUT_GPIO = false;
                    Supports_DUT_I2C = false;
                    return;
            }
        }

        /// <summary>
        /// The generic pins IN0 upward land on different nets per board. For example, IN1 is
        /// DIVSEL_D on board 1, OUT_B1_CTRL on board 2 and SLEW_LVCMOS on board 3. Boards 1 and 2
        /// get seven inputs and board 3 gets five.
        /// </summary>
        private void Set_EVB_Specific_Signals_Si5332A(Si5332DUTSignalDictionary table)
        {
            switch (DUT_Board.ID)
            {
                case 1:
                    table.Add(Si5332PinID.IN0, "INPUT_DIVSEL_GPIO_2", (byte)2, 1, 37, 11, SignalDirection.Output);
                    table.Add(Si5332PinID.IN1, "DIVSEL_D_GPIO_1", (byte)2, 2, 36, 13, SignalDirection.Output);
                    table.Add(Si5332PinID.IN2, "LVCMOS_CTRL_GPIO_0", (byte)2, 3, 35, 15, SignalDirection.Output);
                    table.Add(Si5332PinID.IN3, "SLEW_LVCMOS_GPIO_9", (byte)2, 7, 31, 23, SignalDirection.Output);
                    table.Add(Si5332PinID.IN4, "OUT_B0_CTRL_GPIO_8", (byte)3, 0, 30, 25, SignalDirection.Output);
                    table.Add(Si5332PinID.IN5, "DIVSEL_A_GPIO_6", (byte)3, 2, 28, 29, SignalDirection.Output);
                    table.Add(Si5332PinID.IN6, "OUT_C_CTRL_GPIO_5", (byte)3, 3, 27, 31, SignalDirection.Output);
                    break;
                case 2:
                    table.Add(Si5332PinID.IN0, "INPUT_DIVSEL_GPIO_2", (byte)2, 1, 37, 11, SignalDirection.Output);
                    table.Add(Si5332PinID.IN1, "OUT_B1_CTRL_GPIO_A", (byte)2, 6, 32, 21, SignalDirection.Output);
                    table.Add(Si5332PinID.IN2, "SLEW_LVCMOS_GPIO_9", (byte)2, 7, 31, 23, SignalDirection.Output);
                    table.Add(Si5332PinID.IN3, "OUT_B0_CTRL_GPIO_8", (byte)3, 0, 30, 25, SignalDirection.Output);
                    table.Add(Si5332PinID.IN4, "OUT_A_CTRL_GPIO_7", (byte)3, 1, 29, 27, SignalDirection.Output);
                    table.Add(Si5332PinID.IN5, "DIVSEL_A_GPIO_6", (byte)3, 2, 28, 29, SignalDirection.Output);
                    table.Add(Si5332PinID.IN6, "OUT_C_CTRL_GPIO_5", (byte)3, 3, 27, 31, SignalDirection.Output);
                    break;
                case 3:
                    table.Add(Si5332PinID.IN0, "INPUT_DIVSEL_GPIO_2", (byte)2, 1, 37, 11, SignalDirection.Output);
                    table.Add(Si5332PinID.IN1, "SLEW_LVCMOS_GPIO_9", (byte)2, 7, 31, 23, SignalDirection.Output);
                    table.Add(Si5332PinID.IN2, "OUT_B0_CTRL_GPIO_8", (byte)3, 0, 30, 25, SignalDirection.Output);
                    table.Add(Si5332PinID.IN3, "DIVSEL_A_GPIO_6", (byte)3, 2, 28, 29, SignalDirection.Output);
                    table.Add(Si5332PinID.IN4, "OUT_C_CTRL_GPIO_5", (byte)3, 3, 27, 31, SignalDirection.Output);
                    break;
                // An unknown board ID logs an error and clears GPIO support but keeps I2C enabled.
                default:
                    Logger.Error("Not supported Part {0}, {1} ", Part_ID_Or_Fallback, DUT_Board.Package);
                    Supports_DUT_GPIO = false;
                    Supports_DUT_I2C = true;
                    return;
            }
        }
        /// <summary>
        /// Adds all fifteen named control pins with no check of board ID. Each net carries the same
        /// numeric columns as in the Si5332A sets; for example, INPUT_DIVSEL_GPIO_2 is 2, 1, 37, 11
        /// in both.
        /// </summary>
        private void Set_EVB_Specific_Signals_Si5332B(Si5332DUTSignalDictionary table)
        {
            table.Add(Si5332PinID.I2C_ADDRX_SEL, "I2C_ADDRx_GPIO_B", (byte)2, 0, 38, 9, SignalDirection.Output);
            table.Add(Si5332PinID.INPUT_DIVSEL, "INPUT_DIVSEL_GPIO_2", (byte)2, 1, 37, 11, SignalDirection.Output);
            table.Add(Si5332PinID.DIVSEL_D, "DIVSEL_D_GPIO_1", (byte)2, 2, 36, 13, SignalDirection.Output);
            table.Add(Si5332PinID.LVCMOS_CTRL, "LVCMOS_CTRL_GPIO_0", (byte)2, 3, 35, 15, SignalDirection.Output);
            table.Add(Si5332PinID.DIVSEL_B, "DIVSEL_B_GPIO_C", (byte)2, 4, 34, 17, SignalDirection.Output);
            table.Add(Si5332PinID.OUT_D_CTRL, "OUT_D_CTRL_GPIO_B", (byte)2, 5, 33, 19, SignalDirection.Output);
            table.Add(Si5332PinID.OUT_B1_CTRL, "OUT_B1_CTRL_GPIO_A", (byte)2, 6, 32, 21, SignalDirection.Output);
            table.Add(Si5332PinID.SLEW_LVCMOS, "SLEW_LVCMOS_GPIO_9", (byte)2, 7, 31, 23, SignalDirection.Output);
            table.Add(Si5332PinID.OUT_B0_CTRL, "OUT_B0_CTRL_GPIO_8", (byte)3, 0, 30, 25, SignalDirection.Output);
            table.Add(Si5332PinID.OUT_A_CTRL, "OUT_A_CTRL_GPIO_7", (byte)3, 1, 29, 27, SignalDirection.Output);
            table.Add(Si5332PinID.DIVSEL_A, "DIVSEL_A_GPIO_6", (byte)3, 2, 28, 29, SignalDirection.Output);
            table.Add(Si5332PinID.OUT_C_CTRL, "OUT_C_CTRL_GPIO_5", (byte)3, 3, 27, 31, SignalDirection.Output);
            table.Add(Si5332PinID.DIVSEL_C, "DIVSEL_C_GPIO_4", (byte)3, 4, 26, 33, SignalDirection.Output);
            table.Add(Si5332PinID.IN_SEL, "IN_SEL_GPIO_3", (byte)3, 5, 25, 35, SignalDirection.Output);
            table.Add(Si5332PinID.PLL_BYPASS, "PLL_BYPASS_GPIO_2", (byte)3, 6, 24, 37, SignalDirection.Output);
        }

        /// <summary>
        /// The helper is moved to Ready before the base write and back to Active afterwards, each
        /// time through a new helper instance.
        /// </summary>
        protected override void Do_Write_DUT_Byte(UInt32 address, Byte data)
        {
            DUT_Helper().Change_DUT_State(Si5332DUTState.Ready);
            base.Do_Write_DUT_Byte(address, data);
            DUT_Helper().Change_DUT_State(Si5332DUTState.Active);
        }
        /// <summary>
        /// Applies the same Ready then Active wrapping as the single-byte write, around the whole
        /// byte array.
        /// </summary>
        protected override void Do_Write_DUT_Bytes(UInt32 address, params byte[] data)
        {
            DUT_Helper().Change_DUT_State(Si5332DUTState.Ready);
            base.Do_Write_DUT_Bytes(address, data);
            DUT_Helper().Change_DUT_State(Si5332DUTState.Active);
        }

        /// <summary>
        /// Sends the bytes to the DUT device entry in the device table, then sleeps for the
        /// configured delay if it is positive.
        /// </summary>
        protected override void DUT_I2C_Write(params byte[] data)
        {
            base.I2C_Write(CommonEEVB1.I2CDevice.DUT, data);
            if (Wait_After_I2C_Transaction > 0)
            {
                Thread.Sleep(Wait_After_I2C_Transaction);
            }
        }
        /// <summary>
        /// The delay comes after the read completes, and the bytes read are returned unchanged.
        /// </summary>
        protected override byte[] DUT_I2C_Read(byte num_bytes)
        {
            byte[] res = base.I2C_Read(CommonEEVB1.I2CDevice.DUT, num_bytes);
            if (Wait_After_I2C_Transaction > 0)
            {
                Thread.Sleep(Wait_After_I2C_Transaction);
            }
            return res;
        }
    }
}
