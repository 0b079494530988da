/*
 * Holds one PLL's input clock selection settings and the device's monitor settings (LOS, OOF, LOL
 * and interrupt enables), checks them and writes them to the device through Si538xEasyDUT. Both
 * classes keep their values in the base class's keyed store, reached through the static key
 * strings. Before it writes or checks, the input selection fixes its mode from the inputs that are
 * currently usable. Si5341 parts take a reduced path: they have no per-PLL switch-mode write, no
 * OOF and no LOL. After loading from a file, Post_Deserialize has to run so that every child gets
 * the design again.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    [Serializable]
    public class Si538xInputClockSelect : Si538xNotifyPropertyChanged, IDesignCheck
    {
        /// <summary>
        /// None means no mode has been chosen yet; Check reports it as an error only when more than
        /// one input is usable.
        /// </summary>
        public enum SelectMode { None, ManualViaRegister, ManualViaPins, Automatic }

        public static readonly string Reference_Clock_Select_Key = "Reference_Clock_Select";
        public SelectMode Reference_Clock_Select { get { return GetValue<SelectMode>(Reference_Clock_Select_Key); } set { SetValue(Reference_Clock_Select_Key, value); } }

        public static readonly string Auto_Revert_Key = "Auto_Revert";
        public bool Auto_Revert { get { return GetValue<bool>(Auto_Revert_Key); } set { SetValue(Auto_Revert_Key, value); } }

        /// <summary>
        /// Reading this runs Check(false), which calls Set_Default_Select_Mode_When_N_Divider_Mode
        /// and so can change Reference_Clock_Select and Manual_Default_Input.
        /// </summary>
        public bool Is_Valid {  get { return Check(false).Num_Errors == 0; } }

        public bool Supports_Automatic_Mode
        {
            get
            {
                // True only when each assigned input supports LOS, the part supports automatic
                // switching, ZDB is absent or disabled, at most four inputs are assigned and none
                // has a Frequency_Double of exactly 1. For example, five assigned inputs give
                // false even if all the other tests pass.
                if (Design.Meta.Assigned_Inputs(PLL_Index, true).Count(X => !X.Supports_LOS) == 0)
                {
                    if (Design.Part.Automatic_Input_Switching)
                    {
                        if (Design.Config.ZDB == null || !Design.Config.ZDB.Enable)
                        {
                            if (Design.Meta.Assigned_Inputs(PLL_Index, true).Count() <= 4)
                            {
                                return !Design.Meta.Assigned_Inputs(PLL_Index, true).Any(X => X.Frequency_Double == 1);
                            }
                        }
                    }
                }
                return false;
            }
        }

        public static readonly string Manual_Default_Input_Key = "Manual_Default_Input";

        public Si538xInputPortID Manual_Default_Input
        {
            get { return GetValue<Si538xInputPortID>(Manual_Default_Input_Key); }
            set { bool changed = SetValue(Manual_Default_Input_Key, value); }
        }

        /// <summary>
        /// This is not serialized, so a loaded instance keeps -1 from the parameterless constructor
        /// until it is set.
        /// </summary>
        [XmlIgnore]
        public int PLL_Index { get; set; }

        private bool Supports_Input_Select_Pins { get { return Design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.PinBasedInputSelect, PLL_Index); } }

        public Si538xInputClockSelect() { PLL_Index = -1; }

        /// <summary>
        /// The starting mode is Automatic with revert if the part can switch automatically.
        /// Otherwise it is register select when the PLL has no select pins, or None when it has
        /// pins, which leaves the choice to the user.
        /// </summary>
        public Si538xInputClockSelect(Si538xDesign design, int pll_i) : base(design)
        {
            PLL_Index = pll_i;

            if (design.Part.Automatic_Input_Switching)
            {
                Reference_Clock_Select = SelectMode.Automatic;
                Auto_Revert = true;
            }
            else
            {
                if (!Supports_Input_Select_Pins)
                {
                    Reference_Clock_Select = SelectMode.ManualViaRegister;
                }
                else
                {
                    Reference_Clock_Select = SelectMode.None;
                }
            }
        }

        public override string ToString() { return string.Format("{0}, {1}", Reference_Clock_Select, Auto_Revert); }

        public void Write(int pll_i, Si538xEasyDUT edut)
        {
            // The defaulting step runs first, so the mode written matches the inputs assigned now
            // and not a stale choice.
            Set_Default_Select_Mode_When_N_Divider_Mode();

            SelectMode mode = Reference_Clock_Select;
            Si538xInputPortID default_input = Manual_Default_Input;

            // The PLL configuration comes from the pll_i argument and is used for the free-run
            // test and for the PLL name in errors.
            Si538xPLLConfig pll = Design.Config.PLLs[pll_i];

            Si538xEasyDUT.InputClockSwitchMode input_clock_switch_mode;
            switch (mode)
            {
                case SelectMode.Automatic:
                    input_clock_switch_mode = Auto_Revert ? 
                        Si538xEasyDUT.InputClockSwitchMode.AutomaticRevertive : 
                        Si538xEasyDUT.InputClockSwitchMode.AutomaticNonRevertive;
                    break;

                case SelectMode.ManualViaRegister:
                case SelectMode.ManualViaPins:
                    input_clock_switch_mode = Si538xEasyDUT.InputClockSwitchMode.Manual;
                    break;

                // An unset mode is accepted only when the PLL free-runs, and it is then written as
                // manual. Otherwise an exception is thrown, and it names the PLL only when the
                // part has more than one.
                case SelectMode.None:
                    if (pll.Free_Run_Enable)
                    {
                        input_clock_switch_mode = Si538xEasyDUT.InputClockSwitchMode.Manual;
                    }
                    else
                    {
                        if (Design.Part.Num_PLLs > 1)
                        {
                            throw new ApplicationException(string.Format("Could not determine input port select mode for {0} that is not in free-run mode", TimingUtils.PLL_Name(Design, pll_i, false)));
                        }
                        else
                        {
                            throw new ApplicationException("Could not determine input port select mode");
                        }
                    }
                    break;
                default:
                    throw new Exception("Unrecognized input port select mode");
            }

            // The per-PLL switch-mode register is written only on parts other than Si5341.
            if(Design.Arch_ID != Si538xArchID.Si5341)
            {
                // Applies to other than Si534x
                edut.Set_Input_Switch_Mode(pll_i, input_clock_switch_mode);
            }

            if (input_clock_switch_mode == Si538xEasyDUT.InputClockSwitchMode.Manual)
            {
                // The pin-or-register manual choice is written only for the PLL named "PLL1".
                // ManualViaRegister and a free-running None both map to Register here.
                if(pll.Name == "PLL1")
                {
                    var manual_select_mode = mode == SelectMode.ManualViaPins ? Si538xEasyDUT.ManualInputSelectMode.Pin : Si538xEasyDUT.ManualInputSelectMode.Register;
                    edut.Set_Input_Switch_Manual_Mode(manual_select_mode);
                }
            }

            // The default input is written in every mode, automatic ones included.
            edut.Set_Input_Manual_Select_Clock(pll_i, default_input);
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();

            // Checking applies the same defaulting as Write, so a check can change the stored mode
            // and default input.
            Set_Default_Select_Mode_When_N_Divider_Mode();

            if (Reference_Clock_Select == SelectMode.None)
            {
                if (Available_Inputs(true).Count() > 1 && !ignore_incomplete_data_entry)
                {
                    result.Add_Error(default(PlanCalc), "This parameter is required because there are multiple input clocks.");
                }
            }

            // Register select with several usable inputs needs a default input that is assigned to
            // this PLL. The error carries an empty message plus the PLL's user name.
            if (!ignore_incomplete_data_entry && Available_Inputs(true).Count() > 1 && Reference_Clock_Select == SelectMode.ManualViaRegister)
            {
                if (!Design.Meta.Is_Input_Port_Assigned(Manual_Default_Input, PLL_Index))
                {
                    result.Add_Error(default(PlanCalc), "", Design.Meta.PLL_User_Name(PLL_Index));
                }
            }
            return result;
        }

        /// <summary>
        /// With exactly one usable input, the mode is forced to register select and that input
        /// becomes the default, whatever was chosen before. With several inputs, the mode falls
        /// back to register select only when neither automatic switching nor select pins are
        /// available; otherwise the user's choice stays.
        /// </summary>
        private void Set_Default_Select_Mode_When_N_Divider_Mode()
        {
            var available_inputs = Available_Inputs(true);
            if(available_inputs.Count() == 1)
            {
                Reference_Clock_Select = SelectMode.ManualViaRegister;
                Manual_Default_Input = available_inputs.First().Port_ID;
                return;
            }

            if(!Supports_Automatic_Mode && !Supports_Input_Select_Pins)
            {
                Reference_Clock_Select = SelectMode.ManualViaRegister;
            }
        }

        /// <summary>
        /// On parts other than Si5341 these are the inputs assigned to this PLL. When
        /// has_assigned_frequency is true, inputs assigned to ZDB are dropped; when it is false,
        /// all are kept. Si5341 uses the device-wide input port list and ignores PLL_Index.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ISi538xInputPortClock> Available_Inputs(bool has_assigned_frequency)
        {
            if (Design.Arch_ID != Si538xArchID.Si5341)
            {
                return Design.Meta.Assigned_Inputs(PLL_Index, true).Where(x => !x.Is_Assigned_To_ZDB || !has_assigned_frequency);
            }
            else
            {
                return Design.Meta.Input_Ports(true, false, has_assigned_frequency);
            }
        }
    }

    [Serializable]
    public class Si538xMonitorConfig : Si538xNotifyPropertyChanged, IDesignCheck
    {
        public static readonly string LOS_Key = "LOS";
        public Si538xLOSConfig LOS { get { return GetValue<Si538xLOSConfig>(LOS_Key); } set { SetChildValue(LOS_Key, value); } }

        public static readonly string OOF_Key = "OOF";
        public Si538xOOFConfig OOF { get { return GetValue<Si538xOOFConfig>(OOF_Key); } set { SetChildValue(OOF_Key, value); } }

        public static readonly string LOL_Key = "LOLs";
        [XmlArrayItem(ElementName = "PLL", IsNullable = true)]
        public Si538xLOLConfigList LOL { get { return GetValue<Si538xLOLConfigList>(LOL_Key); } set { bool changed = SetChildValue(LOL_Key, value); } }

        public static readonly string INTR_Key = "Si538xINTREnables";
        public Si538xINTREnables INTR { get { return GetValue<Si538xINTREnables>(INTR_Key); } set { bool changed = SetChildValue(INTR_Key, value); } }

        public Si538xMonitorConfig() { }

        /// <summary>
        /// LOS and INTR are always created. OOF and LOL are created only on parts other than Si5341
        /// and stay null there.
        /// </summary>
        public Si538xMonitorConfig(Si538xDesign design) : base(design)
        {
            LOS = new Si538xLOSConfig(design);
            INTR = new Si538xINTREnables(design);

            if (design.Arch_ID != Si538xArchID.Si5341)
            {
                // Applies to other than Si534x
                // Si534x does not support LOL and OOF.
                OOF = new Si538xOOFConfig(design);
                LOL = new Si538xLOLConfigList(design);
            }
        }

        // After reading from a file: the design set again on the monitors, each LOL with its index.
        public override void Post_Deserialize(Si538xDesign design)
        {
            base.Post_Deserialize(design);
            LOS?.Post_Deserialize(design);
            INTR?.Set_Design(design);
            OOF?.Post_Deserialize(design);
            // Each LOL entry gets its position in the list as its index.
            if (LOL != null)
                for (int i = 0; i < LOL.Count; i++) LOL[i].Post_Deserialize(design, i);
        }

        /// <summary>
        /// The order is LOS, then OOF and LOL on parts other than Si5341, then the interrupt
        /// enables. OOF and LOL are skipped on Si5341 because they are null there.
        /// </summary>
        public void Write(Si538xEasyDUT edut)
        {
            LOS.Write(edut);
            if (Design.Arch_ID != Si538xArchID.Si5341)
            {
                // Not Si534x
                OOF.Write(edut);
                LOL.Write(edut);
            }
            INTR.Write(edut);
        }

        public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            // The interrupt enables are not part of this check.
            result.Add(ignore_incomplete_data_entry, LOL);
            result.Add(ignore_incomplete_data_entry, OOF);
            result.Add(ignore_incomplete_data_entry, LOS);
            return result;
        }

        /// <summary>
        /// Missing LOS and INTR objects are created anew, while existing ones get the call passed
        /// on to them. On Si5341, OOF and LOL are cleared. On other parts they are called directly,
        /// so they must already exist.
        /// </summary>
        internal void     Check_Master_Feature_Enables(Si538xDesign design)
        {
            if (Design.Arch_ID != Si538xArchID.Si5341)
            {
                // Not Si534x
                if(LOS == null)
                {
                    LOS = new Si538xLOSConfig(design);
                }
                else
                {
                    LOS.Check_Master_Feature_Enables(design);
                }
                OOF.Check_Master_Feature_Enables(design);
                LOL.Check_Master_Feature_Enables(design);
            }
            else
            {
                if(LOS == null)
                {
                    LOS = new Si538xLOSConfig(design);
                }
                else
                {
                    LOS.Check_Master_Feature_Enables(design);
                }
                // Si534x does not support OOF and LOL monitor.
                OOF = null;
                LOL = null;
            }

            if (INTR == null)
            {
                INTR = new Si538xINTREnables(design);
            }
            else
            {
                INTR.Check_Master_Feature_Enables(design);
            }
        }
    }
}
