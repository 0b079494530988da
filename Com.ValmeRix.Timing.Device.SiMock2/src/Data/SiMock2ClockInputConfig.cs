/*
 * Holds the SiMock2 clock input settings and the list that owns them. The list builds each entry
 * through Default. Its Check adds to the base checks an error for a design that has frequency plan
 * inputs and outputs but no enabled input. Its Write hands the entries to A.UFL.WZ together with a
 * lambda that calls Write on one entry, and that entry-level Write has an empty body.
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
using Com.ValmeRix.Timing.Device.SiMock2.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    [Serializable()]
    public class SiMock2ClockInputConfig : DesignClockInputConfig<SiMock2Design>
    {
        public SiMock2ClockInputConfig() { }

        /// <summary>
        /// Name is passed to the base constructor and is also assigned here in the body.
        /// </summary>
        public SiMock2ClockInputConfig(SiMock2Design design, int index, STR name)
            : base(design, index, name)
        {
            this.Name = name;
        }

        public void Write(SiMock2EasyDUT edut)
        {
            // supports no DUT I/O for clock inputs
        }
    }

    [Serializable()]
    public class SiMock2ClockInputConfigList : DesignClockInputConfigList<SiMock2ClockInputConfig, SiMock2Design>
    {
        public SiMock2ClockInputConfigList() { }

        public SiMock2ClockInputConfigList(SiMock2Design design)
            : base(design)
        {
        }

        /// <summary>
        /// Called by the base list to build an entry for a given index and name, bound to this
        /// list's Design.
        /// </summary>
        protected override SiMock2ClockInputConfig Default(int index, string name)
        {
            return new SiMock2ClockInputConfig(Design, index, name);
        }

        /// <summary>
        /// Starts from the base result and adds one error only when three conditions hold: the
        /// design has plan inputs and outputs, no input is enabled, and the flag is false. For
        /// example, two disabled inputs with ignore_incomplete_data_entry false give the error, and
        /// with true they give none.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult issues = base.Check(ignore_incomplete_data_entry);

            if (!Design.Has_No_Freq_Plan_Inputs_And_Outputs)
            {
                if (Num_Enabled == 0)
                {
                    if (!ignore_incomplete_data_entry)
                    {
                        // The issue is tagged PlanCalc.With_Fpfds, and the returned issue object
                        // is not used further.
                        DesignCheckIssue issue = issues.Add_Error(PlanCalc.With_Fpfds, "You must define at least 1 enabled clock input.");
                    }
                }
            }
            return issues;
        }

        public void Write(SiMock2EasyDUT edut)
        {
            // Passes Items and a lambda that calls Write on one item to A.UFL.WZ.
            A.UFL.WZ(Items, idx => { idx.Write(edut); });
        }
    }
}
