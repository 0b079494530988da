/*
 * Describes and writes a solved frequency plan for a multi-N device. ToString builds a text
 * summary: planner priority, then the Fpfdi and Fvco frequencies, the frequency of each used N
 * divider, and then the P, M_Inner, N and R divider settings. Write rejects a plan with errors and
 * then writes its register settings step by step, with the inner M divider written before the N
 * and R dividers.
 */
using System;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    [Serializable()]
    public class Si5341FreqPlan : Si538xMultiNFreqPlan
    {
        #region Constructor
        public Si5341FreqPlan()
        {
        }
        public Si5341FreqPlan(Si538xDesign design) : base(design)
        {
        }
        #endregion

        public override string ToString(ProtectedContent include_protected)
        {
            StringBuilder desc = new StringBuilder();

            Add_Planner_Priority_TOS(desc);
            desc.AppendFormat("Fpfdi: {0}\n", Fpfdi.ToFreqString());
            desc.AppendFormat("Fvco: {0}\n", Fvco.ToFreqString());
            // Each used N divider is printed by index and frequency, whatever its source, because
            // the switch has only a default case.
            foreach (var N in this.N)
            {
                if (N.Is_Used)
                {
                    switch (N.Source)
                    {
                        default:
                            desc.AppendFormat("N{0}: {1}\n", N.Index, N.Fid.ToFreqString());
                            break;
                    }
                }
            }
            desc.Append("\n");

            Add_P_TOS(desc);
            desc.Append("\n"); // appears before M_Inner divider, but fine since "M" is also M_Inner_Loop_Divider
            // A null M_Inner prints "invalid" instead of throwing, so a partly solved plan can
            // still be described.
            desc.AppendFormat("M_Inner: {0}\n", M_Inner == null ? "invalid" : M_Inner.ToDividerString());
            Add_N_TOS(desc);
            desc.Append("\n");

            Add_R_TOS(desc);
            return desc.ToString();
        }

        public override void Write(Si538xEasyDUT edut)
        {
            // Checked before any write, so a plan with errors never leaves the device partly
            // programmed.
            if (Has_Error)
            {
                throw new System.Exception("Attempted to write a register solution with errors.  Aborting write!");
            }

            Write_Misc(edut);
            Write_Pxo_Divider(edut);
            Write_P_Dividers(edut);
            edut.Debug("// Critical Register Writes; final divider writes will overwrite as needed...");
            edut.Set_M_Inner_Loop_Divider(M_Inner, true);
            Write_N_Dividers_When_Outside_PLL(edut);
            Write_R_Dividers(edut);
        }
    }
}
