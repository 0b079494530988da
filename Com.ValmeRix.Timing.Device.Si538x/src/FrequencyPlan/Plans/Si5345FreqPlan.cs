/*
 * Builds a readable report of a single-loop frequency plan and writes that plan's dividers to a
 * device through the given edut. ToString includes the protected Fpfdi line only when the caller's
 * setting allows it. It lists only the N dividers that are in use. Write refuses to run while the
 * plan has errors. It then writes the device settings in a fixed order: misc, PXO, P, M inner or a
 * DCO divider in its place, M outer unless every PLL free-runs, N, R and PLL settings.
 */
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
    public class Si5345FreqPlan : Si538xMultiNFreqPlan
    {

        public Si5345FreqPlan()
        {
        }

        public Si5345FreqPlan(Si538xDesign design) : base(design)
        {
        }

        public override string ToString(ProtectedContent include_protected)
        {
            TextReport object_ = new TextReport();
            // The planner priority section leads the report, ahead of every frequency line.
            Add_Planner_Priority_TOS(object_);
            if (ProtectedContentHelper.Is_Included(include_protected))
            {
                object_.Line(Strings.Get(203168), Fpfdi.ToFreqString(RationalFraction.FormatMode.WMC_Style
                                                                , RationalFraction.HOL.SPECIFIC, 16));
            }
            object_.Line(Strings.Get(203189), Fvco.ToFreqString(RationalFraction.FormatMode.WMC_Style, RationalFraction.HOL.SPECIFIC, 16));
            object_.Line(Strings.Get(106938), Fpfd_String(0));
            // Non_Null drops empty slots and Is_Used drops idle dividers, so only active N
            // dividers get a frequency line with their index.
            foreach (NDivider i in N.Non_Null())
            {
                if (i.Is_Used)
                {
                    object_.Line(Strings.Get(107492), i.Index, i.Fid.ToFreqString(RationalFraction.FormatMode.WMC_Style
                                                                                , RationalFraction.HOL.SPECIFIC, 16));
                }
            }
            object_.Line();
            Add_P_TOS(object_);
            object_.Line();
            // M_Inner may be null here, and a fixed placeholder string is printed in its place
            // instead of throwing.
            object_.Line(Strings.Get(203208), M_Inner == null ? Strings.Get(204193) : M_Inner.ToDividerString(RationalFraction.HOL.SPECIFIC, 16));
            object_.Line(Strings.Get(204180), M_Outer_String(0));
            Add_N_TOS(object_);
            object_.Line();
            Add_R_TOS(object_);
            object_.Line();
            object_.Text(ToBandwidthString(0, ""));
            return object_.ToString();
        }

        public override void Write(Si538xEasyDUT edut)
        {
            // The check comes before any device write, so a plan with errors leaves the device
            // untouched rather than half written.
            if (Has_Error)
            {
                throw new System.Exception(Strings.Get(203229));
            }
            Write_Misc(edut);
            Write_Pxo_Divider(edut);
            Write_P_Dividers(edut);
            edut.Debug(Strings.Get(203264));
            // When the DCO scheme is MInner and the first DCO divider is enabled, that divider's
            // value is written and M_Inner is not written at all.
            if (Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner && Design.Config.DCO.Dividers[0].Enable)
            {
                edut.Set_Divider(Strings.Get(106706), Design.Config.DCO.Dividers[0].Divider);
            }
            else
            {
                edut.Set_M_Inner_Loop_Divider(M_Inner, true);
            }
            // M outer for loop 0 is skipped when every available PLL is free-running; false goes
            // where the other plan passes the PLL's DCO-enabled state.
            if (!Design.Meta.Is_Free_Run_Only(Si538xFreeRunOnlyTest.IfAllAvailablePLLsAreFreeRun))
            {
                edut.Set_M_Outer_Loop_Divider(0, M_Outer[0], false);
            }
            Write_N_Dividers_When_Outside_PLL(edut);
            Write_R_Dividers(edut);
            Write_PLL_Related(edut);
        }

    }

}
