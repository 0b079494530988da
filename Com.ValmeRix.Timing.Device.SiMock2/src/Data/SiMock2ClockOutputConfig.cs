/*
 * Describes SiMock2 clock outputs. Each entry stores an optional fixed divider, reports its
 * allowed frequency ranges, writes its Index and Mode to the DUT, and formats its planned
 * frequency for display. The list builds entries through Default. Its Write first calls edut.Sleep
 * and then hands the entries, with a per-entry Write lambda, to A.UFL.WZ. The output settings, the
 * planner config and the plan are tied together through the shared Design: the divider setter may
 * spoil the plan, and the ranges depend on the planner config.
 */
using System;

using Com.ValmeRix.Timing.ApiDef;

using U16 = System.UInt16;
using U8 = System.Byte;
using U32 = System.UInt32;
using I16 = System.Int16;
using I32 = System.Int32;
using I64 = System.Int64;
using F64 = System.Double;
using I8 = System.SByte;
using MUL = System.Numerics.BigInteger;
using MUT = System.Numerics.BigInteger;
using MSC = System.Int64;
using MSU = System.UInt64;
using BOL = System.Boolean;
using STR = System.String;
using FrequencyRangeList = A.FrequencyRangeList;

using The = Com.ValmeRix.Timing.ApiDef.ConstructionHelpers;
using The_Attr = Com.ValmeRix.Timing.ApiDef.ConstructionHelpers_Attribution;

using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.USBXp.IO;
using Com.ValmeRix.Timing.Controls.IO;
using Com.ValmeRix.Timing.Api.Data;
using Com.ValmeRix.Timing.Api;
using Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan;
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    [Serializable()]
    public class SiMock2ClockOutputConfig : DesignCrosstalkativeClockOutputConfig<SiMock2Design, SiMock2ClockOutputFormat, FixedPLLID>
    {
        /// <summary>
        /// Chains to the main constructor with no design, index 0 and no name. The Divider setter
        /// and Frequency_Ranges both check Design for null before using it.
        /// </summary>
        public SiMock2ClockOutputConfig()
            : this(null,0,null)
        {
        }

        public SiMock2ClockOutputConfig(SiMock2Design design, int index, STR name)
            :base(design, index, name)
        {
        }

        /// <summary>
        /// Property key under which both the getter and the setter of Divider store the value.
        /// </summary>
        public static readonly STR Divider_Key = "Divider";

        public DividerName? Divider
        {
            get { return SLZ_Prop<DividerName?>(Divider_Key); }
            set
            {
                // The plan is spoiled only when TLZ_Prop returns true and a Design is attached.
                // Without a Design, setting Divider just stores the value.
                if (TLZ_Prop(Divider_Key, value))
                {
                    if (Design != null)
                        Design.Spoil_Frequency_Plan("Output divider fixing has been changed for " + Name);
                }
            }
        }

        /// <summary>
        /// Uses SiMock2Utils.Calc_Output_Freq_Ranges only when the design has a planner config that
        /// sets Fvco_Min or Fvco_Max. When Design is null, the planner config is null, or neither
        /// bound is set, the base ranges are returned.
        /// </summary>
        public override FrequencyRangeList Frequency_Ranges()
        {
            if (Design != null)
            {
                if (Design.Planner_Config != null)
                {
                    if (Design.Planner_Config.Has(SiMock2FreqPlannerPropertyID.Fvco_Min) || 
                        Design.Planner_Config.Has(SiMock2FreqPlannerPropertyID.Fvco_Max))
                    {
                        // If either of these are set, we need to calculate the new
                        // frequency ranges based on their values.

                        FrequencyRangeList rtn = SiMock2Utils.Calc_Output_Freq_Ranges(Design);

                        return rtn;
                    }
                    else
                    {
                        return base.Frequency_Ranges();
                    }
                }
                else
                {
                    return base.Frequency_Ranges();
                }
            }
            else
            {
                return base.Frequency_Ranges();
            }
        }

        public void Write(SiMock2EasyDUT edut)
        {
            // Sends only this output's Index and Mode to the DUT.
            edut.Write_ClockOutputConfigGroup(Index,Mode);
        }

        /// <summary>
        /// Shows the planned entry whose Name matches this output, but only when a plan exists and
        /// has no error. In any other case it falls back to the base text.
        /// </summary>
        public override string ToStringWithError()
        {
            if (Design.Plan != null)
            {
                if (Design.Plan.Has_Error == false)
                {
                    // Find the root value (object) contained the clock output
                    var rtn = Design.Plan.Output_Frequencies.Find(Is_Match);
                    // Find returns null when no planned output has this name; the default text
                    // is used then.
                    if (rtn != null)
                        return rtn.ToString(true);
                }
            }
            // Otherwise just return the default:
            return base.ToStringWithError();
        }

        /// <summary>
        /// Matches by Name alone, so Find returns the first planned output frequency that has this
        /// output's Name.
        /// </summary>
        bool Is_Match(FreqPlanOutputFrequency self)
        {
            return self.Name == this.Name;
        }

        /// <summary>
        /// Always reports false, so the base crosstalk check never treats a SiMock2 output as
        /// LVCMOS.
        /// </summary>
        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            return false;
        }
    }

    [Serializable()]
    public class SiMock2ClockOutputConfigList : DesignClockOutputConfigList<SiMock2ClockOutputConfig, SiMock2Design>
    {
        public SiMock2ClockOutputConfigList() { }

        public SiMock2ClockOutputConfigList(SiMock2Design design)
            : base(design)
        {
        }

        public void Write(SiMock2EasyDUT edut)
        {
            // Sleep receives this message before any output is written.
            edut.Sleep("Calling Write for GroupID.SF");
            A.UFL.WZ(Items, idx => { idx.Write(edut); });
        }

        /// <summary>
        /// Called by the base list to create each output entry, bound to this list's Design.
        /// </summary>
        protected override SiMock2ClockOutputConfig Default(int index, string clock_name)
        {
            return new SiMock2ClockOutputConfig(Design, index, clock_name);
        }
    }
}
