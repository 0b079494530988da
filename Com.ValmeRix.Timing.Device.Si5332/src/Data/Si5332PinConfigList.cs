using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    /// <summary>
    ///     Implements a collection of pin configuration.
    /// </summary>
    public class Si5332PinConfigList : HGL<Si5332PinConfig>
    {
       
        #region "Private fields"
        private Si5332Design _design;

        #endregion

        #region "Constructor(s)"
        /// <summary>
        ///     Creates a new instance of the Si5332PinConfigList class.
        /// </summary>
        public Si5332PinConfigList()
        {
            
        }

        /// <summary>
        ///     Creates a new instance of the Si5332PinConfigList class.
        /// </summary>
        /// <param name="design">Parent design</param>
        /// <param name="config">Config</param>
        public Si5332PinConfigList(Si5332Design design, Si5332MiscConfig config)
        {
            Design = design;

            Initialize(config);
        }
        #endregion

        #region "Properties"
        
        /// <summary>
        ///     Gets the parent design object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Si5332Design Design
        {
            get
            {
                return _design;
            }
            private set
            {
                _design = value;
            }
        }
        
        #endregion

        #region "Public Methods"
        /// <summary>
        ///     Gets the pin with ths specified pin index(1-based).
        /// </summary>
        /// <param name="pin_index">The pin to get.</param>        
        public Si5332PinConfig Find_By_Pin_Index(int pin_index)
        {
            // Returns null when no pin has this index.
            return this.Items.FirstOrDefault(pin => pin.Index == pin_index);
        }

        /// <summary>
        ///     Performs post deserialization tasks to the list.
        /// </summary>
        /// <param name="design">Parent device design.</param>
        /// <param name="misc">Misc configuration.</param>
        public void Post_Deserialize(Si5332Design design, Si5332MiscConfig misc)
        {
            // Design is XmlIgnore, so it has to be restored here before the pins are
            // post-processed.
            Design = design;

            UFL.WZ(this.Items, pin => pin.Post_Deserialize(design, misc));
        }

        /// <summary>
        /// Writes the pin data to the part being programmed.
        /// </summary>
        /// <param name="edut">Easy device under test object.</param>        
        public void Write(Si5332EasyDUT edut)
        {
            // The pin functions are cleared before any pin writes. Writing first would leave
            // earlier function bits mixed with the new ones.
            edut.RA(GFA.ZZ(83867));

            //The control register need to be cleared before writing any data to the pins.
            edut.Clear_Pin_Functions();
            

            //Write each pin configuration
            UFL.WZ(this.Items, pin => pin.Write(edut));
        }

        /// <summary>
        ///     Checks the PinConfigList settings.
        /// </summary>
        /// <param name="ignore_incomplete_data_entry">Flag specifying whether to ignore incomplete data entry 
        /// that would otherwise result in an error.</param>
        /// <param name="result">Design check result data structure.</param>
        public void Check(bool ignore_incomplete_data_entry, DesignCheckResult result)
        {
            if (Design.Meta.Is_Clock_Buffer)
            {
                // If the design is a clock bufer then need to check the clock buffer specific behavior.
                Check_Clock_Buffers(ignore_incomplete_data_entry, result);
            }

            if (Design.Meta.Is_Automotive)
            {
                // Only pins that select Reset without supporting it are flagged. Pins that support
                // it pass even when it is selected.
                foreach (Si5332PinConfig pin in Items.Where(item => false == item.Supports_Reset && item.Control_Function_Selection.HasFlag(Si5332PinControlledSelection.Reset)))
                {
                    DesignCheckIssue issue = result.Add_Error(PlanCalc.Data, pin.Name + GFA.ZZ(83942));
                }

                foreach (Si5332PinConfig pin in Items.Where(item => false == item.Supports_LOS && item.Control_Function_Selection.HasFlag(Si5332PinControlledSelection.LOS)))
                {
                    result.Add_Error(PlanCalc.Data, pin.Name + GFA.ZZ(84049));
                }
            }

            // The reset and LOS support errors above are raised even when incomplete entry is
            // ignored. Only the checks below are skipped.
            if (ignore_incomplete_data_entry)
            {
                return;
            }

            if (false == Design.Meta.Is_Clock_Buffer)
            {
                // && binds tighter than ||, so this reports an error only when exactly one of
                // Input_Select_0 and Input_Select_1 is assigned. Having both, or neither, passes.
                if (Items.Any(pin => pin.Control_Functions.HasFlag(Si5332PinControlledFunction.Input_Select_0)) &&
                    Items.All(pin => !pin.Control_Functions.HasFlag(Si5332PinControlledFunction.Input_Select_1)) ||
                    Items.Any(pin => pin.Control_Functions.HasFlag(Si5332PinControlledFunction.Input_Select_1)) &&
                    Items.All(pin => !pin.Control_Functions.HasFlag(Si5332PinControlledFunction.Input_Select_0)))
                {
                    result.Add_Error(PlanCalc.Data, GFA.ZZ(84150));
                }
            }

            // Check controlled selection state. Each state has a corersponding functional bit. 
            Si5332PinControlledSelection[] controlled_selections = new Si5332PinControlledSelection[]
            {
                Si5332PinControlledSelection.SS,
                Si5332PinControlledSelection.FS,
                Si5332PinControlledSelection.OEB
            };

            foreach (Si5332PinControlledSelection selection in controlled_selections)
            {
                IEnumerable<Si5332PinControlledFunction> controlled_states = Si5332Globals.Control_Function_Info.
                    Where(info => info.Selection_Group == selection).
                    Select(info => info.Control_Function);

                // This is an exact match on the selection, unlike the HasFlag tests above. Only
                // pins whose selection is this group alone are checked.
                IEnumerable<Si5332PinConfig> pins = this.Items.Where(item => item.Control_Function_Selection == selection);
                foreach (Si5332PinConfig pin in pins)
                {
                    bool functionality_found = false;

                    foreach (Si5332PinControlledFunction cstate in controlled_states)
                    {
                        if (pin.Control_Functions.HasFlag(cstate))
                        {
                            functionality_found = true;
                            break;
                        }
                    }

                    // A pin set to a group but with none of that group's functions is only a
                    // warning, not an error.
                    if (!functionality_found)
                    {
                        result.Add_Warning(PlanCalc.Data, GFA.ZZ(84275), new object[] 
                        { 
                            pin.Name,
                            Si5332Globals.Control_Function_Info.Control_Sel_String[selection]
                        });
                    }
                }
            }                       
        }

        /// <summary>
        /// Checks if a pin is assigned to the specified controlled function.
        /// </summary>
        /// <param name="function">Contorl function to verify.</param>
        /// <returns>True if assignment is found, false otherwise.</returns>
        public bool Check_Assignment(Si5332PinControlledFunction function)
        {
            // HasFlag returns true for a zero flag value, so passing an empty function matches any
            // pin.
            return Items.Any(pin => pin.Control_Functions.HasFlag(function));
        }
        
        /// <summary>
        /// Auto defines the profile sel pins based on the number of pin configurations and profiles.
        /// </summary>
        public void Auto_Define_Profile_Select_Pins()
        {
            // Without multiprofile, existing profile-select settings are left untouched.
            if (false == Design.Config.Enable_Multiprofile)
                return;

            // Keyed by profile-select GPIO index. True means the index still needs a pin, and
            // false means some pin already holds it.
            Dictionary<int, bool> values = new Dictionary<int, bool>();

            for (int i = 0; i < Design.Config.Profiles.Num_Config_GPIOs; i++)
            {
                // Every GPIO index starts as needing a pin. With zero GPIOs the dictionary stays
                // empty and nothing is assigned.
                values[i] = true;
            }

            for (int i = 0; i < this.Count; i++)
            {
                Si5332PinConfig temp = this[i];
                if (-1 != temp.Profile_Sel_Index)
                {
                    // A Profile_Sel_Index outside the GPIO range adds a false entry, which the
                    // count below ignores.
                    values[temp.Profile_Sel_Index] = false;
                }
            }

            // Count the pins that have no control function assigned yet.
            int unassigned_pin_count = (from pin in this where Si5332PinControlledSelection.None == pin.Control_Function_Selection select pin).Count();
            // Only indexes still marked true count toward the pins that are needed.
            int required_profile_sel_ios = (from entry in values where entry.Value select entry).Count();

            // If enough free pins are available, then auto assign profile selects.
            if (required_profile_sel_ios <= unassigned_pin_count)
            {
                var popen = 
                    from entry in values 
                    where entry.Value == true 
                    select entry.Key;

                foreach (int item in popen)
                {
                    // Each required index takes the first pin that is still unassigned. The
                    // assignment makes that pin's selection non-None, so the next index moves on
                    // to a later pin. For example, with 3 GPIOs and index 1 already held, indexes
                    // 0 and 2 are required. If pins 2, 5 and 6 are free, pin 2 gets index 0 and
                    // pin 5 gets index 2.
                    for (int i = 0; i < this.Count; i++)
                    {
                        Si5332PinConfig pinc = this[i];
                        if (pinc.Control_Function_Selection == Si5332PinControlledSelection.None)
                        {
                            pinc.Control_Function_Selection = Si5332Utils.Get_Multiprofile_Sel_From_Index(item);
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region "Private function"
        /// <summary>
        /// Creates the pin configurations available for the package type.
        /// </summary>
        /// <param name="misc">Misc configuration.</param>
        private void Initialize(Si5332MiscConfig misc)
        {
            // Pins are created with 1-based indexes in list order, which is what Find_By_Pin_Index
            // relies on. The 32-pin packages get 5 pins and every other package gets 7.
            int count = 7;

            // Only 5 IO available for 32-pin parts.
            if (Si5332PackageType.QFN_32 == misc.Package_Type || Si5332PackageType.QFN_32_Automotive == misc.Package_Type)
            {
                count = 5;
            }

            for (int i = 1; i <= count; i++)
            {
                // Each pin receives the parent design here, so the constructor must set Design
                // before calling Initialize.
                Si5332PinConfig item = new Si5332PinConfig(Design, misc)
                {
                    Index = i
                };
                this.Add(item);
            }
        }

        /// <summary>
        /// Checks the clock buffer specific pin settings.
        /// </summary>
        /// <param name="ignore_incomplete_data_entry">Flag specifying whether to ignore incomplete data entry.</param>
        /// <param name="result">Design check result data structure.</param>
        public void Check_Clock_Buffers(bool ignore_incomplete_data_entry, DesignCheckResult result)
        {
            // Only the RM parts have these clock-buffer checks. Other clock-buffer parts pass with
            // no findings.
            if (Design.Part_ID == PartID.Si5332_RM || Design.Part_ID == PartID.Si5333_RM)
            {
                if (false == Design.Meta.Is_Input_Sel_0_Enabled)
                {
                    // If input select 0 is disabled, any output that still uses PLL_Input is an
                    // error. This is reported even when incomplete entry is ignored.
                    if ((from output in Design.Config.Outputs.Items where Si5332InputSource.PLL_Input == output.Input_Source select output).Any())
                    {
                        result.Add_Error(PlanCalc.None, GFA.ZZ(84388));
                    }
                }

                if (ignore_incomplete_data_entry)
                {
                    return;
                }

                bool los_assigned = Check_Assignment(Si5332PinControlledFunction.LOS);
                if (los_assigned)
                {
                    if (Design.Meta.Is_Input_Sel_0_Enabled)
                    {
                        result.Add_Warning(PlanCalc.Data, GFA.ZZ(84536));
                        // Returning here skips the single-ended LOS error below.
                        return;
                    }
                    else
                    {
                        if (Design.Config.Inputs[GFA.ZZ(38897)].Mode == ClockConfigMode.Differential &&
                            Design.Config.Inputs[GFA.ZZ(38904)].Mode == ClockConfigMode.Differential)
                        {
                            result.Add_Warning(PlanCalc.Data, GFA.ZZ(84617));
                            // When both inputs are differential the warning replaces the error
                            // check, so at most one finding is reported for LOS.
                            return;
                        }
                    }
                }

                // This is reached with LOS assigned only when input select 0 is disabled and the
                // two inputs are not both differential.
                if (los_assigned)
                {
                    if (false == Design.Meta.Is_Input_Sel_0_Enabled)
                    {
                        if (Design.Config.Inputs[GFA.ZZ(38897)].Mode == ClockConfigMode.Single_Ended)
                        {
                            result.Add_Error(PlanCalc.Data, GFA.ZZ(84682));
                        }
                    }
                }
            }
        }
        #endregion
    }
}
