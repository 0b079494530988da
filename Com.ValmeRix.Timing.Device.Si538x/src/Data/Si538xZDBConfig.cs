/*
 * Holds the ZDB settings of a Si538x design: an Enable flag and the chosen output name, both
 * stored through Get_Value and Set_Value. Changing either one assigns the PLL's N divider to the
 * outputs on the ZDB supply, fixes or frees the chosen output and the reference input, and copies
 * the reference input frequency to the ZDB input and the supply outputs. Handlers wired in
 * Connect_Events repeat the frequency copy when the input list or the PLL input selection changes.
 * Check reports configuration problems, and Write sends the enable, the reference clock and the
 * forced output to the device. After the parameterless constructor, Assign_Design must supply the
 * design before any of this runs.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Schema;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public class Si538xZDBConfig : Si538xNotifyPropertyChanged, IDesignCheck
    {
        #region Construction
        public Si538xZDBConfig()
        {
        }

        public Si538xZDBConfig(Si538xDesign design)
        : base(design)
        {
            // Raised so that the setters below only store their values, without running
            // Enable_Changed or output cleanup while the object is still being built.
            Ignore_Change = true;
            Enable = false;
            Output = Recommended_Output;
            Connect_Events();
            Ignore_Change = false;
        }
        /// <summary>
        /// While true, the Enable and Output setters store values but skip their side effects.
        /// </summary>
        bool Ignore_Change;

        #endregion

        #region Properties
        public static readonly string Enable_Key = "Enable"; // DO NOT LOCALIZE!
        public bool Enable
        {
            get { return Get_Value<bool>(Enable_Key); }
            set
            {
                // Enable_Changed runs only when Set_Value returns true.
                if (!Set_Value(Enable_Key, value))
                    return;
                // Design is null after the parameterless constructor until Assign_Design is
                // called.
                if (Design != null && !Ignore_Change)
                    Enable_Changed();
            }
        }

        public static readonly string Output_Key = "Output"; // DO NOT LOCALIZE!
        public string Output
        {
            get { return Get_Value<string>(Output_Key); }
            set
            {
                // The previous name is read before storing so that its Fixed mode can be released
                // afterwards.
                var old_output = Output;
                if (Set_Value(Output_Key, value) && Design != null)
                {
                    if (!Ignore_Change)
                    {
                        // The old output goes back to Free first. Passing false then fixes the new
                        // output without clearing existing N divider assignments.
                        OldSelectionCleanup(old_output);
                        SetZDBConfiguredOutput(false);
                    }
                }
            }
        }
        /// <summary>
        /// The last name in the part's output list. Check warns when Output differs from it.
        /// </summary>
        public string Recommended_Output
        { get { return Design.Part.Outputs.Names.Last(); } }
        public int Input_Index { get { return 3; } }
        public Si538xClockInputConfig Input
        {
            get { return Design.Config.Inputs[Input_Index]; }
        }
        public bool Is_Valid
        {
            get { return Check(false).Num_Errors == 0; }
        }
        public Si538xPLLConfig PLL
        {
            // A part with one available PLL uses PLL A; otherwise the PLL at index 1 is used.
            get { return Design.Meta.Num_PLLs_Avail == 1 ? Design.Config.PLLs[Si538xPLLID.A] : Design.Config.PLLs[1]; }
        }
        public int N_Divider_Index
        {
            // Pairs with the PLL choice: 0 for single-PLL parts, otherwise 1. This is read from
            // Master_Or_Actual rather than from Design.
            get { return Design.Master_Or_Actual.Meta.Num_PLLs_Avail == 1 ? 0 : 1; }
        }
        #endregion

        #region Event Handling
        void PLL_Input_Clock_Change(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the manual default input or the reference clock selection matter
            // here. Even these are acted on only while enabled, and then a frequency plan
            // recalculation is requested.
            if (e.PropertyName == Si538xInputClockSelect.Manual_Default_Input_Key
                || e.PropertyName == Si538xInputClockSelect.Reference_Clock_Select_Key)
            {
                if (Enable)
                {
                    Update_ZDB_Frequency();
                    Design.OnFreqPlanNeedsCalc("ZDB frequency has changed due to the new Input selected.");
                }
            }
        }

        /// <summary>
        /// Runs on every change to the input list; Update_ZDB_Frequency itself does nothing while
        /// disabled.
        /// </summary>
        void Input_Collection_Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Update_ZDB_Frequency();
        }
        #endregion

        #region Functionality
        /// <summary>
        /// Write this part of the design to the DUT
        /// </summary>
        /// <param name="edut">Connection to DUT</param>
        public void Write(Si538xEasyDUT edut)
        {
            edut.Debug("Si538xZDBConfig"); // DO NOT LOCALIZE!
            edut.Set_ZDB_Enable(Enable);
            if (Enable)
            {
                var ref_input = Design.Meta.Input_For_ZDB_Reference() as Si538xClockInputConfig;
                // Throws when the reference input is missing or is not a Si538xClockInputConfig.
                if (ref_input == null)
                    throw new Exception("Desing has not been successfully checked.");
                // Si5341 skips the reference clock selection; only the forced output enable is
                // written.
                if (Design.Arch_ID != Si538xArchID.Si5341)
                    edut.Set_ZDB_Ref_Clock((byte)ref_input.Index);
                edut.Set_Force_Output_Enable(Design.Meta.ZDB_Output.Index);
            }
        }

        /// <summary>
        /// Check for valid configuration
        /// </summary>
        /// <param name="ignore_incomplete_data_entry">Ignore Megahertz, Gigahertz, and Terahertz units and missing fields?</param>
        /// <returns>Any problems encountered</returns>
        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            if (Enable)
            {
                // A null reference is an error only on Si5341, and only when XA_XB is not in XTAL
                // mode. A port input is an error when its Port_Type is None.
                switch (Design.Meta.Input_For_ZDB_Reference())
                {
                    case null:
                        switch (Design.Arch_ID)
                        {
                            case Si538xArchID.Si5341:
                                {
                                    var config = Design.Config;
                                    var XA_XB = config.XA_XB; // so "config.XA_XB" doesn't appear again...
                                    if (XA_XB.Mode != Si538xXAXBConfig.ModeID.XTAL)
                                        result.Add_Error(PlanCalc.WillNotBeApplied, "Selected ZDB reference clock is not enabled."); // DO NOT LOCALIZE!
                                }
                                break;
                        }
                        break;
                    case ISi538xInputPortClock input:
                        switch (input.Port_Type)
                        {
                            case Si538xInputPortType.None:
                                result.Add_Error(PlanCalc.WillNotBeApplied, "Selected ZDB reference clock is not enabled."); // DO NOT LOCALIZE!
                                break;
                        }
                        break;
                }
            }

            // This lookup runs even when ZDB is disabled, so a name with no matching output is
            // always reported as an error.
            switch (Design.Config.Outputs[Output])
            {
                case null:
                    result.Add_Error(PlanCalc.WillNotBeApplied, "Selected ZDB output clock is not enabled."); // DO NOT LOCALIZE!
                    break;
                default:
                    if (Enable)
                    {
                        // For example, if the part's outputs end with a name other than Output, a
                        // warning is added with a footnote naming the recommended output.
                        if (Output != Recommended_Output)
                        {
                            var issue = result.Add_Warning(PlanCalc.WillBeApplied, "Selected ZDB output clock {0} is not the highest frequency output.", Output); // DO NOT LOCALIZE!
                            issue.Footnote = "It is recommended ZDB output clock " + Recommended_Output + " be used, or that " + Recommended_Output + " be given the highest output frequency."; // DO NOT LOCALIZE!
                        }
                    }
                    break;
            }
            if (Enable)
            {
                // The null-conditional lets designs without a DCO pass; the check looks only at
                // the first DCO divider.
                if (Design.Config.DCO?.Dividers[0].Enable == true)
                    result.Add_Error(PlanCalc.WillBeApplied, "DCO dividers are not available when ZDB is enabled.");
            }
            return result;
        }

        #endregion

        #region Implementation
        /// <summary>
        /// Attaches a design after parameterless construction and subscribes the event handlers.
        /// </summary>
        internal void Assign_Design(Si538xDesign design)
        {
            Design = design;
            Connect_Events();
        }

        /// <summary>
        /// Connect internal event-handler objects for special routing
        /// </summary>
        private void Connect_Events()
        {
            // Update when lists add new inputs
            {
                Design.Config.Inputs.Items.CollectionChanged += Input_Collection_Changed;
            }
            // Keep track of input selection
            {
                PLL.Input_Clock_Select.PropertyChanged += PLL_Input_Clock_Change;
            }
        }

        /// <summary>
        /// With true, every output on the ZDB N divider is released first, then the outputs on the
        /// ZDB supply are reassigned. For example, on a two-PLL part, outputs with N_Divider 1
        /// become null and are then set back to 1 if they are on the supply.
        /// </summary>
        private void SetZDBConfiguredOutput(bool NotifyClockListChanged)
        {
            if (NotifyClockListChanged)
            {
                foreach (var c in Design.Config.Outputs)
                    if (c.N_Divider == N_Divider_Index)
                        c.N_Divider = null;
            }

            if (Enable)
            {
                foreach (var output in Design.Meta.Outputs_On_ZDB_Supply)
                {
                    output.N_Divider = N_Divider_Index;
                }

                // The chosen output is held Fixed so that its frequency follows the reference
                // input.
                Design.Config.Outputs[Output].Mode = ClockConfigMode.Fixed;
                Update_ZDB_Frequency();
            }
            else
            {
                // When disabled, the chosen output returns to Free.
                OldSelectionCleanup(Output);
            }
        }

        private void OldSelectionCleanup(string selection)
        {
            var output = Design.Config.Outputs[selection];
            if (output != null)
                output.Mode = ClockConfigMode.Free;
        }

        /// <summary>
        /// Copies the reference input frequency to the ZDB input and to each output on the ZDB
        /// supply. Nothing changes when disabled or when no reference input exists.
        /// </summary>
        private void Update_ZDB_Frequency()
        {
            if (Enable)
            {
                var input = Design.Meta.Input_For_ZDB_Reference();
                if (input != null)
                {
                    Design.Meta.ZDB_Input.Frequency = input.Frequency;
                    foreach (var output in Design.Meta.Outputs_On_ZDB_Supply)
                    {
                        output.Frequency = input.Frequency;
                    }
                }
            }
        }

        internal void Enable_Changed()
        {
            // Designs that have a master design are left unchanged here.
            if (Design.Master_Design != null)
                return;
            if (Enable)
            {
                var input_clock_select = PLL.Input_Clock_Select;
                if (input_clock_select.Reference_Clock_Select == Si538xInputClockSelect.SelectMode.Automatic)
                    // ZDB was force mapped by the "Input_Clock_Select", revert it to "None" to let MapUnmap be based on the PLL.NetList which is based on "Manual Input"
                    input_clock_select.Reference_Clock_Select = Si538xInputClockSelect.SelectMode.None;

                // The ZDB input is fixed as a differential, non-gapped clock.
                Input.Mode = ClockConfigMode.Fixed;
                Input.Buffer_Mode = Si538xInputBufferMode.Differential;
                Input.Gapped_Clock = false;

                // XA_XB is replaced by the first assigned input whose index is at most 2. When
                // there is none, -1 is cast to the port ID.
                if (input_clock_select.Manual_Default_Input == Si538xInputPortID.XA_XB)
                {
                    var first_valid_port = Design.Meta.Assigned_Inputs(PLL.Index, false).FirstOrDefault(p => p.Index <= 2);
                    input_clock_select.Manual_Default_Input = (Si538xInputPortID)(first_valid_port?.Port_ID ?? (Si538xInputPortID)(-1));
                }
            }
            else
            {
                Input.Mode = ClockConfigMode.Free;
            }

            // Passing true clears stale divider assignments before reassigning them. The frequency
            // is then copied for the new state.
            SetZDBConfiguredOutput(true);
            Update_ZDB_Frequency();
        }
        #endregion


        /// <summary>
        /// Files of older versions (before 2.2.30) name no feedback output: the choice is cleared.
        /// </summary>
        internal void Feedback_Clock_Source_Undefined()
        {
            // Calls Set_Value directly, bypassing the Output setter, so no output mode cleanup or
            // reassignment happens.
            Set_Value(Output_Key, (string)null);
        }
    }
}
