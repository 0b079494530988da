/*
 * Validates and writes the list of clock output configurations for a Si535x design. Check extends
 * the base check with a warning when no output is in the frequency plan and with pin-control
 * checks for Si5350 parts. Unless incomplete entry is ignored, it then limits how many distinct
 * output features the enabled outputs present on the chosen package may use. Is_Freqs_Valid adds
 * frequency-select validity to the base test. Write hands each item to the device wrapper in list
 * order, and Default builds new items bound to this list's design.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using NativeInterop;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    [Serializable]
    public partial class Si535xClockOutputConfigList : DesignClockOutputConfigList<Si535xClockOutputConfig, Si535xDesign>
    {
        public Si535xClockOutputConfigList() : base()
        {
        }
        public Si535xClockOutputConfigList(Si535xDesign design) : base(design)
        {
        }

        /// <summary>
        /// Pin-control checks run even when incomplete entry is ignored; the feature checks below
        /// run only after the early return is passed.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult ret = base.Check(ignore_incomplete_data_entry);
            if (Num_Included_In_Freq_Plan == 0 && !ignore_incomplete_data_entry)
            {
                // The empty-plan warning is filed under Design for parts that support in-system
                // programming and under Rules otherwise.
                DesignCheckCategory cat = Design.Part.Supports_In_System_Programming ? DesignCheckCategory.Design : DesignCheckCategory.Rules;
                ret.Add(cat, PlanCalc.CLOCK, TimingDeviceGlobals.No_Outputs_Warning);
            }
            
            Check_Pin_Controlled(0, ret);
            Check_Pin_Controlled(1, ret);

            if (ignore_incomplete_data_entry) return ret;

            Si535xPackageType package_type = Design.Config.Package_Type;
            // Only enabled outputs on the chosen package count: QFN_16 keeps indices 0 to 3,
            // MSOP_10 keeps 0 to 2, and DNE keeps every enabled output.
            Si535xClockOutputConfig[] clocks = Items.Where(item => ((item.Mode != ClockConfigMode.Disabled) &&   //  output is used
                                                            ((package_type == Si535xPackageType.DNE) ||
                                                             ((package_type == Si535xPackageType.QFN_16) && (item.Index < 4)) ||       //  QFN-16 set to < 4
                                                             ((package_type == Si535xPackageType.MSOP_10) && (item.Index < 3)))        //  MSOP-10 set to < 3
                                                            )).ToArray();
            ClockOutputFeature[] distinct_features = Si535xUtils.SelectOutputFeatures(clocks);
            if (Design.Part_Grade_Fixed == Si535xPartFamily.Si5351)
            {
                // Duplicates are removed before counting, so several outputs with the same feature
                // count once.
                distinct_features = distinct_features.Distinct().ToArray();
                int num_distinct_features = distinct_features.Count();
                if (num_distinct_features > 2)
                {
                    // The error names only the clocks flagged with neither PLLA nor PLLB.
                    string[] clock_names = clocks.Where(c => !c.Features.HasFlag(ClockOutputFeature.PLLA) && 
                                                             !c.Features.HasFlag(ClockOutputFeature.PLLB))
                                                             .Select(c => c.User_Name).ToArray();
                    ret.Add_Error(PlanCalc.CLOCK, ERROR_UsesThree + clock_names.ToCommaList() + NEWLINE);
                }
                else if (num_distinct_features == 2)
                {
                    // With exactly two features and one of them None, a note is added; for example
                    // {None, PLLA} gives "PLLA" with the input name of the None feature source.
                    // Any other second feature throws.
                    if (distinct_features.Contains(ClockOutputFeature.None))
                    {
                        string which_source = string.Empty;
                        string feature_name = string.Empty;
                        if (distinct_features.Contains(ClockOutputFeature.PLLA))
                        {
                            which_source = "PLLA";
                            feature_name = Design.Meta.Input_Name(Design.Config.None_Feature_Source);
                        }
                        else if (distinct_features.Contains(ClockOutputFeature.PLLB))
                        {
                            which_source = "PLLB";
                            feature_name = Design.Meta.Input_Name(Design.Config.Spread_Spectrum_Source);
                        }
                        else throw new Exception("Not implemented: CLOCK_Config.Check");
                        ret.Add_Note(WARNING + which_source + SecondConfiguration + feature_name);
                    }
                }

                // When every output uses the None feature, more than one enabled input is an
                // error.
                if ((num_distinct_features == 1) && distinct_features.Contains(ClockOutputFeature.None))
                {
                    if (Design.Config.Inputs.Items.Count(item => item.Is_Enabled) > 1)
                    {
                        DesignCheckIssue issue = ret.Add_Error(PlanCalc.CLOCK, ERROR_NoInputs);
                    }
                }

                // Spread spectrum being enabled requires at least one clock flagged PLLA.
                if (!clocks.Any(item => item.Features.HasFlag(ClockOutputFeature.PLLA)))
                {
                    if (Design.Meta.Is_SS_Enabled)
                    {
                        ret.Add_Error(PlanCalc.CLOCK, ERROR_NOCLK_SP);
                    }
                }

                // The VCXO feature being enabled requires at least one clock flagged PLLB.
                if (!clocks.Any(item => item.Features.HasFlag(ClockOutputFeature.PLLB)))
                {
                    if (Design.Config.Vcxo_Feature_Enabled)
                    {
                        DesignCheckIssue issue = ret.Add_Error(PlanCalc.CLOCK, ERROR_NOCLK_X);
                    }
                }
            }
            else
            {
                // Families other than Si5351 allow at most two distinct features; the error names
                // the clocks flagged with neither SpreadSpectrum nor VCXO.
                if (distinct_features.Distinct().Count() > 2)
                {
                    string[] clock_names = clocks.Where(c => !c.Features.HasFlag(ClockOutputFeature.SpreadSpectrum) &&
                                                             !c.Features.HasFlag(ClockOutputFeature.VCXO))
                                                             .Select(c => c.User_Name).ToArray();
                    DesignCheckIssue issue = ret.Add_Error(PlanCalc.CLOCK, "Too many distinct output features: " + clock_names.ToCommaList() + ".");
                }
            }

            return ret;
        }

        public override bool Is_Freqs_Valid
        {
            get 
            {
                if (!base.Is_Freqs_Valid)
                {
                    return false;
                }

                // Any item in frequency-select mode whose FS frequency is invalid and which takes
                // part in parent list checks makes the whole list invalid.
                return Items.Count(item => item.Is_Fsel && !item.Clock_Config_FS.Is_Freq_Valid && item.Include_In_Parent_List_Checks) == 0;
            }
        }

        public void Write(Si535xEasyDUT edut)
        {
            edut.Debug("Si535xClockOutputConfig_List.Write");

            // Each item writes its own settings through the same device wrapper, in list order.
            Items.ForEach(item => item.Write(edut));
        }

        /// <summary>
        /// Only Si5350 designs are checked. At most one error is added per pin, at the first
        /// supported output that requests a pin function the design has not enabled; which selects
        /// pin 0 or 1 and is passed with the error.
        /// </summary>
        private void Check_Pin_Controlled(int which, DesignCheckResult ret)
        {
            if (!Design.Is_5350)
            {
                return;
            }

            PinControlledFunction function = which == 0 ? PinControlledFunction.PIN_CONTROL_0 : PinControlledFunction.PIN_CONTROL_1;
            foreach (Si535xClockOutputConfig config in Items)
            {
                if (config.Pin_Controlled_Functions.HasFlag(function))
                {
                    if (!Design.Config.Pin_Controlled_Functions.HasFlag(function))
                    {
                        if (config.Is_Supported)
                        {
                            DesignCheckIssue issue = ret.Add_Error(PlanCalc.CLOCK, ERROR_PIN_CONTROLLED, which);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// New items take the list's design, their index and a clock name, so they share the same
        /// design as their siblings.
        /// </summary>
        protected override Si535xClockOutputConfig Default(int index, string clock_name)
        {
            return new Si535xClockOutputConfig(Design, index, clock_name);
        }
    }
}
