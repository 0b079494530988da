/*
 * Holds the settings of one Si512x clock input as keyed values stored through SLZ and TLZ, and
 * feeds them into the frequency checks of the shared design base. Choosing Input_Mode also sets
 * the base Mode: Unused maps to FosDCO, and X_In or CLK_In map to ClkPin. The allowed frequency
 * range and the frequency check both depend on Input_Mode, so its value decides what both report.
 */
using System;

using AntiDebugging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using RangeDoubleList = A.FrequencyRangeList;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [global::System.Serializable]
    [Design]
    public class Si512xClockInputConfig : DesignClockInputConfig<Si512xDesign>
    {
        public Si512xClockInputConfig() { }

        /// <summary>
        /// New inputs start with Recommend_Crystal on, which makes Check_Frequency skip the base
        /// check once the mode is X_In; the parameterless constructor does not set it.
        /// </summary>
        public Si512xClockInputConfig(Si512xDesign design, int index, string name)
            : base( design, index, name )
        {
            this.Name = name;
            this.Recommend_Crystal = true;
        }

        [global::System.Serializable]
        public enum Si512xClockInputMode : int
        {
            Unused = 0,
            X_In = 1,
            CLK_In = 2,
        }

        public static readonly string Input_Mode_Key = "Input_Mode";
        public static readonly string Recommend_Crystal_Key = "Use_Recommended_Crystal";
        public static readonly string Unable_To_Recommend_Crystal_Key = "Unable_To_Recommend_Crystal";
        public static readonly string Recommended_Crystal_Key = "Recommended_Crystal";

        /// <summary>
        /// X_In allows 8 MHz to 48 MHz. Every other mode, Unused included, allows 3 MHz to 165 MHz.
        /// A new list is built on each call.
        /// </summary>
        public override RangeDoubleList Frequency_Ranges()
        {
            if (this.Input_Mode == Si512xClockInputMode.X_In)
            {
                return new RangeDoubleList()
                {
                    new HertzRangeDouble( 8e+06, 4.8e+07 )
                };

            }

            return new RangeDoubleList
            {
                new HertzRangeDouble( 3e+06, 1.65e+08 )
            };
        }

        public virtual Si512xClockInputMode Input_Mode
        {
            get { return SLZ<Si512xClockInputMode>(Input_Mode_Key); }
            // Mode is recomputed only after the new value is stored, because Set_Mode reads
            // Input_Mode back rather than taking the value.
            set { TLZ(Input_Mode_Key, value); Set_Mode(); }
        }

        public bool Recommend_Crystal
        {
            get { return SLZ<bool>(Recommend_Crystal_Key); }
            set { TLZ(Recommend_Crystal_Key, value); }
        }

        public bool Unable_To_Recommend_Crystal
        {
            get { return SLZ<bool>(Unable_To_Recommend_Crystal_Key); }
            set { TLZ(Unable_To_Recommend_Crystal_Key, value); }
        }

        public RationalFraction Recommended_Crystal
        {
            get { return SLZ<RationalFraction>(Recommended_Crystal_Key); }
            set { TLZ(Recommended_Crystal_Key, value); }
        }

        public void Write(Si512xEasyDUT edut)
        {
        }

        public override DesignCheckResult Check_Frequency(bool ignore_incomplete_data_entry)
        {
            // A crystal input with a recommended crystal gets a new DesignCheckResult without
            // running the base frequency check; CLK_In, Unused, or X_In without the recommendation
            // all go through the base check.
            if ((this.Input_Mode == Si512xClockInputMode.X_In) && (this.Recommend_Crystal))
            {
                return new DesignCheckResult();
            }

            return base.Check_Frequency(ignore_incomplete_data_entry);
        }

        private void Set_Mode()
        {
            switch( this.Input_Mode )
            {
                // Any value outside the enum falls into the Unused branch and gives FosDCO.
                default:
                case Si512xClockInputMode.Unused:
                {
                    this.Mode = ClockConfigMode.FosDCO;
                    break;
                }

                case Si512xClockInputMode.X_In:
                case Si512xClockInputMode.CLK_In:
                {
                    this.Mode = ClockConfigMode.ClkPin;
                    break;
                }
            }
        }
    }
}
