/*
 * Builds the register writes that go around an on-the-fly update of one PLL, a soft-reset write
 * list, and a text report comparing the base design with alternative frequency plans. The
 * pre-update and post-update builders write many of the same settings with opposite values: output
 * disables, the digital reset mask, PLL enable, hitless switching, input monitors, manual
 * smoothing and error-status clear. Both start from Create_Base_DUT and turn the collected
 * registers into writes with Writes. The report builder passes the base design and then each plan
 * to the same section helper, which picks an N-divider or PLL description from the target type.
 */
namespace Com.ValmeRix.Timing.Device.Misc
{
    using System.Collections.Generic;
    using System.Linq;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;

    public partial class Si538xFOTF
    {
        #region Private Methods
        private List<A.RegisterScriptWrite> Build_Pre_Update_Registers(Si538xDesign design, int pll_index, IEnumerable<DesignComparer.SettingInfo> changed_settings)
        {
            var dut = Create_Base_DUT();
            var pll_name = design.Meta.PLL_Name(pll_index);
            var PLLConfig = design.Config.PLLs[pll_index];

            // Only outputs assigned to this PLL get their OUTn_DIS setting written here.
            foreach (var output in design.Meta.Assigned_Outputs(pll_index))
            {
                dut.Set("OUT" + output.Driver_Index + "_DIS", 0);
            }

            dut.Set(Si5380Field.SR_OL_DIG_RST_MSK, 0);

            // Free-run PLLs skip this whole block, so their enable, hitless switching, monitors
            // and status settings are left unwritten.
            if (!PLLConfig.Free_Run_Enable)
            {
                dut.Set("PLL_" + pll_name + "_EN", 0);

                if (PLLConfig.Is_Hitless_Switching_Used)
                {
                    dut.Set_PLL_Hitless_Switching_Enable(pll_index, false);
                }

                // Restoring first sets LOS/OOF enables on every assigned input of the design to
                // its configured value; the next call then turns off only this PLL's inputs, so
                // inputs of other PLLs keep their configured monitors.
                Restore_Input_Monitors(dut);
                Disable_Input_Monitors(dut, design.Meta.Assigned_Inputs(pll_index));
                if (design.Device_Revision_For_Write >= Si538xDeviceRevision.Rev_D1)
                {
                    dut.Set("DSPLL" + pll_name + "_MANUAL_SMOOTH", 0);
                }
                dut.Set("DSPLL" + pll_name + "_ERR_STATUS_CLR", 0);
            }

            return Writes(dut.Registers());
        }

        private List<A.RegisterScriptWrite> Build_Post_Update_Registers(Si538xDesign design, int pll_index, IEnumerable<DesignComparer.SettingInfo> changed_settings)
        {
            var dut = Create_Base_DUT();
            var pll_name = design.Meta.PLL_Name(pll_index);
            var PLLConfig = design.Config.PLLs[pll_index];

            if (!PLLConfig.Free_Run_Enable)
            {
                dut.Set("PLL_" + pll_name + "_DIS_AUTOSEL", 1);
            }

            // The mask name is built from the numeric index; for example, pll_index 2 gives
            // "SR_OL2_DIG_RST_MSK". The whole field is written with 255 further down.
            dut.Set("SR_OL" + pll_index + "_DIG_RST_MSK", 1);
            List<A.RegisterScriptWrite> result;

            if (!PLLConfig.Free_Run_Enable)
            {
                dut.Set("PLL_" + pll_name + "_EN", 1);

                foreach (var input in design.Meta.Assigned_Inputs(pll_index, true))
                {
                    var i = input;
                    var setting_names = new InputSettingNames();
                    setting_names.Los_Disable_Name = "CLK_" + i.Index + "_DIS_LOS";
                    setting_names.Enable_Name = "CLK_" + i.Index + "_EN";

                    // CLK_n_EN is set to 1 only when some changed setting satisfies
                    // InputSettingNames.Matches for this input's names; for input 1 those names
                    // are "CLK_1_DIS_LOS" and "CLK_1_EN".
                    if (changed_settings.Any(setting_names.Matches)) dut.Set("CLK_" + i.Index + "_EN", 1);
                }

                if (design.Device_Revision_For_Write >= Si538xDeviceRevision.Rev_D1) dut.Set("DSPLL" + pll_name + "_MANUAL_SMOOTH", 1);
                dut.Set("DSPLL" + pll_name + "_ERR_STATUS_CLR", 1);

                Restore_Input_Monitors(dut);

                if (PLLConfig.Is_Hitless_Switching_Used)
                {
                    dut.Set_PLL_Hitless_Switching_Enable(pll_index, true);
                }

                dut.Set("PLL_" + pll_name + "_EN", 1);
            }

            dut.Set("ZDM" + pll_name + "_EN", 1);

            dut.Set(Si5380Field.SR_OL_DIG_RST_MSK, 255);

            // For a PLL that is not free-running, the writes so far plus the calibration bit form
            // the first batch. A fresh DUT then carries the calibration bit back to 0, together
            // with the output writes below. For a free-running PLL there is no first batch, so
            // every setting ends up in the single list added below.
            if (!PLLConfig.Free_Run_Enable)
            {
                var cal_setting = "PLL_" + pll_name + "_CAL_PLL_CFG";
                dut.Set(cal_setting, 1);

                var first_registers = Writes(dut.Registers());

                dut = Create_Base_DUT();
                dut.Set(cal_setting, 0);
                result = first_registers;
            }
            else
            {
                result = new List<A.RegisterScriptWrite>();
            }

            foreach (var output in design.Meta.Assigned_Outputs(pll_index))
            {
                // Each assigned output's disable setting gets pll_index + 1 cast to a byte; for
                // example, pll_index 0 writes 1.
                dut.Set("OUT" + output.Driver_Index + "_DIS", unchecked((byte) (pll_index + 1)));
            }

            result.AddRange(Writes(dut.Registers()));

            return result;
        }

