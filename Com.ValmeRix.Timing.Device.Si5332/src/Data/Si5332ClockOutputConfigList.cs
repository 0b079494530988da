/*
 * Holds a design's clock output configurations, checks them and writes them to a device. Check
 * takes the result from the base checks and adds divider and bank voltage errors to it. Write
 * writes each output inside a single transaction context, then sets a flag for each output mux
 * based on whether its bank has any output in use. The divider check groups outputs by divider
 * name and skips outputs fed from IN1 or IN2. Default gives each new output a bank derived from
 * the part ID and its driver index.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    [Serializable]
    public class Si5332ClockOutputConfigList : DesignClockOutputConfigList<Si5332ClockOutputConfig, Si5332Design>
    {
        public Si5332ClockOutputConfigList()
        {
        }

        public Si5332ClockOutputConfigList(Si5332Design design)
            : base(design)
        {
        }


        /// <summary>
        /// Errors build up in the one result object: base checks run first, then the divider
        /// checks, then the bank voltage check.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = base.Check(ignore_incomplete_data_entry);

            this.Check_Output_Dividers(result, ignore_incomplete_data_entry);

            this.Check_No_Empty_Bank_Mode_Is_Mixed(result, ignore_incomplete_data_entry);

            return result;
        }

        public void Write(Si5332EasyDUT edut)
        {
            // Every output write and mux flag update runs while the transaction context is open,
            // and the using block disposes it even if a write throws.
            using (var val = edut.Si5332_TransactionContext)
            {
                this.Items.ForEach(x=>x.Write(edut));

                for(int voltage_group_index=0; voltage_group_index<Si5332Globals.Num_Of_Output_Muxes; voltage_group_index++)
                {
                    bool all = this.Items.Any(x => x.Bank == voltage_group_index && x.Mode != ClockConfigMode.Unused);

                    // The flag is true only when the bank has no output in use. For example, a
                    // bank whose outputs are all Unused gets true.
                    edut.Set_Output_Register_Manager(voltage_group_index, all ? false : true);
                }
            }
        }

        /// <summary>
        /// Checks banks 0 through 5. Outputs whose mode is Unused are ignored, so an unused output
        /// with a different voltage causes no error.
        /// </summary>
        private void Check_No_Empty_Bank_Mode_Is_Mixed(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            for (int voltage_group_index = 0; voltage_group_index < 6; voltage_group_index++)
            {
                var items_for_voltage_group = this.Items.Where(x => x.Bank== voltage_group_index && x.Mode!=ClockConfigMode.Unused).ToList();

                // Counts distinct IO voltages among the used outputs. Two outputs in one bank at
                // different voltages give 2, which reports the error.
                var max = items_for_voltage_group.Select(x => x.Format.IO_Voltage).Distinct().Count();

                if(max>1)
                {
                    var error = result.Add_Error(PlanCalc.NO, "IO voltage standard in Bank {0} is mixed.", items_for_voltage_group.Select(x => x.Name).ToList().FoldToString());
                }
            }
        }

        /// <summary>
        /// Works from Design.Config.Outputs rather than this list's Items. Outputs without a
        /// divider are not checked.
        /// </summary>
        protected void Check_Output_Dividers(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            var divider_dictionary = new Dictionary<string, List<Si5332ClockOutputConfig>>();
            var control_shared_by_muxes_divider_names = new Dictionary<string, string>();

            foreach (var out_config in Design.Config.Outputs)
            {
                if (out_config.Divider.HasValue)
                {
                    switch (out_config.Input_Source)
                    {
                        case Si5332InputSource.IN1:
                        case Si5332InputSource.IN2:
                            break;
                        default:

                            if (out_config.Frequency_Select_Control_Method == Si5332FunctionControlMethod.Input_Pin_Controlled)
                            {
                                var fs_function = Si5332Globals.Control_Function_Info.Divider_Name_To_FS_Function[out_config.Divider.Value.Name];

                                if (!Design.Config.Misc.Input_Pins.Check_Assignment(fs_function))
                                {
                                    // Keyed by divider name, so several outputs on the same
                                    // pin-controlled divider produce only one conflict message.
                                    control_shared_by_muxes_divider_names[out_config.Divider.Value.Name] = GlobalsToBeRemoved.Add_Localization("\"{0}\" shares control pin with other divider muxes.", out_config.Divider.Value.Name);
                                }
                            }


                            List<Si5332ClockOutputConfig> list;
                            // Builds one group per divider name. Unused outputs are added too, but
                            // they are filtered out when sources are compared.
                            if (!divider_dictionary.TryGetValue(out_config.Divider.Value.Name, out list))
                            {
                                list = new ClockConfigList<Si5332ClockOutputConfig>();
                                divider_dictionary.Add(out_config.Divider.Value.Name, list);
                            }
                            list.Add(out_config);

                            break;
                    }
                }
            }

            foreach (var control_shared_by_muxes_divider_name in control_shared_by_muxes_divider_names)
            {
                var conflict_error = result.Add_Error(PlanCalc.NO, control_shared_by_muxes_divider_name.Value);
            }


            foreach (var it1 in divider_dictionary)
            {
                // Reports an error if the used outputs of one divider select more than one
                // distinct input source, because the distinct count would then be 2 or more.
                if (it1.Value.Where(x => x.Mode != ClockConfigMode.Unused).Select(x => x.Input_Source).Distinct().Count() > 1)
                {
                    var error = result.Add_Error(PlanCalc.YES, "All outputs sharing a divider much select the same source.\r\n{0}", it1.Key);
                }
            }

        }

        #region Configure_The_Clocks()

        protected override Si5332ClockOutputConfig Default(int index, string clock_name)
        {
            var item = new Si5332ClockOutputConfig(Design, index, clock_name);

            // Assigns the bank when the item is created, from the part ID and the output's driver
            // index.
            item.Bank = Si5332Globals.Get_Bank_Number(Design.Part_ID, item.Driver_Index);

            return item;
        }

        #endregion

    }
}
