/*
 * Configures an evaluation board for the Si55xx parts: it names the board's I2C devices, voltage
 * mux channels, regulators, board variants and DUT pins, and supplies the per-board values the
 * generic base class asks for. The MCU constructor first builds InfoTables, which fills the MCU
 * signal, board, I2C device and mux tables and the DUT GPIO helper. It then runs Initialize, which
 * picks the board, fills the mux channels, configures the expanders, builds the regulator table
 * and switches on the reference, VDDHV and VDD18 supplies. DUT pin reads and writes all go through
 * the GPIO helper held in the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public partial class Si55xxCEVB : CommonCEVB1WithTablesAndFourStateRegulators<Si55xxCEVB, Si55xxDesign, Si55xxCEVB.InfoTables, Si55xxCEVB.BoardInfo, Si55xxCEVB.I2CDevice, Si55xxCEVB.RegulatorID, CEVBRegulatorVoltageID, Si55xxCEVB.RegulatorInfo, Si55xxCEVB.RegulatorInfoDictionary, Si55xxCEVB.VoltageMuxChannel, Si55xxCEVB.VoltageMuxInfo, Si55xxCEVB.MCUSignalID, Si55xxPinID, Si55xxDUTSignal, Si55xxDUTSignalDictionary>, ISi55xxEVB
    {
        /// <summary>
        /// Tables must be assigned before Initialize runs, because Initialize reads
        /// Tables.Voltage_Muxes and writes Tables.Regulators. The null board code is passed on to
        /// Determine_Board.
        /// </summary>
        public Si55xxCEVB(Si55xxCEVBMCU mcu) : base(mcu)
        {
            Tables = new InfoTables(this);
            Initialize(null);
        }

        /// <summary>
        /// Creates a new MCU object, passing true to its constructor, and forwards it with the part
        /// ID. The default part ID is the same one Fallback_Board searches for.
        /// </summary>
        public Si55xxCEVB(PartID part_id = (PartID)79) : this(new Si55xxCEVBMCU(true), part_id) { }


        #region Private Methods
        /// <summary>
        /// The order matters: the board must be known before its part ID is copied, and the
        /// regulator table must exist before the last three calls set regulators by ID.
        /// </summary>
        private void Initialize(byte? board_id_code)
        {
            Log("Board serial number: {0}", MCU_Board_Serial_Number);

            Supports_DUT_Mode_Config = false;
            // Passes the default value of the SPIMode enum.
            Set_DUT_To_MCU_SPI_Mode(default(SPIMode));

            Determine_Board(board_id_code);
            // The chained assignment gives both properties the part ID of the board
            // Determine_Board chose.
            Part_ID_Or_Fallback = Part_ID = Board.Part_ID;

            // Mux channels are registered before the regulator table is built, since each
            // regulator entry names a PIN and a REG mux channel.
            Add_Voltage_Muxes();
            Configure_Expanders();

            Tables.Regulators = new RegulatorInfoDictionary(this);

            // VDDHV is fixed at 3.3 V here, and RegulatorInfo.Allow_Edit refuses voltage edits for
            // VDDHV afterwards, so this call alone sets its level in this class.
            Set_Voltage_Regulator_Level(RegulatorID.VDDHV, CEVBRegulatorVoltageID.V3P30, true, false);
            Set_Voltage_Regulator_Enable(RegulatorID.VDD18, true, false);
            Set_Voltage_Regulator_Enable(RegulatorID.VDDREF_ADP, true, false);
        }

        /// <summary>
        /// Maps every measurable channel to a mux device and a channel number. Regulator-side (REG)
        /// readings sit on VoltageMux0 and VoltageMux2, and the matching pin-side (PIN) readings
        /// sit on the same channel numbers of VoltageMux1 and VoltageMux3. For example, VDDO3_REG
        /// is channel 3 of mux 0 and VDDO3_PIN is channel 3 of mux 1.
        /// </summary>
        private void Add_Voltage_Muxes()
        {
            var muxes = Tables.Voltage_Muxes;

            muxes.Add(VoltageMuxChannel.VDDO1_REG, I2CDevice.VoltageMux0, 1);
            muxes.Add(VoltageMuxChannel.VDDO2_REG, I2CDevice.VoltageMux0, 2);
            muxes.Add(VoltageMuxChannel.VDDO3_REG, I2CDevice.VoltageMux0, 3);
            muxes.Add(VoltageMuxChannel.VDDO4_REG, I2CDevice.VoltageMux0, 4);
            muxes.Add(VoltageMuxChannel.VDDO5_REG, I2CDevice.VoltageMux0, 5);
            muxes.Add(VoltageMuxChannel.VDDO6_REG, I2CDevice.VoltageMux0, 6);
            muxes.Add(VoltageMuxChannel.VDDO7_REG, I2CDevice.VoltageMux0, 7);
            // Both 5 V rails use channel 8, one on each of the first two muxes.
            // Measure_Voltage_Scaler gives these two channels their own scale.
            muxes.Add(VoltageMuxChannel.RAIL_5V, I2CDevice.VoltageMux0, 8);

            muxes.Add(VoltageMuxChannel.VDDO1_PIN, I2CDevice.VoltageMux1, 1);
            muxes.Add(VoltageMuxChannel.VDDO2_PIN, I2CDevice.VoltageMux1, 2);
            muxes.Add(VoltageMuxChannel.VDDO3_PIN, I2CDevice.VoltageMux1, 3);
            muxes.Add(VoltageMuxChannel.VDDO4_PIN, I2CDevice.VoltageMux1, 4);
            muxes.Add(VoltageMuxChannel.VDDO5_PIN, I2CDevice.VoltageMux1, 5);
            muxes.Add(VoltageMuxChannel.VDDO6_PIN, I2CDevice.VoltageMux1, 6);
            muxes.Add(VoltageMuxChannel.VDDO7_PIN, I2CDevice.VoltageMux1, 7);
            muxes.Add(VoltageMuxChannel.RAIL_5V_USB, I2CDevice.VoltageMux1, 8);

            muxes.Add(VoltageMuxChannel.VDDREF_ADP_REG, I2CDevice.VoltageMux2, 1);
            muxes.Add(VoltageMuxChannel.VDDHV_REG, I2CDevice.VoltageMux2, 2);
            muxes.Add(VoltageMuxChannel.VDD18_REG, I2CDevice.VoltageMux2, 3);
            muxes.Add(VoltageMuxChannel.VDDREF_TPS_REG, I2CDevice.VoltageMux2, 4);

            muxes.Add(VoltageMuxChannel.VDDREF_ADP_PIN, I2CDevice.VoltageMux3, 1);
            muxes.Add(VoltageMuxChannel.VDDHV_PIN, I2CDevice.VoltageMux3, 2);
            muxes.Add(VoltageMuxChannel.VDD18_PIN, I2CDevice.VoltageMux3, 3);
            muxes.Add(VoltageMuxChannel.VDDREF_TPS_PIN, I2CDevice.VoltageMux3, 4);
        }
        #endregion

        #region Public Properties

        [Serializable]
        public enum MCUSignalID
        {
            ADC_IN,
        }

        /// <summary>
        /// Supply_Regulator builds the names VDDO1 to VDDO7 from supply numbers, so those members
        /// must keep their spelling.
        /// </summary>
        [Serializable]
        public enum RegulatorID
        {
            VDDO1,
            VDDO2,
            VDDO3,
            VDDO4,
            VDDO5,
            VDDO6,
            VDDO7,
            VDDREF_ADP,
            VDDREF_TPS,
            VDDHV,
            VDD18,
            // The XO supply, which the regulators panel always hides.
            VDDXO,
        }

        /// <summary>
        /// Each Add call gives a regulator its pin-side channel, its regulator-side channel, its
        /// enable expander pin, its two level-select expander pins and, for fixed supplies, one
        /// voltage. A null enable or level entry means the expander does not drive that function.
        /// </summary>
        public class RegulatorInfoDictionary : Expander2PinBasedRegulatorInfoDictionaryBase
        {
            public RegulatorInfoDictionary(Si55xxCEVB cevb) : base(cevb)
            {
                var part = cevb.Board_ID;

                // VDDO1 to VDDO4 select their level on expander 2 port 0 with ascending pin pairs
                // (0,1), (2,3), (4,5) and (6,7).
                Add(RegulatorID.VDDO1, VoltageMuxChannel.VDDO1_PIN, VoltageMuxChannel.VDDO1_REG,
                    new RegulatorEnableExpanderInfo() { Number = 2, Port = 1, Pin = 1, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1 });

                Add(RegulatorID.VDDO2, VoltageMuxChannel.VDDO2_PIN, VoltageMuxChannel.VDDO2_REG,
                    new RegulatorEnableExpanderInfo() { Number = 2, Port = 1, Pin = 0, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 0, Pin_2p5 = 2, Pin_3p3 = 3 });

                Add(RegulatorID.VDDO3, VoltageMuxChannel.VDDO3_PIN, VoltageMuxChannel.VDDO3_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 0, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 });

                Add(RegulatorID.VDDO4, VoltageMuxChannel.VDDO4_PIN, VoltageMuxChannel.VDDO4_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 1, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 0, Pin_2p5 = 6, Pin_3p3 = 7 });

                // VDDO5 to VDDO7 use expander 2 port 1 with the pins in descending order: the 2.5
                // V pin is the higher one, as in (7,6), (5,4) and (3,2).
                Add(RegulatorID.VDDO5, VoltageMuxChannel.VDDO5_PIN, VoltageMuxChannel.VDDO5_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 2, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 1, Pin_2p5 = 7, Pin_3p3 = 6 });

                Add(RegulatorID.VDDO6, VoltageMuxChannel.VDDO6_PIN, VoltageMuxChannel.VDDO6_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 3, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 1, Pin_2p5 = 5, Pin_3p3 = 4 });

                Add(RegulatorID.VDDO7, VoltageMuxChannel.VDDO7_PIN, VoltageMuxChannel.VDDO7_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 4, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 2, Port = 1, Pin_2p5 = 3, Pin_3p3 = 2 });

                // VDDREF_ADP can be enabled but has no level pins, so it is held at 3.3 V.
                Add(RegulatorID.VDDREF_ADP, VoltageMuxChannel.VDDREF_ADP_PIN, VoltageMuxChannel.VDDREF_ADP_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 0, Active_High = true }, null,
                    CEVBRegulatorVoltageID.V3P30);

                // VDDREF_TPS has neither enable nor level pins and is listed only so it can be
                // measured, fixed at 3.3 V.
                Add(RegulatorID.VDDREF_TPS, VoltageMuxChannel.VDDREF_TPS_PIN, VoltageMuxChannel.VDDREF_TPS_REG, null, null, CEVBRegulatorVoltageID.V3P30);

                // VDDHV is the only regulator whose enable and level pins are all on expander 1
                // port 1.
                Add(RegulatorID.VDDHV, VoltageMuxChannel.VDDHV_PIN, VoltageMuxChannel.VDDHV_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 7, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 1, Pin_2p5 = 6, Pin_3p3 = 5 });

                Add(RegulatorID.VDD18, VoltageMuxChannel.VDD18_PIN, VoltageMuxChannel.VDD18_REG,
                    new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 5, Active_High = true }, null,
                    CEVBRegulatorVoltageID.V1P80);
            }
        }

        /// <summary>
        /// Maps a supply number to a regulator by name. For example, 3 gives "VDDO3" and so
        /// RegulatorID.VDDO3. A number such as 0 or 8 names no member, and any exception from the
        /// parse is replaced by DoesNotExistException.
        /// </summary>
        public override RegulatorID Supply_Regulator(int supply_number)
        {
            try
            {
                return Tools.EnumParse<RegulatorID>("VDDO" + supply_number.ToString());
            }
            catch
            {
                throw new Devices.DoesNotExistException("A supply voltage regulator does not exist for supply number {0}.", supply_number);
            }
        }

        /// <summary>
        /// The VDDREF_ADP, VDDHV and VDD18 supplies come up before any VDDO output. VDDREF_TPS and
        /// VDDXO are in neither order.
        /// </summary>
        public override RegulatorID[] Regulator_Power_On_Order
        {
            get
            {
                return new RegulatorID[] {
                    RegulatorID.VDDREF_ADP,
                    RegulatorID.VDDHV,
                    RegulatorID.VDD18,
                    RegulatorID.VDDO1,
                    RegulatorID.VDDO2,
                    RegulatorID.VDDO3,
                    RegulatorID.VDDO4,
                    RegulatorID.VDDO5,
                    RegulatorID.VDDO6,
                    RegulatorID.VDDO7 };
            }
        }

        /// <summary>
        /// The VDDO outputs go down first, in ascending order, and the base supplies follow in the
        /// reverse of their power-on order.
        /// </summary>
        public override RegulatorID[] Regulator_Power_Off_Order
        {
            get
            {
                return new RegulatorID[] {
                    RegulatorID.VDDO1,
                    RegulatorID.VDDO2,
                    RegulatorID.VDDO3,
                    RegulatorID.VDDO4,
                    RegulatorID.VDDO5,
                    RegulatorID.VDDO6,
                    RegulatorID.VDDO7,
                    RegulatorID.VDD18,
                    RegulatorID.VDDHV,
                    RegulatorID.VDDREF_ADP };
            }
        }

        public override bool DUT_Board_Has_I2C_SEL { get { return false; } }

        /// <summary>
        /// The regex accepts "VDDO" plus exactly one digit, so it picks VDDO1 to VDDO7 from the
        /// built regulator table and leaves out VDDXO and the reference supplies.
        /// </summary>
        public override IEnumerable<RegulatorID> VDDO_Regulators
        {
            get { return Tables.Regulators.Keys.Where(K => System.Text.RegularExpressions.Regex.IsMatch(K.ToString(), "^VDDO\\d$")); }
        }
        #endregion



        #region Voltage Muxes
        [Serializable]
        public enum VoltageMuxChannel
        {
            /// <summary>
            /// Voltage_Mux_Off_Channel_ID returns this value.
            /// </summary>
            Off,
            None,
            VDDO1_REG,
            VDDO2_REG,
            VDDO3_REG,
            VDDO4_REG,
            VDDO5_REG,
            VDDO6_REG,
            VDDO7_REG,
            RAIL_5V,
            VDDO1_PIN,
            VDDO2_PIN,
            VDDO3_PIN,
            VDDO4_PIN,
            VDDO5_PIN,
            VDDO6_PIN,
            VDDO7_PIN,
            RAIL_5V_USB,
            VDDREF_ADP_REG,
            VDDHV_REG,
            VDD18_REG,
            VDDREF_TPS_REG,
            VDDREF_ADP_PIN,
            VDDHV_PIN,
            VDD18_PIN,
            VDDREF_TPS_PIN,
        }

        public class VoltageMuxInfo : VoltageMuxInfoBase
        {
            #region Constructors / Destructors 
            public VoltageMuxInfo() { }
            #endregion

            #region Public Properties
            /// <summary>
            /// The display name is the enum name of the channel ID.
            /// </summary>
            public override string Name { get { return ID.ToString(); } }
            #endregion
        }
        #endregion

        #region Interface Access
        /// <summary>
        /// The explicit interface members forward to the class's own Set_DUT_Signal and
        /// Read_DUT_Signal overloads.
        /// </summary>
        void ISi55xxEVB.Set_DUT_Signal(Si55xxPinID signal_id, bool high) { Set_DUT_Signal(signal_id, high); }
        void ISi55xxEVB.Set_DUT_Signal(Si55xxPinID signal_id, SignalState state) { Set_DUT_Signal(signal_id, state); }
        SignalState ISi55xxEVB.Read_DUT_Signal(Si55xxPinID signal_id) { return Read_DUT_Signal(signal_id); } 
        #endregion

        #region Protected Properties
        protected override int Num_Address_Bytes { get { return 3; } }

        protected override VoltageMuxChannel Voltage_Mux_Off_Channel_ID { get { return VoltageMuxChannel.Off; } }

        protected override MCUSignalID Measure_Voltage_ADC_Channel { get { return MCUSignalID.ADC_IN; } }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Reads go through the GPIO helper in DUT_Signals2, keyed by the signal's pin ID, and not
        /// through the DUT_Signals dictionary.
        /// </summary>
        protected override SignalState Do_Read_DUT_Signal(IDUTSignal signal)
        {
            return Tables.DUT_Signals2.Read(signal.ID);
        }

        protected override void Do_Set_DUT_Signal(IDUTSignal signal, SignalState state)
        {
            Tables.DUT_Signals2.Set(signal.ID, state);
        }

        /// <summary>
        /// This board offers no DUT I2C path, so both transfer methods throw NotSupportedException.
        /// </summary>
        protected override void DUT_I2C_Write(params byte[] data)
        {
            throw new NotSupportedException();
        }

        protected override byte[] DUT_I2C_Read(byte num_bytes)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// FirstOrDefault returns null if no board has this part ID. BoardInfoList registers it
        /// with ID code 0x04.
        /// </summary>
        protected override BoardInfo Fallback_Board()
        {
            return Tables.Boards.FirstOrDefault(B => B.Part_ID == (PartID)79);
        }

        /// <summary>
        /// The lookup returns the helper's pin entry for the ID. The comm-pin flag does not change
        /// the result here.
        /// </summary>
        protected override IDUTSignal Get_And_Validate_DUT_Signal(Si55xxPinID signal_id, bool error_if_comm_pin)
        {
            return Tables.DUT_Signals2.Pin_Info(signal_id);
        }

        /// <summary>
        /// Returns a bias current in amperes and a divide factor for a regulator. VDD18 and the
        /// reference supplies ignore the voltage argument. VDDO and VDDHV choose their bias from
        /// it, and a null or other level throws. For example, VDDO2 at 2.5 V gives Ibias 908e-6 and
        /// Divide 4.03.
        /// </summary>
        protected override CurrentCalcComponents Current_Calc_Components(RegulatorID reg_id, CEVBRegulatorVoltageID? voltage)
        {
            double Ibias, Divide;

            switch (reg_id)
            {
                case RegulatorID.VDD18:
                    // 1 / 1e3 is 1 mA.
                    Ibias = 1 / 1e3;
                    Divide = 2.2167;
                    break;

                case RegulatorID.VDDO1:
                case RegulatorID.VDDO2:
                case RegulatorID.VDDO3:
                case RegulatorID.VDDO4:
                case RegulatorID.VDDO5:
                case RegulatorID.VDDO6:
                case RegulatorID.VDDO7:
                    {
                        Divide = 4.03;

                        if (voltage == CEVBRegulatorVoltageID.V1P80)
                            Ibias = 534.0 / 1e6;
                        else if (voltage == CEVBRegulatorVoltageID.V2P50)
                            Ibias = 908.0 / 1e6;
                        else if (voltage == CEVBRegulatorVoltageID.V3P30)
                            Ibias = 1.20 / 1e3;
                        else
                            throw new NotSupportedException();
                    }
                    break;

                // VDDHV matches the VDDO bias at 1.8 V and 2.5 V but takes 1.34 mA instead of 1.20
                // mA at 3.3 V, with a divide of 3.3.
                case RegulatorID.VDDHV:
                    {
                        Divide = 3.3;

                        if (voltage == CEVBRegulatorVoltageID.V1P80)
                            Ibias = 534.0 / 1e6;
                        else if (voltage == CEVBRegulatorVoltageID.V2P50)
                            Ibias = 908.0 / 1e6;
                        else if (voltage == CEVBRegulatorVoltageID.V3P30)
                            Ibias = 1.34 / 1e3;
                        else
                            throw new NotSupportedException();
                    }
                    break;

                case RegulatorID.VDDREF_ADP:
                case RegulatorID.VDDREF_TPS:
                    Ibias = 697.0 / 1e6;
                    Divide = 1.0;
                    break;
                
                // VDDXO and any other ID fall through to this throw.
                default:
                    throw new NotSupportedException();
            }

            return new CurrentCalcComponents() { Ibias = Ibias, Divide = Divide };
        }

        /// <summary>
        /// The 5 V rails get 2.2/310, about 0.00710. Every other channel gets 2.2/465, about
        /// 0.00473.
        /// </summary>
        protected override double Measure_Voltage_Scaler(VoltageMuxChannel channel_id)
        {
            if (channel_id == VoltageMuxChannel.RAIL_5V || channel_id == VoltageMuxChannel.RAIL_5V_USB) return 2.2 / 310.0;
            else return 2.2 / 465.0;
        }
        #endregion

        #region Expander Access
        /// <summary>
        /// All eight devices sit on Bus_0 at distinct addresses. DUTGPIOHelper reads the bus and
        /// address of the two GPIO muxes from this table.
        /// </summary>
        public class I2CDeviceDictionary : I2CDeviceDictionaryBase
        {
            #region Constructors / Destructors
            internal I2CDeviceDictionary(Si55xxCEVB cevb)
            {
                Add(I2CBus.Bus_0, I2CDevice.Expander1, 0x23);
                Add(I2CBus.Bus_0, I2CDevice.Expander2, 0x21);
                Add(I2CBus.Bus_0, I2CDevice.VoltageMux0, 0x4C);
                Add(I2CBus.Bus_0, I2CDevice.VoltageMux1, 0x4D);
                Add(I2CBus.Bus_0, I2CDevice.VoltageMux2, 0x4E);
                Add(I2CBus.Bus_0, I2CDevice.VoltageMux3, 0x4F);
                Add(I2CBus.Bus_0, I2CDevice.GPIOMux0, 0x44);
                Add(I2CBus.Bus_0, I2CDevice.GPIOMux1, 0x45);
            }
            #endregion
        }

        [Serializable]
        public enum I2CDevice
        {
            Expander1,
            Expander2,
            VoltageMux0,
            VoltageMux1,
            VoltageMux2,
            VoltageMux3,
            GPIOMux0,
            GPIOMux1,
        }

        public class RegulatorInfo : Expander2PinBasedRegulatorInfoBase
        {
            #region Constructors / Destructors

            public RegulatorInfo() { }

            #endregion

            #region Public Methods
            /// <summary>
            /// Voltage edits on VDDHV are always refused, which keeps the 3.3 V level set in
            /// Initialize. Every other request falls through to the base rule.
            /// </summary>
            public override bool Allow_Edit(RegulatorEditType edit_type)
            {
                if(edit_type == RegulatorEditType.Voltage)
                {
                    if(ID == RegulatorID.VDDHV) return false;
                }
                
                return base.Allow_Edit(edit_type);
            }
            #endregion

            #region Public Properties
            public override string Name { get { return ID.ToString(); } }
            #endregion

            #region Public Methods
            /// <summary>
            /// The fixed supplies report one level each, matching the fixed voltage given in
            /// RegulatorInfoDictionary. Every other ID, including VDDHV and VDDXO, reports 1.8, 2.5
            /// and 3.3 V.
            /// </summary>
            public override IEnumerable<CEVBRegulatorVoltageID> Levels()
            {
                switch(ID)
                {
                    case RegulatorID.VDDREF_ADP:
                    case RegulatorID.VDDREF_TPS:
                        yield return CEVBRegulatorVoltageID.V3P30;
                        yield break;

                    case RegulatorID.VDD18:
                        yield return CEVBRegulatorVoltageID.V1P80;
                        yield break;

                    default:
                        yield return CEVBRegulatorVoltageID.V1P80;
                        yield return CEVBRegulatorVoltageID.V2P50;
                        yield return CEVBRegulatorVoltageID.V3P30;
                        yield break;
                }
            }
            #endregion
        }

        public class BoardInfo : BoardInfoBase
        {
            #region Constructors / Destructors

            public BoardInfo() { }

            #endregion
        }

        /// <summary>
        /// Four boards share two package strings and have ID codes 0x01 to 0x04.
        /// </summary>
        public class BoardInfoList : BoardInfoListBase
        {
            #region Constructors / Destructors

            public BoardInfoList() : base()
            {
                Add_Board((PartID)77, "9x9x3.33mm32", 0x01);
                Add_Board((PartID)80, "9x9x3.33mm32", 0x02);
                Add_Board((PartID)78, "10x10x3.55mm64", 0x03);
                Add_Board((PartID)79, "10x10x3.55mm64", 0x04);
            }
            #endregion

            #region Private Methods
            /// <summary>
            /// The board label joins the part ID's ToString and the package, giving for example
            /// "&lt;part&gt; - 10x10x3.55mm64".
            /// </summary>
            private void Add_Board(PartID part_id, string package, byte id_code) { Do_Add(new BoardInfo() { Part_ID = part_id, Package = package, Board = part_id.ToString() + " - " + package, ID_Code = id_code }); }

            #endregion
        }


        public class MCUSignalDictionary : MCUSignalDictionaryBase
        {
            #region Constructors / Destructors

            public MCUSignalDictionary()
                : base()
            {
                Add(MCUSignalID.ADC_IN, 4, 3);
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// The regulator table is not built here. Initialize assigns it once the board, muxes and
        /// expanders are ready.
        /// </summary>
        public class InfoTables : CEVBInfoTables
        {
            #region Constructors / Destructors

            public InfoTables(Si55xxCEVB cevb)
                : base()
            {
                MCU_Signals = new MCUSignalDictionary();
                Regulator_Voltages = new RegulatorVoltageDictionary();
                Boards = new BoardInfoList();
                // Devices must be filled before DUT_Signals2 is created, because the DUTGPIOHelper
                // constructor indexes tables.Devices for both GPIO muxes.
                Devices = new I2CDeviceDictionary(cevb);
                Voltage_Muxes = new VoltageMuxInfoDictionary();
                DUT_Signals = new Si55xxDUTSignalDictionary();
                DUT_Signals2 = new DUTGPIOHelper(cevb, this);
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// Only the constructor sets this, so the helper stays the same for the lifetime of the
            /// tables.
            /// </summary>
            public DUTGPIOHelper DUT_Signals2 { get; private set; }

            #endregion
        }


        /// <summary>
        /// Registers the DUT pins with their names, register and bit positions and drive modes,
        /// then reads back the GPIO mux state.
        /// </summary>
        public class DUTGPIOHelper : CommonDUTGPIOHelper1<Si55xxPinID>
        {
            #region Constructors / Destructors
            public DUTGPIOHelper(Si55xxCEVB cevb, InfoTables tables) : base(cevb.MCU)
            {
                var d1 = tables.Devices[I2CDevice.GPIOMux0];
                var d2 = tables.Devices[I2CDevice.GPIOMux1];

                // GPIO0 and GPIO1 share GPIOMux0 with pin pairs (0,1) and (4,5), and GPIO2 and
                // GPIO3 use the same pairs on GPIOMux1. Their 0x03 bit positions are 0 to 3.
                Add_DUT_GPIO(Si55xxPinID.GPIO0, "DUT_GPIO0", null, 0x02, 3, 0x03, 0, GPOMode.Open_Drain_Pull_Low, d1.Bus, d1.Address, 0, 1);
                Add_DUT_GPIO(Si55xxPinID.GPIO1, "DUT_GPIO1", null, 0x02, 5, 0x03, 1, GPOMode.Open_Drain_Pull_Low, d1.Bus, d1.Address, 4, 5);
                Add_DUT_GPIO(Si55xxPinID.GPIO2, "DUT_GPIO2", null, 0x02, 6, 0x03, 2, GPOMode.Open_Drain_Pull_Low, d2.Bus, d2.Address, 0, 1);
                Add_DUT_GPIO(Si55xxPinID.GPIO3, "DUT_GPIO3", null, 0x02, 7, 0x03, 3, GPOMode.Open_Drain_Pull_Low, d2.Bus, d2.Address, 4, 5);


                // The input-only pins take bits 4 to 7 of the same 0x03 value that the GPIOs use
                // for bits 0 to 3.
                Add_DUT_GPI(Si55xxPinID.OUT6_GPI, "OUT6", null, 0x03, 4, GPOMode.Open_Drain_Pull_Low);
                Add_DUT_GPI(Si55xxPinID.OUT6b_GPI, "OUT6b", null, 0x03, 5, GPOMode.Open_Drain_Pull_Low);
                Add_DUT_GPI(Si55xxPinID.OUT11_GPI, "OUT11", null, 0x03, 6, GPOMode.Open_Drain_Pull_Low);
                Add_DUT_GPI(Si55xxPinID.OUT11b_GPI, "OUT11b", null, 0x03, 7, GPOMode.Open_Drain_Pull_Low);

                // RSTB is the only active-low pin and the only one in totem-pole mode.
                Add_DUT_GPI(Si55xxPinID.RSTB, "RSTb", LogicMode.Active_Low, 0x02, 4, GPOMode.Totem_Pole);

                // This runs last so that every pin is registered before the mux state is read.
                Read_GPIO_Mux_State();
            }
            #endregion
        }
    }
}