        private void Restore_Input_Monitors(Si538xEasyDUT dut)
        {
            foreach (var input in dut.Design.Meta.Assigned_Inputs())
            {
                if (input.Supports_LOS) dut.Set_LOS_Enable(input, true);
                if (input.Supports_OOF)
                {
                    dut.Set_Bit(Si5380Field.OOF_EN, input.OOF_Index, input.OOF.Precision_OOF_Enable);
                    dut.Set_Bit(Si5380Field.FAST_OOF_EN, input.OOF_Index, input.OOF.Fast_OOF_Enable);
                }
            }
        }

        private void Disable_Input_Monitors(Si538xEasyDUT dut, IEnumerable<ISi538xRefOrInputConfig> inputs)
        {
            foreach (var input in inputs)
            {
                if (input.Supports_LOS) dut.Set_LOS_Enable(input, false);
                if (input.Supports_OOF)
                {
                    dut.Set_Bit(Si5380Field.OOF_EN, input.OOF_Index, false);
                    dut.Set_Bit(Si5380Field.FAST_OOF_EN, input.OOF_Index, false);
                }
            }
        }

        private List<A.RegisterScriptWrite> Build_Soft_Reset_Registers(Si538xDesign design, int pll_index, IEnumerable<DesignComparer.SettingInfo> changed_settings)
        {
            // Unlike the update builders, this one builds the DUT straight from the given design,
            // and its registers are taken with the NotWorseThan ordering.
            var dut = new Si538xEasyDUT(design);
            dut.Set("SR_OL" + pll_index + "_DIG_RST_MSK", 1);

            return Writes(dut.Registers(OfflineDUT.DUTRegisterOrder.NotWorseThan));
        }

        /// <summary>
        /// The report begins with the target name and the control explanation for the plans. It is
        /// followed by the base design section titled "Target Freq" and then one section per plan
        /// titled with that plan's number. A single show_details flag, taken from AnyAltRoutes over
        /// all plans, is used for every section.
        /// </summary>
        private string Build_Target_Report(EditTarget target, IList<AltPlan> plans)
        {
            var report = new A.MGL();
            report.GZ("! {0}:", target.Name);
            report.GZ();

            foreach (var line in Get_Control_Explanation(plans))
            {
                report.GZ(line);
            }

            report.GZ();
            var show_details = AnyAltRoutes(plans);

            Append_Design_Section(report, Base_Design, target, show_details, "Target Freq");

            foreach (var plan in plans)
            {
                report.GZ();
                Append_Design_Section(report, plan.Design, target, show_details, "Alternative Frequency Plan " + plan.Number);
            }

            report.GZ();

            return report.ToString();
        }

        private void Append_Design_Section(A.MGL report, Si538xDesign design, EditTarget target, bool show_details, string title)
        {
            report.GZ(title);
            // A.HYL.IZ receives "-" and the title's length; for "Target Freq" that length is 11.
            report.GZ(A.HYL.IZ("-", title.Length));
            report.OZ(Describe_Target(design, target, show_details));
        }

        private string Describe_Target(Si538xDesign design, EditTarget target, bool show_details)
        {
            // Plan targets get the N-divider report; every other target type gets the PLL report,
            // which also receives the index string and the show_details flag.
            if (target.Type == EditTargetType.Plan) return BuildNDividerReport(design, target.Index);
            else return BuildPllReport(design, target.Index, target.Index_String, show_details);
        }
        #endregion
    }
}
