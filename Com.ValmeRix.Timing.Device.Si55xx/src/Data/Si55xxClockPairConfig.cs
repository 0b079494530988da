/*
 * Narrows which output clock pairings this device family offers, using the Design and Clock from
 * the generic pair base. JESD pairing needs the base check, design metadata support, a Q divider,
 * a clock that is not Is_ZDB, and a non-null, non-zero frequency. SYSCLK/1PPS pairing needs an
 * enabled clock that is not a VCXO buffer and has a non-null, non-zero frequency.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;

using A;

/******************************************************************************/
/***************************** C L A S S **************************************/
/******************************************************************************/
namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
   public abstract class Si55xxClockPairConfig : ClockPairConfig<Si55xxDesign, Si55xxOutputConfig>
   {
      public Si55xxClockPairConfig() { }
      public Si55xxClockPairConfig(Si55xxDesign design, Si55xxOutputConfig clock) : base(design, clock) { }

      public override string Divider_Name { get { return Clock.Divider_Name_Short; } }

      public override bool Supports_JESD
      {
         get
         {
            if (base.Supports_JESD &&
                Design.Meta.Supports_JESD204_Output_Pairing &&
                Clock.Divider == Si55xxOutputDividerID.Q_Div &&
                !Clock.Is_ZDB &&
                Clock.Frequency != null &&
                Clock.Frequency != 0)
            {
               return true;
            }
            else { return false; }
         }
      }

      public override bool Supports_SYSCLK_1PPS
      {
         get
         {
            // Unlike Supports_JESD, this never consults base.Supports_SYSCLK_1PPS, so the base
            // rule is replaced rather than extended.
            if (Clock.Mode != ClockConfigMode.Disabled &&
                !Clock.Is_VCXO_Buffer &&
                Clock.Frequency != null &&
                Clock.Frequency != 0)
            {
               return true;
            }
            else { return false; }
         }
      }

   }
}
