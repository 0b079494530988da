/*
 * Describes how ten supply regulators on the board are wired to I/O-expander pins and voltage-mux
 * channels, by filling the regulator info dictionary. Each entry pairs a regulator ID with a
 * pin-side and a regulator-side mux channel and an expander pin that enables it. It also gives
 * either a pair of expander pins that select 2.5 V or 3.3 V, or, for the one entry without such a
 * pair, a fixed voltage ID. The table is pure data and drives no hardware itself.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xCEVB : CommonCEVB1WithTablesAndFourStateRegulators<
        Si538xCEVB,
        Data.Si538xDesign,
        Si538xCEVB.InfoTables,
        Si538xCEVB.BoardInfo,
        Si538xCEVB.I2CDevice,
        Si538xCEVB.RegulatorID,
        Si538xCEVB.RegulatorVoltageID,
        Si538xCEVB.RegulatorInfo,
        Si538xCEVB.RegulatorInfoDictionary,
        Si538xCEVB.VoltageMuxChannel,
        Si538xCEVB.VoltageMuxInfo,
        Si538xCEVB.MCUSignalID,
        Si538xPinID,
        Si538xDUTSignal,
        Si538xDUTSignalDictionary>, ISi538xEVB
    {
        #region public properties

        public new partial class RegulatorInfoDictionary : Expander2PinBasedRegulatorInfoDictionaryBase
        {
            /// <summary>
            /// Adds ten entries in a fixed sequence. Only the two DUT supplies set Active_High to
            /// true. The entries for VDD_S and VDD_0 through VDD_6 leave it unset, so their enable
            /// polarity is whatever value the property starts with.
            /// </summary>
            void FiveOutputPartInfo()
            {
                // Names port 0 for readability only. Several entries below write port 0 or 1 as a
                // literal, so changing this constant does not move every port-0 assignment.
                const int expanderPort = 0;

                // DUT core supply: enabled by expander 1 port 0 pin 2, active high. Its level is
                // chosen by pin 0 (2.5 V) or pin 1 (3.3 V) on the same port, so the last argument
                // is null.
                this.Add(
                    RegulatorID.VDD_DUT_CORE, VoltageMuxChannel.VDD_DUT_CORE_PIN, VoltageMuxChannel.VDD_DUT_CORE_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 1,
                        Port = expanderPort,
                        Pin = 2,
                        Active_High = true
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 1,
                        Port = expanderPort,
                        Pin_2p5 = 0,
                        Pin_3p3 = 1
                    },
                    null);

                // The 3.3 V DUT supply has no level-select pins. Passing null for them and V3P30
                // as the last argument fixes its voltage instead. Its enable is pin 3 on expander
                // 1 port 0, next to the core supply's pin 2.
                this.Add(
                    RegulatorID.VDD_DUT_3P3V, VoltageMuxChannel.VDD_DUT_3P3V_PIN, VoltageMuxChannel.VDD_DUT_3P3V_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 1,
                        Port = expanderPort,
                        Pin = 3,
                        Active_High = true
                    },
                    null,
                    RegulatorVoltageID.V3P30);

                // VDD_S uses both ports of expander 1: the enable is on port 1 pin 3, and the
                // level pins are port 0 pins 4 and 5. Those share port 0 with the DUT supplies'
                // pins 0 to 3.
                this.Add(
                    RegulatorID.VDD_S, VoltageMuxChannel.VDD_S_PIN, VoltageMuxChannel.VDD_S_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 1,
                        Port = 1,
                        Pin = 3
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 1,
                        Port = 0,
                        Pin_2p5 = 4,
                        Pin_3p3 = 5
                    },
                    null);

                // The level pins here are in the opposite order to VDD_S: 2.5 V is pin 7 and 3.3 V
                // is pin 6. When copying a pair, each number must stay under its own property.
                this.Add(
                    RegulatorID.VDD_0, VoltageMuxChannel.VDD_0_PIN, VoltageMuxChannel.VDD_0_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 1,
                        Port = 1,
                        Pin = 1
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 1,
                        Port = 1,
                        Pin_2p5 = 7,
                        Pin_3p3 = 6
                    },
                    null);

                // Same reversed order as VDD_0, one pin pair lower: pins 5 and 4 on expander 1
                // port 1. The enable is port 1 pin 0.
                this.Add(
                    RegulatorID.VDD_1, VoltageMuxChannel.VDD_1_PIN, VoltageMuxChannel.VDD_1_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 1,
                        Port = 1,
                        Pin = 0
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 1,
                        Port = 1,
                        Pin_2p5 = 5,
                        Pin_3p3 = 4
                    },
                    null);

                // From VDD_2 on, enables move to expander 2 and level pins to expander 3, so each
                // regulator spans two expanders. For VDD_2, the enable is expander 2 port 0 pin 0
                // and the levels are expander 3 port 0 pins 0 and 1.
                this.Add(
                    RegulatorID.VDD_2, VoltageMuxChannel.VDD_2_PIN, VoltageMuxChannel.VDD_2_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 2,
                        Port = expanderPort,
                        Pin = 0
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 3,
                        Port = expanderPort,
                        Pin_2p5 = 0,
                        Pin_3p3 = 1
                    },
                    null);
                // The enable moves to pin 2 on expander 2, and the level pins jump to 4 and 5 on
                // expander 3 port 0.
                this.Add(
                    RegulatorID.VDD_3, VoltageMuxChannel.VDD_3_PIN, VoltageMuxChannel.VDD_3_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 2,
                        Port = expanderPort,
                        Pin = 2
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 3,
                        Port = expanderPort,
                        Pin_2p5 = 4,
                        Pin_3p3 = 5
                    },
                    null);
                // Enable is pin 3 on expander 2. The levels take expander 3 port 0 pins 6 and 7,
                // the highest pins used on that port in this table.
                this.Add(
                    RegulatorID.VDD_4, VoltageMuxChannel.VDD_4_PIN, VoltageMuxChannel.VDD_4_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 2,
                        Port = expanderPort,
                        Pin = 3
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 3,
                        Port = expanderPort,
                        Pin_2p5 = 6,
                        Pin_3p3 = 7
                    },
                    null);
                // After port 0 pins 6 and 7, VDD_5's level pins start again at pins 0 and 1 of
                // port 1, so the literal 1 is needed here rather than expanderPort. The enable
                // stays on expander 2 port 0 pin 4.
                this.Add(
                    RegulatorID.VDD_5, VoltageMuxChannel.VDD_5_PIN, VoltageMuxChannel.VDD_5_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 2,
                        Port = expanderPort,
                        Pin = 4
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 3,
                        Port = 1,
                        Pin_2p5 = 0,
                        Pin_3p3 = 1
                    },
                    null);

                // Final entry: the enable is on expander 2 port 0 pin 5, and the levels are on
                // expander 3 port 1 pins 2 and 3, continuing VDD_5's run on that port.
                this.Add(
                    RegulatorID.VDD_6, VoltageMuxChannel.VDD_6_PIN, VoltageMuxChannel.VDD_6_REG,
                    new RegulatorEnableExpanderInfo
                    {
                        Number = 2,
                        Port = expanderPort,
                        Pin = 5
                    },
                    new RegulatorVoltageLevelExpanderInfo
                    {
                        Number = 3,
                        Port = 1,
                        Pin_2p5 = 2,
                        Pin_3p3 = 3
                    },
                    null);
            }
        }
        #endregion
    }
}
