/*
 * Builds the regulator table for a Si538x evaluation board by choosing a layout from the board's
 * part ID, or from its board variant when the part ID is not one of those listed. Each entry added
 * here ties a regulator to its pin-side and regulator-side voltage mux channels and to an I/O
 * expander enable pin. It can also add either a pair of expander pins that select the voltage
 * level or a fixed voltage.
 */
using System;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Si5380B;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public partial class Si538xCEVB : CommonCEVB1WithTablesAndFourStateRegulators<Si538xCEVB, Si538xDesign, Si538xCEVB.InfoTables, Si538xCEVB.BoardInfo, Si538xCEVB.I2CDevice, Si538xCEVB.RegulatorID, Si538xCEVB.RegulatorVoltageID, Si538xCEVB.RegulatorInfo, Si538xCEVB.RegulatorInfoDictionary, Si538xCEVB.VoltageMuxChannel, Si538xCEVB.VoltageMuxInfo, Si538xCEVB.MCUSignalID, Si538xPinID, Si538xDUTSignal,Si538xDUTSignalDictionary>, ISi538xEVB
    {
        #region Regulator Info
        public partial class RegulatorInfo : Expander2PinBasedRegulatorInfoBase
        {
        }

        public partial class RegulatorInfoDictionary : Expander2PinBasedRegulatorInfoDictionaryBase
        {
            /// <summary>
            /// The part ID is tested before the variant, so a Si5382D board, for example, always
            /// gets AddRegulators whatever its variant says.
            /// </summary>
            public RegulatorInfoDictionary(Si538xCEVB cevb)
                : base(cevb)
            {
                PartID pid = cevb.Board_ID; BoardVariantID variant = cevb.Board.Variant_ID;
                if (pid == PartID.Si5381B || pid == PartID.Si5330A)
                { FourOutputPartInfo(); }
                else if (pid == PartID.Si5380B)
                { FiveOutputPartInfo(); }
                else if (pid == PartID.Si5382A || pid == PartID.Si5382D)
                { AddRegulators(); }
                else
                {
                    // Only reached for part IDs outside the four listed checks, so here the board
                    // variant alone picks the layout.
                    switch (variant)
                    {
                        case BoardVariantID.TenOutput:
                            TenOutputInfo();
                            break;
                        case BoardVariantID.FourOutput:
                            FourOutputInfo();
                            break;
                        default:
                            // Any variant other than TenOutput or FourOutput fails construction,
                            // so no regulator table is built for an unrecognized board.
                            throw new Exception("Unidentified board");
                    }
                }
            }

            /// <summary>
            /// The base class learns which regulators act as core and analog supplies through these
            /// two overrides, which return fixed IDs whichever layout the constructor built.
            /// </summary>
            public override RegulatorID? ID_VDD { get { return RegulatorID.VDD_DUT_CORE; } }
            public override RegulatorID? ID_VDDA { get { return RegulatorID.VDD_DUT_3P3V; } }

            private void FourOutputInfo()
            {
                #region Common
                // The 3.3 V supply has no level-select pins (null) and is fixed at V3P30; it is
                // enabled active-high on expander 1, port 0, pin 3.
                this.Add(RegulatorID.VDD_DUT_3P3V, VoltageMuxChannel.VDD_DUT_3P3V_PIN, VoltageMuxChannel.VDD_DUT_3P3V_REG,
                    new RegulatorEnableExpanderInfo { Number = 1, Port = 0, Pin = 3, Active_High = true },
                    null, RegulatorVoltageID.V3P30);
                // The core supply's level-select pins 0 and 1 share port 0 with its enable pin 2.
                this.Add(RegulatorID.VDD_DUT_CORE, VoltageMuxChannel.VDD_DUT_CORE_PIN, VoltageMuxChannel.VDD_DUT_CORE_REG,
                    new RegulatorEnableExpanderInfo { Number = 1, Port = 0, Pin = 2, Active_High = true },
                    new RegulatorVoltageLevelExpanderInfo { Number = 1, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1 });
                #endregion
                // Enable pins for VDD_0 to VDD_3 run down port 1 from pin 3 to pin 0, and
                // Active_High is left at its default.
                this.Add(RegulatorID.VDD_0, VoltageMuxChannel.VDD_0_PIN, VoltageMuxChannel.VDD_0_REG,
                    new RegulatorEnableExpanderInfo { Number = 1, Port = 1, Pin = 3 },
                    new RegulatorVoltageLevelExpanderInfo { Number = 1, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 });

                this.Add(RegulatorID.VDD_1, VoltageMuxChannel.VDD_1_PIN, VoltageMuxChannel.VDD_1_REG,
                    new RegulatorEnableExpanderInfo { Number = 1, Port = 1, Pin = 2 },
                    new RegulatorVoltageLevelExpanderInfo { Number = 1, Port = 0, Pin_2p5 = 6, Pin_3p3 = 7 });

                // On port 1 the 2.5 V select pin is the higher-numbered pin of each pair (7/6,
                // 5/4), the reverse of the port 0 pairs used by VDD_0 and VDD_1 (4/5, 6/7).
                this.Add(RegulatorID.VDD_2, VoltageMuxChannel.VDD_2_PIN, VoltageMuxChannel.VDD_2_REG,
                    new RegulatorEnableExpanderInfo { Number = 1, Port = 1, Pin = 1 },
                    new RegulatorVoltageLevelExpanderInfo { Number = 1, Port = 1, Pin_2p5 = 7, Pin_3p3 = 6 });

                this.Add(RegulatorID.VDD_3, VoltageMuxChannel.VDD_3_PIN, VoltageMuxChannel.VDD_3_REG,
                    new RegulatorEnableExpanderInfo { Number = 1, Port = 1, Pin = 0 },
                    new RegulatorVoltageLevelExpanderInfo { Number = 1, Port = 1, Pin_2p5 = 5, Pin_3p3 = 4 });
            }
        }

        #endregion
    }
}
