/*
 * Builds the fixed table of regulators for this board by registering each one through the base
 * dictionary's Add method. Each entry pairs a regulator ID with two voltage mux channels, its pin
 * and its regulator output, and with the expander, port and pin that enable it. Most entries also
 * give the two expander pins that select the output level; one entry gives a fixed voltage
 * instead.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;

using Com.ValmeRix.Timing.Device.Common1.IO;

using Com.ValmeRix.Timing.Device.IO;


using Com.ValmeRix.Timing.Device.Si538x;

using ComTimingDataMisc = Com.ValmeRix.Timing.Device.Misc;



namespace Com.ValmeRix.Timing.Device.Si538x.IO {
    // the currently conencted DUT device is described by the the generic argument TDesign
    public partial class Si538xCEVB { // base list in Si538xCEVB.cs

        public partial class RegulatorInfoDictionary : Expander2PinBasedRegulatorInfoDictionaryBase {
            /// <summary>
            /// Each expander, port and pin combination appears only once in this table, so a new
            /// entry must use a free combination.
            /// </summary>
            private void AddRegulators() {
                // This entry passes null for the level pins and a fixed RegulatorVoltageID, so it
                // has no selectable level.
                Add(RegulatorID.VDD_DUT_3P3V
                , VoltageMuxChannel.VDD_DUT_3P3V_PIN, VoltageMuxChannel.VDD_DUT_3P3V_REG
                , new RegulatorEnableExpanderInfo() {Number = 1, Port = 0, Pin = 3, Active_High = true}
                , null, RegulatorVoltageID.V3P30);

               // This entry and the one above set Active_High to true; the remaining entries leave
               // it at the info type's default.
               Add(RegulatorID.VDD_DUT_CORE
                , VoltageMuxChannel.VDD_DUT_CORE_PIN, VoltageMuxChannel.VDD_DUT_CORE_REG
                , new RegulatorEnableExpanderInfo() {Number = 1, Port = 0, Pin = 2, Active_High = true}
                , new RegulatorVoltageLevelExpanderInfo() {Number = 1, Port = 0, Pin_2p5= 0, Pin_3p3 = 1});

                // The VDD_n enables are on expander 1 or 2, while their level pins are on expander
                // 1 or 3.
                Add(RegulatorID.VDD_0, VoltageMuxChannel.VDD_0_PIN, VoltageMuxChannel.VDD_0_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 3 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 });

                // Here and for VDD_2, Pin_2p5 is the higher pin number (7 over 6, 5 over 4), so
                // each level pin pair must be read as written.
                Add(RegulatorID.VDD_1, VoltageMuxChannel.VDD_1_PIN, VoltageMuxChannel.VDD_1_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 1 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 1, Pin_2p5 = 7, Pin_3p3 = 6 });

                Add(RegulatorID.VDD_2, VoltageMuxChannel.VDD_2_PIN, VoltageMuxChannel.VDD_2_REG, new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 0 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 1, Pin_2p5 = 5, Pin_3p3 = 4 });

                // On expander 3, port 0, pins 0 to 7 are all used, by VDD_3, VDD_S, VDD_4 and
                // VDD_5.
                Add(RegulatorID.VDD_3, VoltageMuxChannel.VDD_3_PIN, VoltageMuxChannel.VDD_3_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 0 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1});

                Add(RegulatorID.VDD_4, VoltageMuxChannel.VDD_4_PIN, VoltageMuxChannel.VDD_4_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 2 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 });

                Add(RegulatorID.VDD_5, VoltageMuxChannel.VDD_5_PIN, VoltageMuxChannel.VDD_5_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 3 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 6, Pin_3p3 = 7 });

                Add(RegulatorID.VDD_6, VoltageMuxChannel.VDD_6_PIN, VoltageMuxChannel.VDD_6_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 4 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 1, Pin_2p5 = 0, Pin_3p3 = 1 });

                Add(RegulatorID.VDD_7, VoltageMuxChannel.VDD_7_PIN, VoltageMuxChannel.VDD_7_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 5 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 1, Pin_2p5 = 2, Pin_3p3 = 3 });

                // VDD_S uses enable pin 1 on expander 2 and level pins 2 and 3 on expander 3,
                // filling the gaps left by VDD_3 to VDD_7.
                Add(RegulatorID.VDD_S, VoltageMuxChannel.VDD_S_PIN, VoltageMuxChannel.VDD_S_REG, new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 1 }
                    , new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 2, Pin_3p3 = 3 });
            }
        }
    }
}
