/*
 * Handles a plan in which several PLLs share one Fvco and M inner divider, while each PLL has its
 * own Fdco and N divider. The constructor sizes Fdco by PLL count and N by available PLLs.
 * Extra_Post_Deserialize restores Fdco after deserialization. Write rejects plans with errors. It
 * then writes misc, PXO, P and the shared M inner. Next come M outer for each active locked PLL
 * and an N divider per PLL derived from Fvco and that PLL's Fdco. Last come R dividers,
 * output-to-PLL assignments and PLL settings.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using TextReport = global::A.MGL;
using DeployableAttribute = global::A.VTAttribute;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    using Strings = global::A.Si538xStringTable;
    [System.Serializable, Deployable]
    public class Si5347FreqPlan : Si538xFreqPlan
    {

        public Si5347FreqPlan()
        {
        }

        public Si5347FreqPlan(Si538xDesign design) : base(design)
        {
            // Write reads Fdco by PLL index, so the list needs a slot for each PLL.
            Fdco = new RationalFractionList(Num_PLLs);
            N = new NDividerList(design, design.Meta.Num_PLLs_Avail);
        }

        public override string ToString(ProtectedContent include_protected)
        {
            // One constant feeds all three formatting calls, keeping their output consistent.
            const int mode = 16;
            TextReport object_ = new TextReport();
            if (ProtectedContentHelper.Is_Included(include_protected))
            {
                object_.Line(Strings.Get(203168), Fpfdi.ToFreqString(RationalFraction.FormatMode.WMC_Style
                                                                , RationalFraction.HOL.SPECIFIC, mode));
            }
            object_.Line(Strings.Get(203189), Fvco.ToFreqString(RationalFraction.FormatMode.WMC_Style, RationalFraction.HOL.SPECIFIC, mode));
            object_.Line(Strings.Get(203208), M_Inner.ToDividerString(RationalFraction.HOL.SPECIFIC, mode));
            object_.Line();
            Add_PLL_Plans(object_, Design.Config.PLLs);
            object_.Line();
            Add_P_TOS(object_);
            object_.Line();
            Add_R_TOS(object_);
            return object_.ToString();
        }

        public override void Write(Si538xEasyDUT edut)
        {
            if (Has_Error)
            {
                throw new Exception(Strings.Get(203229));
            }
            Write_Misc(edut);
            Write_Pxo_Divider(edut);
            Write_P_Dividers(edut);
            edut.Debug(Strings.Get(203264));
            edut.Set_M_Inner_Loop_Divider(M_Inner, true);
            // Only PLLs that are used and not in free-run get an M outer divider, each with its
            // own DCO-enabled flag.
            foreach (Si538xPLLConfig current in from x in Design.Config.PLLs
                                                where x.Is_Used
                                                where !x.Free_Run_Enable
                                                select x)
            {
                RationalFraction divider = M_Outer[current.Index];
                edut.Set_M_Outer_Loop_Divider(current.Index, divider, Design.Meta.Is_DCO_Enabled(current.Index));
            }
            edut.Debug(Strings.Get(205582));
            // This loop covers every PLL, free-run ones included, because N dividers are needed
            // whether or not the PLL locks.
            foreach (Si538xPLLConfig current2 in Design.Config.PLLs)
            {
                if (current2.Is_Used)
                {
                    // N is Fvco divided by that PLL's Fdco and then fitted to the N category's bit
                    // limits. For example, an Fvco of 14000 MHz over an Fdco of 700 MHz gives 20.
                    RationalFraction rationalFraction = Fvco / Fdco[current2.Index];
                    rationalFraction = rationalFraction.Fit_Bits_Unsigned(Si538xGlobals.Divider_Limits[Si538xDividerCategory.N]);
                    edut.Set_N_Divider(current2.Index, rationalFraction, false);
                    edut.Set_N_Divider_Is_Used(current2.Index, true);
                }
                else
                {
                    // An unavailable PLL gets no write at all, while an available but unused one
                    // is explicitly marked unused.
                    if (current2.Is_Available)
                    {
                        edut.Set_N_Divider_Is_Used(current2.Index, false);
                    }
                }
            }
            Write_R_Dividers(edut);
            // Only outputs included in the frequency plan receive assignment writes, and the rest
            // are left as they are.
            foreach (Si538xClockOutputConfig clockOutputConfig in Design.Config.Outputs)
            {
                if (clockOutputConfig.Include_In_Freq_Plan)
                {
                    // Find returns null when no N divider matches the output, and that case skips
                    // the first assignment call.
                    NDivider nDivider = N.Find(clockOutputConfig);
                    if (nDivider != null)
                    {
                        edut.Set_Output_PLL_And_N_Divider_Assignment(clockOutputConfig.Index, new int?(1), nDivider.Index);
                    }
                    // The output's PLL value serves both as the PLL and as the N divider index. It
                    // must be set, since Value on an empty nullable throws.
                    edut.Set_Output_PLL_And_N_Divider_Assignment(clockOutputConfig.Index
                                                               , new int?((int)clockOutputConfig.PLL.Value)
                                                               , (int)clockOutputConfig.PLL.Value);
                }
            }
            Write_PLL_Related(edut);
        }

        protected override void Extra_Post_Deserialize(Si538xDesign design)
        {
            // Fdco is restored here because the shared post-deserialize path does not cover this
            // plan's per-PLL list.
            Fdco.Post_Deserialize();
        }

    }

}
