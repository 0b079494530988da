/*
 * Holds the nested enums and helper classes of the Si538x evaluation board class: names for board
 * variants, I2C devices, voltage mux channels, regulators, regulator voltages and MCU signals. The
 * I2C dictionary picks which devices exist, and at which addresses, from the board's part and
 * variant. The regulator measurer reads a regulator-side and a pin-side mux voltage, turns their
 * difference into current and power through a reference resistance and a load current chosen by
 * part, variant, regulator and voltage level, and hands the result back to the owning board. A
 * regex filter tells the DUT regulators apart by enum name.
 */
using NumberHelper = System.Math;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;


namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xCEVB : CommonCEVB1WithTablesAndFourStateRegulators<
        Si538xCEVB, Si538xDesign,
        Si538xCEVB.InfoTables,
        Si538xCEVB.BoardInfo,
        Si538xCEVB.I2CDevice,
        Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary,
        Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo,
        Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal, Si538xDUTSignalDictionary>,
        ISi538xEVB
    {
        /// <summary>
        /// TenOutput is 0, so an unset variant reads as ten-output; the variant decides which I2C
        /// devices are registered and which constants the measurer uses.
        /// </summary>
        public enum BoardVariantID : int
        {
            TenOutput = 0,
            FourOutput = 1,
            // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
            OneOutput = 2,
        }
        /// <summary>
        /// Values run 0 to 6 in declaration order; which of them are registered depends on the part
        /// and variant.
        /// </summary>
        [Serializable]
        public enum I2CDevice : int
        {
            Expander1,
            Expander2,
            Expander3,
            VoltageMux1,
            VoltageMux2,
            VoltageMux3,
            VoltageMux4
        }
        [Serializable]
        public enum VoltageMuxChannel
        {
            /// <summary>
            /// Off is 0, so a default channel value means no channel.
            /// </summary>
            Off,
            /// <summary>
            /// Pin channels take 1 to 13, in the same order as the first thirteen RegulatorID
            /// names, so each pin channel's value is that regulator's value plus one.
            /// </summary>
            VDD_DUT_CORE_PIN,VDD_DUT_3P3V_PIN,VDD_S_PIN,VDD_0_PIN,VDD_1_PIN,VDD_2_PIN,VDD_3_PIN,VDD_4_PIN,VDD_5_PIN,VDD_6_PIN,VDD_7_PIN,VDD_8_PIN,VDD_9_PIN,
            /// <summary>
            /// Regulator-side channels take 14 to 26, each the matching regulator's value plus 14;
            /// the rails follow at 27 to 29, MSEL is 30 and Invalid is 31.
            /// </summary>
            VDD_DUT_CORE_REG,VDD_DUT_3P3V_REG,VDD_S_REG,VDD_0_REG,VDD_1_REG,VDD_2_REG,VDD_3_REG,VDD_4_REG,VDD_5_REG,VDD_6_REG,VDD_7_REG,VDD_8_REG,VDD_9_REG,
            RAIL_5V,
            RAIL_5V_AUX,
            RAIL_3P3V,
            // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
            MSEL,
            // The Si538x UI's name: no channel, a value of its own
            Invalid,
        }
        [Serializable]
        public enum RegulatorID
        {
            /// <summary>
            /// These thirteen take 0 to 12, in the same order as the mux channel lines.
            /// </summary>
            VDD_DUT_CORE, VDD_DUT_3P3V, VDD_S, VDD_0, VDD_1, VDD_2, VDD_3, VDD_4, VDD_5, VDD_6, VDD_7, VDD_8, VDD_9,
            // Names the Si538x code uses: a value of its own
            None,
            // The Si538x UI's names: the isolator and LDO inputs, values of their own
            Isolator_Analog, Linear_Div_Analog_Vin, Linear_Div_Dig_Vin,
            // The timing card's two regulators (the PIO power fix window): values of their own
            R0 = Linear_Div_Dig_Vin + 1, R1,
        }
        [Serializable]
        public enum RegulatorVoltageID { V1P80, V2P50, V3P30,
            // Kept aliases: the four-state regulator boards' voltage table parses these names (V("FIXED_1p8_V")).
            FIXED_1p8_V = V1P80, FIXED_2p5_V = V2P50, FIXED_3p3_V = V3P30 }
        [Serializable]
        public enum MCUSignalID : int
        {
            ID0,
            ID1,
            ID2,
            ID3,
            ID4,
            ID5,
            ADC_IN
        }

        /// <summary>
        /// The constructor reads Board_ID, and for parts other than Si51068 and Si51066 also
        /// Board.Variant_ID, so both must be readable when the dictionary is built.
        /// </summary>
        public class I2CDeviceDictionary : I2CDeviceDictionaryBase
        {
            internal I2CDeviceDictionary(Si538xCEVB evb)
            {
                // Both these parts get all four muxes at 0x4c to 0x4f and Expander2 at 0x20;
                // Expander3 is never added for them.
                if (evb.Board_ID == PartID.Si51068 || evb.Board_ID == PartID.Si51066)
                {
                    Add(I2CBus.Bus1,I2CDevice.VoltageMux1, 0x4c);
                    Add(I2CBus.Bus1,I2CDevice.VoltageMux2, 0x4d);
                    Add(I2CBus.Bus1,I2CDevice.VoltageMux3, 0x4e);
                    Add(I2CBus.Bus1,I2CDevice.VoltageMux4, 0x4f);

                    Add(I2CBus.Bus1, I2CDevice.Expander1, 0x21);
                    Add(I2CBus.Bus1, I2CDevice.Expander2, 0x20);
                }
                else
                {
                    // Here Expander2 sits at 0x22, and only the ten-output variant adds the third
                    // expander and muxes 3 and 4, so four- and one-output boards get two of each.
                    Add(I2CBus.Bus1, I2CDevice.Expander1, 0x21);
                    Add(I2CBus.Bus1, I2CDevice.Expander2, 0x22);
                    Add(I2CBus.Bus1, I2CDevice.VoltageMux1, 0x4c);
                    Add(I2CBus.Bus1, I2CDevice.VoltageMux2, 0x4d);
                    if (evb.Board.Variant_ID == BoardVariantID.TenOutput)
                    {
                        Add(I2CBus.Bus1, I2CDevice.Expander3, 0x23);
                        Add(I2CBus.Bus1, I2CDevice.VoltageMux3, 0x4e);
                        Add(I2CBus.Bus1, I2CDevice.VoltageMux4, 0x4f);
                    }
                }
            }
        }
        public class InfoTables : CommonCEVB1WithTables<Si538xCEVB, Si538xDesign, InfoTables, BoardInfo, 
            I2CDevice, RegulatorID, RegulatorVoltageID, RegulatorInfo, RegulatorInfoDictionary,
            VoltageMuxChannel, VoltageMuxInfo, MCUSignalID, Si538xPinID,
            Si538xDUTSignal, Si538xDUTSignalDictionary>.CEVBInfoTables
        {
            public InfoTables()
            {
                // Each table starts empty here.
                DUT_Signals = new Si538xDUTSignalDictionary();
                MCU_Signals = new MCUSignalDictionary();
                Regulator_Voltages = new RegulatorVoltageDictionary();
                Boards = new BoardInfoList();
                Voltage_Muxes = new VoltageMuxInfoDictionary();
            }
        }
        private class MuxChannelHolder
        {
            /// <summary>
            /// Null means no channel has been chosen.
            /// </summary>
            public VoltageMuxChannel? Channel;
        }
        private sealed class BoardPartMatcher
        {
            public PartID PartId;
            /// <summary>
            /// Compares the part ID only; the variant is not checked.
            /// </summary>
            internal bool Matches(BoardInfo board)
            {
                return board.Part_ID == this.PartId;
            }
        }
        /// <summary>
        /// Owner and Regulator must both be set before Measure is called.
        /// </summary>
        private sealed class RegulatorMeasurer
        {
            public Si538xCEVB Owner;

            public RegulatorID Regulator;
            internal RegulatorMeasurement Measure()
            {
                // The regulator's table entry supplies both mux channels: the regulator-side one
                // and the pin-side one.
                var info = Owner.Tables.Regulators[Regulator];
                var regVoltage = Owner.Measure_Voltage(info.Voltage_Reg_Channel_ID);
                var pinVoltage = Owner.Measure_Voltage(info.Voltage_Pin_Channel_ID);
                //load
                double loadCurrent = 0.0;
                // This branch covers every board that is neither the four-output variant nor
                // Si51066.
                if ((Owner.Board.Variant_ID != BoardVariantID.FourOutput) && (Owner.Board_ID != PartID.Si51066))
                {
                    // On Si51068 only the two DUT regulators get a load current; every other
                    // regulator keeps zero.
                    if (Owner.Board_ID == PartID.Si51068)
                    {
                        if (Regulator == RegulatorID.VDD_DUT_CORE)
                        {
                            var level = Owner.Read_Voltage_Level(Regulator);
                            // A null level, or a value outside the three cases, leaves the load at
                            // zero.
                            if (level.HasValue)
                            {
                                switch (level.Value)
                                {
                                    case RegulatorVoltageID.V1P80: loadCurrent = 9.967e-5; break;
                                    case RegulatorVoltageID.V2P50: loadCurrent = 16.96e-5; break;
                                    case RegulatorVoltageID.V3P30: loadCurrent = 24.96e-5; break;
                                }
                            }
                        }
                        else if (Regulator == RegulatorID.VDD_DUT_3P3V)
                        {
                            loadCurrent = 26.42e-5;
                        }
                    }
                    else
                    {
                        // On the remaining boards in this branch, every regulator's load follows
                        // its voltage level.
                        var level = Owner.Read_Voltage_Level(Regulator);
                        if (level.HasValue)
                        {
                            switch (level.Value)
                            {
                                case RegulatorVoltageID.V1P80: loadCurrent = 11.32e-5; break;
                                case RegulatorVoltageID.V2P50: loadCurrent = 18.32e-5; break;
                                case RegulatorVoltageID.V3P30: loadCurrent = 24.19e-5; break;
                            }
                        }
                    }
                }
                else
                {
                    // Four-output variant or Si51066: only the two DUT regulators get a load
                    // current.
                    if (Regulator == RegulatorID.VDD_DUT_CORE)
                    {
                        var level = Owner.Read_Voltage_Level(Regulator);
                        if (level.HasValue)
                        {
                            switch (level.Value)
                            {
                                case RegulatorVoltageID.V1P80: loadCurrent = 6.1e-5; break;
                                case RegulatorVoltageID.V2P50: loadCurrent = 7.2e-5; break;
                                case RegulatorVoltageID.V3P30: loadCurrent = 7.87e-5; break;
                            }
                        }
                    }
                    else if (Regulator == RegulatorID.VDD_DUT_3P3V)
                    {
                        loadCurrent = 7.87e-5;
                    }
                }
                //ref resistors
                double resistance;
                // Si51068 uses 3.01 and other boards in this branch use 30.1; the four-output and
                // Si51066 boards use 4.03 for VDD_DUT_CORE and 30 for every other regulator, each
                // divided by the same factor.
                if ((Owner.Board.Variant_ID != BoardVariantID.FourOutput) && (Owner.Board_ID != PartID.Si51066))
                {
                    resistance = (((Owner.Board_ID == PartID.Si51068) ? 3.01 : 30.1) / 1.0000308338);
                }
                else
                {
                    resistance = (Regulator == RegulatorID.VDD_DUT_CORE) ? (4.03 / 1.00003083383537) : (30 / 1.00003083383537);
                }
                // For example, a ten-output non-Si51068 board at V1P80 with pin 2.1 and regulator
                // 1.8 gives a drop of 0.3; 0.3 / 30.0991 ≈ 0.009967, minus 0.0001132 gives
                // 0.009854, so Current rounds to 0.010, and Power is 1.8 × 0.009967 ≈ 0.01794,
                // which rounds to 0.018. Power does not subtract the load.
                RegulatorMeasurement measurement = new RegulatorMeasurement()
                {
                    Voltage_Reg = regVoltage,
                    Voltage_Pin = pinVoltage,
                    Current = NumberHelper.Round((pinVoltage - regVoltage) / resistance - loadCurrent, 3),
                    Power = NumberHelper.Round(regVoltage * (pinVoltage - regVoltage) / resistance, 3)
                };
                // The owner is told of the result before it is returned.
                Owner.OnMeasuredRegulator(Regulator, measurement);
                return measurement;
            }
        }
        [Serializable]
        private sealed class RegulatorFilter
        {
            public static Func<RegulatorID, bool> CachedPredicate;
            public static readonly RegulatorFilter Instance = new RegulatorFilter();

            internal bool IsDutRegulator(RegulatorID regulator)
            {
                // The pattern is anchored at both ends, so only the exact names VDD_DUT_CORE,
                // VDD_DUT_3P3V and VDD_S match; VDD_0 through VDD_9 and the others return false.
                return Regex.IsMatch(regulator.ToString(), "^(VDD_DUT_CORE|VDD_DUT_3P3V|VDD_S$)$");
            }
        }
    }
}
