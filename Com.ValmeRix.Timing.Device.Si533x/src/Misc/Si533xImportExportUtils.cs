/*
 * Turns a design into export output: a programming file written to a path, C header text, or NVM
 * text for a field programmer. Each path first sets profile 0 as the current profile, which
 * changes the caller's design. It then writes the design to a virtual device for the part, using
 * register-only update mode, before it reads design.Plan. After that it applies the design's
 * setting overrides to a legacy device model and passes that plan's components, outputs and phase
 * data to a file writer.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.Misc
{
    public static class Si533xImportExportUtils
    {
        /// <summary>
        /// Chooses the writer by part ID. The two listed parts use the multi-profile binary path,
        /// and every other part uses the single-profile text path. Only design is checked for null;
        /// outfile is passed on unchecked.
        /// </summary>
        public static void Export_To_PTE(Si533xDesign design, string outfile)
        {
            if (design == null)
            {
                throw new ArgumentNullException("design");
            }

            if ((design.Part_ID == PartID.Valmerix_5332M) || (design.Part_ID == PartID.Valmerix_7310M))
            {
                Si5332MExportToPTE(design, outfile);
            }
            else
            {
                Si2334MExportToPTE(design, outfile);
            }
        }

        /// <summary>
        /// Builds header text from a write that targets volatile registers rather than NVM.
        /// </summary>
        public static string Export_To_C_Header(Si533xDesign design)
        {
            return Si5332MExportToC(design);
        }

        /// <summary>
        /// Runs the same steps as Si2334MExportToPTE, but the writer has no file path and the
        /// generated text is returned as a string.
        /// </summary>
        public static string Export_NVM_For_Field_Programmer(Si533xDesign design)
        {
            Si533xEasyDUT virtualDUT = new Si533xEasyDUT(design.Part_ID);

            DesignWriteOptions wr_opt = new DesignWriteOptions()
            {
                Target = DeviceTarget.NVM,
                Include_Locked = true,
                Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.Update_Registers_Only_Use_This_For_Factory_Program_Files,
            };

            // Setting profile 0 before Write means the export always starts from the first
            // profile, and the caller's design keeps Current_Profile at 0 afterward.
            design.Config.Misc.Current_Profile = 0;
            design.Write(virtualDUT, wr_opt);

            Si533xFreqPlan freq_plan = design.Plan;

            // Overrides are applied after Write, so they are the last values set on the legacy
            // device before the writer reads its current map.
            foreach (DUTSettingOverride ovr in design.Setting_Overrides)
            {
                freq_plan.Legacy_Plan.DUT.WriteSetting(ovr.Name, ovr.Value);
            }

            Si533xLegacyFreqPlan legacy_plan = freq_plan.Legacy_Plan;

            int xtal_freq = design.Config.Misc.Profiles[0].Base_I2C_Address;
            bool high_voltage_mode = design.Config.Misc.Profiles[0].I2C_Bus_Voltage == Si533xI2CBusVoltage.Voltage_1p8;

            // These arrays are parallel and follow the order of Outputs.Items, one entry per
            // output.
            double[] initial_phase_offsets = design.Config.Outputs.Items.Select(x => x.Initial_Phase_Offset).ToArray();
            bool[] spread_spectrum_enabled = design.Config.Outputs.Items.Select(x => x.SS_NVM_Enabled).ToArray();
            double spread_percentage = design.Config.Misc.Profiles[0].SS_NVM_Spread_Percentage;

            // The rate 31.5 is used only when no output has NVM spread spectrum enabled. Otherwise
            // the first enabled output supplies it: for outputs [off, on at 30, on at 33] the rate
            // is 30, and the later rates are ignored.
            double modulation_rate = 31.5;
            Si533xClockOutputConfig ss_out_cfg = design.Config.Outputs.Items.FirstOrDefault(x => x.SS_NVM_Enabled);
            if (ss_out_cfg != null)
            {
                modulation_rate = ss_out_cfg.SS_NVM_Modulation_Rate;
            }

            // Because this writer has no output path, its content is read back with ToString.
            NewFileWriter file_writer = new NewFileWriter(legacy_plan.DUT.CurrentMapInstance);

            file_writer.WriteCustomerNVMTextFile(design.OPN, xtal_freq, high_voltage_mode, legacy_plan.Components, legacy_plan.Outputs, initial_phase_offsets, spread_spectrum_enabled, spread_percentage, legacy_plan.Phase, false, modulation_rate, new System.Collections.ArrayList());

            return file_writer.ToString();
        }

        private static void Si5332MExportToPTE(Si533xDesign design, string outfile)
        {
            // The output path is given to the writer at construction, so nothing else in this
            // method refers to outfile.
            Si5355FileWriter file_writer = new Si5355FileWriter(outfile);
            Si533xEasyDUT virtualDUT = new Si533xEasyDUT(design.Part_ID);

            DesignWriteOptions wr_opt = new DesignWriteOptions()
            {
                Target = DeviceTarget.NVM,
                Include_Locked = true,
                Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.Update_Registers_Only_Use_This_For_Factory_Program_Files,
            };

            // Only profile 0 is written to the virtual device. Each profile is then added from its
            // own entry in the plan's Configs.
            design.Config.Misc.Current_Profile = 0;
            design.Write(virtualDUT, wr_opt);

            // With Number_Of_Profiles equal to 3, indices 0, 1 and 2 select both Configs[i] and
            // Profiles[i]. With 0, no profile is added, but WriteNVMFile is still called.
            for (int i = 0; i < design.Config.Misc.Number_Of_Profiles;i++)
            {
                Si5332MAddProfileToPTE(design, i, file_writer);
            }

            // The first flag is true only for the 5332M part and false for the 7310M part.
            byte[] pte_file = file_writer.WriteNVMFile(design.Part_ID == PartID.Valmerix_5332M, true);
        }

        private static string Si5332MExportToC(Si533xDesign design)
        {
            Si533xEasyDUT virtualDUT = new Si533xEasyDUT(design.Part_ID);

            DesignWriteOptions wr_opt = new DesignWriteOptions()
            {
                Target = DeviceTarget.Volatile,
                Include_Locked = true,
                Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.Update_Registers_Only_Use_This_For_Factory_Program_Files,
            };

            design.Config.Misc.Current_Profile = 0;
            design.Write(virtualDUT, wr_opt);

            Si533xFreqPlan freq_plan = design.Plan;

            foreach (DUTSettingOverride ovr in design.Setting_Overrides)
            {
                freq_plan.Legacy_Plan.DUT.WriteSetting(ovr.Name, ovr.Value);
            }

            Si533xLegacyFreqPlan legacy_plan = freq_plan.Legacy_Plan;

            NewFileWriter file_writer = new NewFileWriter(legacy_plan.DUT.CurrentMapInstance);

            // A null spread-spectrum array is replaced by an empty one stored on the legacy plan,
            // so the header writer always receives an array.
            if(legacy_plan.Spread_Spectrum == null)
            {
                legacy_plan.Spread_Spectrum = new SSComponents[0];
            }

            // The chip type is derived from the part ID; the voltage 3.3 and the final null
            // argument are fixed for every design.
            file_writer.WriteJumpStartHeaderFile(Si533xLegacyUtils.Get_Chip_Type_From_Part_ID(design.Part_ID),
                                                    3.3,
                                                    legacy_plan.Components,
                                                    legacy_plan.Outputs,
                                                    legacy_plan.Phase,   
                                                    legacy_plan.Spread_Spectrum,
                                                    null);

            return file_writer.ToString();
        }

        /// <summary>
        /// This single-profile path reads only profile 0 settings and writes straight to outfile.
        /// </summary>
        private static void Si2334MExportToPTE(Si533xDesign design, string outfile)
        {
            Si533xEasyDUT virtualDUT = new Si533xEasyDUT(design.Part_ID);

            DesignWriteOptions wr_opt = new DesignWriteOptions()
            {
                Target = DeviceTarget.NVM,
                Include_Locked = true,
                Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.Update_Registers_Only_Use_This_For_Factory_Program_Files,
            };

            design.Config.Misc.Current_Profile = 0;
            design.Write(virtualDUT, wr_opt);

            Si533xFreqPlan freq_plan = design.Plan;

            foreach (DUTSettingOverride ovr in design.Setting_Overrides)
            {
                freq_plan.Legacy_Plan.DUT.WriteSetting(ovr.Name, ovr.Value);
            }

            Si533xLegacyFreqPlan legacy_plan = freq_plan.Legacy_Plan;

            int xtal_freq = design.Config.Misc.Profiles[0].Base_I2C_Address;
            bool high_voltage_mode = design.Config.Misc.Profiles[0].I2C_Bus_Voltage == Si533xI2CBusVoltage.Voltage_1p8;

            double[] initial_phase_offsets = design.Config.Outputs.Items.Select(x => x.Initial_Phase_Offset).ToArray();
            bool[] spread_spectrum_enabled = design.Config.Outputs.Items.Select(x => x.SS_NVM_Enabled).ToArray();
            double spread_percentage = design.Config.Misc.Profiles[0].SS_NVM_Spread_Percentage;

            double modulation_rate = 31.5;
            Si533xClockOutputConfig ss_out_cfg = design.Config.Outputs.Items.FirstOrDefault(x => x.SS_NVM_Enabled);
            if (ss_out_cfg != null)
            {
                modulation_rate = ss_out_cfg.SS_NVM_Modulation_Rate;
            }

            // This writer is given outfile, so output goes to the file and nothing is returned.
            NewFileWriter file_writer = new NewFileWriter(outfile, legacy_plan.DUT.CurrentMapInstance);

            file_writer.WriteCustomerNVMTextFile(design.OPN, xtal_freq, high_voltage_mode, legacy_plan.Components, legacy_plan.Outputs, initial_phase_offsets, spread_spectrum_enabled, spread_percentage, legacy_plan.Phase, false, modulation_rate, new System.Collections.ArrayList());
        }

        /// <summary>
        /// The cast throws InvalidCastException if design.Plan is not a Si5335FreqPlan. Overrides
        /// go to each profile's own legacy device, so they are reapplied once for every profile.
        /// </summary>
        private static void Si5332MAddProfileToPTE(Si533xDesign design, int profile_number, Si5355FileWriter file_writer)
        {
            Si5335FreqPlanConfig cfg = ((Si5335FreqPlan)design.Plan).Configs[profile_number];

            foreach (DUTSettingOverride ovr in design.Setting_Overrides)
            {
                cfg.Legacy_Plan.DUT.WriteSetting(ovr.Name, ovr.Value);
            }

            // The profile's loop bandwidth is converted to the legacy enum before being added with
            // that profile's components, outputs and register map.
            FlexClkHelper.Si5335LoopBandwidthOption legacy_loop_bandwidth = Si533xLegacyUtils.Get_Legacy_Loop_Bandwidth(design.Config.Misc.Profiles[profile_number].Loop_Bandwidth);
            file_writer.AddProfile(cfg.Legacy_Plan.Components, cfg.Legacy_Plan.Outputs, legacy_loop_bandwidth, cfg.Legacy_Plan.DUT.CurrentMap);    
        }
    }
}
