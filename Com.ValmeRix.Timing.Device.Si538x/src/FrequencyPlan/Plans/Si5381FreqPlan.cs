/*
 * Defines the Si5381 frequency plan. A plan built from a design sizes its DCO fraction list and
 * N-divider list from that design. ToString renders a readable summary of the plan. Write pushes
 * the plan's divider settings to a device through an edut handle in a fixed order: misc, Pxo, P
 * dividers, inner M, outer M, R dividers, output assignments, N dividers, then PLL-related
 * settings. Do_Check adds Si5381-specific warnings on top of the base checks. A plan created by
 * deserialization has Fdco fixed up afterwards through Extra_Post_Deserialize.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans.Si5381;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using TextBlockBuilder = global::A.MGL;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
    /// <summary>
    /// A Si5381 Frequency Plan.
    /// </summary>
    [Serializable]
    #region Serialization
    [XmlRootAttribute(ElementName = FreqPlanBaseXml.XML_EL_FREQ_PLAN_ROOT, Namespace = DesignData.XML_NS)]
    #endregion
    public class Si5381FreqPlan : Si538xFreqPlan
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor to support deserialization.
        /// </summary>
        public Si5381FreqPlan()
            : base()
        {
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="design">The design of the part for which the plan applies.</param>
        public Si5381FreqPlan(Si538xDesign design)
            : base(design)
        {
            // Fdco holds one entry per PLL, and N is sized by the design's maximum count of N
            // dividers.
            Fdco = new RationalFractionList(Num_PLLs);
            N = new NDividerList(design, design.Meta.Max_Num_N_Dividers);
        }

        #endregion Constructors

        #region String Representation

        public override string ToString(ProtectedContent include_protected)
        {
            TextBlockBuilder builder = new TextBlockBuilder();

            // The Fpfdi line appears only when protected content is requested. The lines after it
            // are always rendered.
            if (ProtectedContentHelper.Is_Included(include_protected))
            {
                builder.Lines(Strings.Frequency_Plan_Pretty_String_Line + "{0}", Com.ValmeRix.Timing.Device.Misc.DeviceExtensionMethods.ToFreqString(Fpfdi, RationalFraction.FormatMode.Normal, RationalFraction.HorzUnit.Auto, 16));
            }

            builder
                .Lines(Strings.Frequency_Plan_Pretty_String_Line + "{0}", Com.ValmeRix.Timing.Device.Misc.DeviceExtensionMethods.ToFreqString(Fvco, RationalFraction.FormatMode.Normal, RationalFraction.HorzUnit.Auto, 16));

            // Only the N dividers at indexes 1 and 4 are listed, and each only when it is marked
            // used.
            foreach (int index in new Int32[2] { 1, 4 })
            {
                NDivider n = N[index];
                if (n.Is_Used)
                {
                    builder.Lines(Strings.Frequency_Plan_Pretty_String_Line + "{0}", index, Com.ValmeRix.Timing.Device.Misc.DeviceExtensionMethods.ToFreqString(n.Fid, RationalFraction.FormatMode.Normal, RationalFraction.HorzUnit.Auto, 16));
                }
            }

            builder
                .Lines(Strings.Frequency_Plan_Pretty_String_Line + "{0}", Com.ValmeRix.Timing.Device.Misc.DeviceExtensionMethods.ToDividerString(M_Inner, RationalFraction.HorzUnit.Auto, 16));

            builder.Lines();

            Add_PLL_Plans(builder, Design.Config.PLLs);

            builder.Lines();

            Add_P_TOS(builder);

            builder.Lines();

            Add_N_TOS(builder);

            builder.Lines();

            Add_R_TOS(builder);

            builder.Lines();

            return builder.ToString();
        }

        #endregion

        #region Write

        /// <summary>
        /// The value is written only for a used divider, but the used flag is always written. A
        /// used flag of false therefore reaches the device.
        /// </summary>
        public override void Write_N_Divider(Si538xEasyDUT edut, NDivider n)
        {
            if (n.Is_Used)
            {
                edut.Set_N_Divider(n.Index, n.Value, false);
            }
            edut.Set_N_Divider_Is_Used(n.Index, n.Is_Used);

            // For output-use dividers, CLKSEL_ENABLE is true only when the divider is used and its
            // value is below 10. For example, 8.5 gives true, 12 gives false, and an unused
            // divider gives false.
            if (Design.Meta.N_Divider_Use(n.Index) == NDivider.UseID.Output)
            {
                edut.Set("N" + n.Index.ToString() + "_CLKSEL_ENABLE", n.Is_Used ? n.Value < 10.0 : false);
            }
        }

        public override void Write(Si538xEasyDUT edut)
        {
            // The check happens before any device call, so a plan with an error writes nothing.
            if (Has_Error)
            {
                throw new Exception("Can't write a frequency plan that has an error.");
            }

            Write_Misc(edut);

            Write_Pxo_Divider(edut);

            Write_P_Dividers(edut);

            edut.Debug("Setting Inner M divider value.");
            edut.Set_M_Inner_Loop_Divider(M_Inner, true);

            edut.Debug("Setting outer M divider values.");
            // Outer M dividers are written only for used PLLs that are not in free run. Each is
            // passed whether DCO is enabled for that PLL.
            foreach (Si538xPLLConfig p in Design.Config.PLLs.Where(pll => pll.Is_Used && !pll.Free_Run_Enable))
            {
                RationalFraction md = M_Outer[p.Index];
                edut.Set_M_Outer_Loop_Divider(p.Index, md, Design.Meta.Is_DCO_Enabled(p.Index));
            }

            edut.Debug("Setting output configuration.");
            foreach (Si538xClockOutputConfig c in Design.Config.Outputs)
            {
                // Only outputs included in the plan get an R divider. The divider's N part is cast
                // to uint.
                if (c.Include_In_Freq_Plan)
                {
                    edut.Set_R_Divider(c.Index, (uint)R[c.Index].N);
                }
            }
            // This second pass over the outputs ties each included output to its PLL and to the N
            // divider that N.Find returns for it.
            foreach (Si538xClockOutputConfig c in Design.Config.Outputs)
            {
                if (c.Include_In_Freq_Plan)
                {
                    NDivider n = N.Find(c);
                    edut.Set_Output_PLL_And_N_Divider_Assignment(c.Index, c.PLL_Index, n.Index);
                }
            }
            // Every N divider in the list is written, including unused ones, so stale used flags
            // are cleared.
            foreach (NDivider n in N)
            {
                Write_N_Divider(edut, n);
            }

            Write_PLL_Related(edut);
        }

        #endregion

        #region Do_Check

        protected override void Do_Check(DesignCheckResult result, Si538xFreqPlanSolver solver, Boolean ignore_incomplete_data_entry)
        {
            base.Do_Check(result, solver, ignore_incomplete_data_entry);

            // The outer M of PLL 1 serves as the DCO value here. A null value is skipped, and only
            // an exact zero triggers the warning.
            RationalFraction fdco = M_Outer[1];
            if (fdco != null)
            {
                if (fdco.Is_Zero())
                {
                    result.Add_Warning(PlanCalc.None, "For Si5381, you'll want to set the APLL/DCO to obtain the desired output frequency.");
                }
            }

            if (Design.Variant_ID == Si538xVariantID.Si5381)
            {
                // PLL 1 is excluded. For every other assigned PLL, an integer N value raises a
                // warning naming that PLL's outputs. A missing divider yields null, which fails
                // the == true test, so no warning is raised.
                foreach (Si538xPLLConfig p in Design.Meta.Assigned_PLLs(true, false))
                {
                    if (p.Index == 1) { continue; }
                    NDivider n = N[p.Index];
                    if (n?.Value.Is_Integer() == true)
                    {
                        String outputs = p.Assigned_Outputs.Select(output => output.Name).Join(", ");
                        var issue = result.Add_Warning(PlanCalc.N_Divider_Value, p.User_Name + " with an integer division factor is assigned to the following outputs: " + outputs + ".  This will yield a short output clock cycle. A fractional division factor may be considered.");
                    }
                }
            }
        }

        /// <summary>
        /// Fdco needs its own post-deserialize pass after the base fix-up for design data.
        /// </summary>
        protected override void Extra_Post_Deserialize(Si538xDesign design)
        {
            Fdco.Post_Deserialize();
        }

        #endregion
    }
}
