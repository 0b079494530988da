/*
 * Registers twelve power regulators, each with a pair of voltage-mux channels (a _PIN and a _REG
 * channel), the I/O-expander pin that enables it, and, for eleven of them, the two expander pins
 * that select its level. All entries go through the base dictionary's Add in one method, so the
 * table below is the whole wiring for this board variant.
 */
#region Using directives
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Misc;
using FlexCel.Core;
#endregion // Using directives

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
  public partial class Si538xCEVB // base list in Si538xCEVB.cs
  {
    public partial class RegulatorInfoDictionary : Expander2PinBasedRegulatorInfoDictionaryBase
    {
      /// <summary>
      /// Across all entries no expander pin is reused: expander 1 ports 0 and 1 are fully used,
      /// expander 2 holds only enables on port 0 pins 0–5, and expander 3 holds only level pins.
      /// Check this before adding or moving an entry.
      /// </summary>
      void TenOutputInfo()
      {
        // This is the only entry with no level-select info (null). It passes a fixed
        // RegulatorVoltageID.V3P30 instead.
        Add(
          RegulatorID.VDD_DUT_3P3V,
          VoltageMuxChannel.VDD_DUT_3P3V_PIN, VoltageMuxChannel.VDD_DUT_3P3V_REG,
          new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 3, Active_High = true },
          null,
          RegulatorVoltageID.V3P30
        );

        // Expander 1 port 0 pins 0–3 are all used here and by the entry above: pins 0 and 1 select
        // the level, pin 2 enables this regulator, and pin 3 enables the one above.
        Add(
          RegulatorID.VDD_DUT_CORE,
          VoltageMuxChannel.VDD_DUT_CORE_PIN, VoltageMuxChannel.VDD_DUT_CORE_REG,
          new RegulatorEnableExpanderInfo() { Number = 1, Port = 0, Pin = 2, Active_High = true },
          new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1 }
        );

        // From here on, the enable info does not set Active_High, unlike the two DUT entries
        // above.
        Add(
          RegulatorID.VDD_0,
          VoltageMuxChannel.VDD_0_PIN, VoltageMuxChannel.VDD_0_REG,
          new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 3 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 }
        );

        Add(
          RegulatorID.VDD_1,
          VoltageMuxChannel.VDD_1_PIN, VoltageMuxChannel.VDD_1_REG,
          new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 2 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 0, Pin_2p5 = 6, Pin_3p3 = 7 }
        );

        // VDD_2 and VDD_3 list Pin_2p5 above Pin_3p3 (7/6 and 5/4). On port 1 they take pins 4–7,
        // above the enables on pins 0–3.
        Add(
          RegulatorID.VDD_2,
          VoltageMuxChannel.VDD_2_PIN, VoltageMuxChannel.VDD_2_REG,
          new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 1 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 1, Pin_2p5 = 7, Pin_3p3 = 6 }
        );

        Add(
          RegulatorID.VDD_3,
          VoltageMuxChannel.VDD_3_PIN, VoltageMuxChannel.VDD_3_REG,
          new RegulatorEnableExpanderInfo() { Number = 1, Port = 1, Pin = 0 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 1, Port = 1, Pin_2p5 = 5, Pin_3p3 = 4 }
        );

        // VDD_4–VDD_9 follow one pattern. The enable is expander 2 port 0 at pin n−4. The level
        // pins are an adjacent pair on expander 3, two per regulator. For example, VDD_6 uses
        // enable pin 2 and level pins 4/5 on port 0.
        Add(
          RegulatorID.VDD_4,
          VoltageMuxChannel.VDD_4_PIN, VoltageMuxChannel.VDD_4_REG,
          new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 0 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 0, Pin_3p3 = 1 }
        );

        Add(
          RegulatorID.VDD_5,
          VoltageMuxChannel.VDD_5_PIN, VoltageMuxChannel.VDD_5_REG,
          new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 1 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 2, Pin_3p3 = 3 }
        );

        Add(
          RegulatorID.VDD_6,
          VoltageMuxChannel.VDD_6_PIN, VoltageMuxChannel.VDD_6_REG,
          new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 2 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 4, Pin_3p3 = 5 }
        );

        Add(
          RegulatorID.VDD_7,
          VoltageMuxChannel.VDD_7_PIN, VoltageMuxChannel.VDD_7_REG,
          new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 3 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 0, Pin_2p5 = 6, Pin_3p3 = 7 }
        );

        // With port 0 of expander 3 full after VDD_7, the level pins continue on port 1 from pin
        // 0.
        Add(
          RegulatorID.VDD_8,
          VoltageMuxChannel.VDD_8_PIN, VoltageMuxChannel.VDD_8_REG,
          new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 4 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 1, Pin_2p5 = 0, Pin_3p3 = 1 }
        );

        Add(
          RegulatorID.VDD_9,
          VoltageMuxChannel.VDD_9_PIN, VoltageMuxChannel.VDD_9_REG,
          new RegulatorEnableExpanderInfo() { Number = 2, Port = 0, Pin = 5 },
          new RegulatorVoltageLevelExpanderInfo() { Number = 3, Port = 1, Pin_2p5 = 2, Pin_3p3 = 3 }
        );
      }
    }
  }
}
