/*
 * Presents several board regulator channels as one logical regulator. Each read or write is
 * carried out on every ID in Common_IDs through the shared ICommonEEVB1 board object, and the
 * per-channel results are combined. Enable and level reads return null unless all channels agree.
 * Current is summed and voltage is averaged. The set methods write to each channel, raise the
 * change event, and then optionally pause once for the board's settle time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public class CommonEevb1VoltageRegulatorWith<TRegulatorID> :
        Device.IO.VoltageRegulatorWith<TRegulatorID, CommonEEVB1SupportedRegulatorVoltage>,
        ICommonEEVB1VoltageRegulator
        where TRegulatorID : struct
    {
        public CommonEevb1VoltageRegulatorWith(TRegulatorID id, ICommonEEVB1 eevb)
            : base(id)
        {
            EEVB = eevb;
        }

        public CommonEevb1VoltageRegulatorWith(TRegulatorID id, Int32 ? vddo_number, ICommonEEVB1 eevb, params CommonEEVB1.RegulatorID[] common_ids)
            : this(id, eevb)
        {
            VDDO_Number = vddo_number;
            Common_IDs = common_ids;
        }

        protected readonly ICommonEEVB1 EEVB;

        public CommonEEVB1.RegulatorID[] Common_IDs { get; private set; }

        public override Boolean Supports_Current_Read
        {
            get
            {
                // True when at least one grouped channel has current sensing in the board's
                // regulator table. An empty Common_IDs gives false.
                return Common_IDs.Any(x => EEVB.Tables.Regulators[x].Has_Current_Sense);
            }
        }//Supports_Current_Read

        public Int32 ? VDDO_Number { get; private set; }

        public override Boolean? Read_Enable()
        {
            Int32
                enabled_count = 0,
                disabled_count = 0;

            foreach (var reg_id in Common_IDs)
                if (EEVB.Read_Voltage_Regulator_Enable(reg_id))
                    ++enabled_count;
                else
                    ++disabled_count;

            // With an empty Common_IDs both counts are 0, so this test matches and true is
            // returned. Mixed states fall through to null, for example two channels enabled and
            // one disabled.
            if (enabled_count == Common_IDs.Length)
                return true;
            if (disabled_count == Common_IDs.Length)
                return false;

            return null;
        }//Read_Enable

        public override void Set_Enable(Boolean enabled, Boolean pause_for_settle_time = false)
        {
            foreach (var reg_id in Common_IDs)
                EEVB.Set_Voltage_Regulator_Enable(reg_id, enabled, false);
            // The event fires once, after every channel has been written and before any settle
            // pause.
            OnEnableChanged(enabled);

            if (pause_for_settle_time)
                TimingUtils.Pause(LogSource.API, EEVB.USB,
                    Regulator_Settle_Time(enabled), "EEVB1 regulator settle");
        }//Set_Enable

        public override int Regulator_Settle_Time(bool turned_on)
        {
            return EEVB.Regulator_Settle_Time(turned_on);
        }//Regulator_Settle_Time

        public override Double? Read_Level()
        {
            var voltages = Common_IDs.Select(x => EEVB.Read_Voltage_Level(x));

            // The query is lazy, so Distinct and First each read the board again. Levels {k,k}
            // give one distinct value and continue, {k,null} give null, and an empty Common_IDs
            // gives a count of 0 and null.
            if (voltages.Distinct().Count() != 1)
                return null;//no consensus of regulator levels
            var voltage = voltages.First();
            if (!voltage.HasValue)
                return null;//legal state, just not current

            // The agreed value is a key into the board's voltage table, which maps it to volts.
            return EEVB.Tables.Regulator_Voltages[voltage.Value].Voltage;
        }//Read_Level

        public override void Set_Level(Double voltage, Boolean enable_after_set = true, Boolean pause_for_settle_time = false)
        {
            foreach (var reg_id in Common_IDs)
                EEVB.Set_Voltage_Regulator_Level(reg_id, voltage, enable_after_set, false);
            OnLevelChanged(voltage);

            if (pause_for_settle_time)
                TimingUtils.Pause(LogSource.API, EEVB.USB,
                    Regulator_Settle_Time(true), "EEVB1 regulator settle");
        }//Set_Level

        public override IEnumerable<CommonEEVB1SupportedRegulatorVoltage> Supported_Levels()
        {
            // Yields one wrapper per voltage table entry, in the table's enumeration order.
            foreach (var item in EEVB.Tables.Regulator_Voltages.Values)
                yield return new CommonEEVB1SupportedRegulatorVoltage(item);
        }//Supported_Levels

        public override Double Measure_Current()
        {
            // Total current of all grouped channels. An empty Common_IDs sums to 0.
            return Common_IDs.Sum(x => EEVB.Measure_Regulator_Current(x));
        }//Measure_Current

        public override Double Measure_Voltage()
        {
            // Enumerable.Average throws InvalidOperationException on an empty sequence, so this
            // needs at least one channel.
            return Common_IDs.Average(x => EEVB.Measure_Regulator_Voltage(x));
        }//Measure_Voltage

    }//CommonEevb1VoltageRegulatorWith

}//Com.ValmeRix.Timing.Device.Common1.IO namespace
