using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using System.Linq;
using Com.ValmeRix.Timing.Device.IO;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    [Serializable, A.VT]
    public class Si5332Config : DesignConfig<Si5332Design, Si5332ClockInputConfigList, Si5332ClockOutputConfigList>
    {
        public static string Profiles_Key;
        public static readonly string Misc_Key = "Misc";

        public Si5332Config()
        {
        }

        public Si5332Config(Si5332Design design) : base(design)
        {
            // The design's Config is set before the child lists are built, in case their
            // constructors reach back through the design.
            design.Config = this;
            Inputs = new Si5332ClockInputConfigList(design);
            Outputs = new Si5332ClockOutputConfigList(design);
            Misc = new Si5332MiscConfig(design);
            Profiles = new Si5332DesignProfiles(design);
        }

        public Si5332MiscConfig Misc
        {
            get { return GetV<Si5332MiscConfig>(Misc_Key); }
            set { SetV(Misc_Key, value); }
        }
        
        public Si5332DesignProfiles Profiles
        {
            get { return GetV<Si5332DesignProfiles>("Profiles"); }
            set { SetV("Profiles", value); }
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();

            var design = Design;
            // A master design returns here after checking its profiles. The input, output and misc
            // checks and the buffer warning below run only for non-master designs.
            if (design.Is_Master)
            {
                result.Add(Profiles.Check(ignore_incomplete_data_entry));
                var pns = Profiles.Enabled().Count();
                if ( pns <= 0 && ! ignore_incomplete_data_entry)
                {
                    result.Add_Warning(PlanCalc.No, "No plans enabled for the design, so no plans will be calculated.");
                }

                Validate_Multiprofile_Settings(result, ignore_incomplete_data_entry);

                var plandrc = Collect_Profile_DRC_Results(1, DeviceTarget.Master);
                result.Add(plandrc);

                var errors = result.Num_Errors;

                // Overlap checks and the NVM fit check run only when earlier checks found no
                // errors and more than one profile is enabled. With a single profile the select
                // pins and map value do not matter.
                if (errors == 0 && pns > 1) // It's OK to overlap the number of GPIOS pins for profile select or change the multiprofile map value if there are not multiple plans enabled
                {
                    
                    var mp_result = Si5332ImportExportUtils.Evaluate_Multiprofile(Design, generate_settings_compare_table: false, ignore_max_nvm: false);
                    var works = mp_result.Fits_In_NVM;
                    if (!works)
                    {
                        // The same failure is only a warning while the unreleased feature switch
                        // is on. Otherwise it blocks the design.
                        if (Si5332Utils.Enable_Not_Released_Feature()) result.Add_Warning(PlanCalc.Global, Expected_Multiprofile_Failure_If_Auto_Write_Block_Protection_Enabled_Message);
                        else result.Add_Error(PlanCalc.Global, Expected_Multiprofile_Failure_If_Auto_Write_Block_Protection_Enabled_Message);
                    }
                }

                return result;
            }
            else
            {
                if (! ignore_incomplete_data_entry)
                {
                    if (Design.Is_Profile && Design.Profile.Enable)
                    {
                        // This skips the readiness test while the design is already evaluating
                        // plan-calculation readiness, so that evaluation does not call back into
                        // itself.
                        if (!Design.Is_Checking_For_Plan_Calc_Readiness)
                        {
                            if (! Design.Is_Ready_To_Calculate_Plan())
                            {
                                result.Add_Error(PlanCalc.Yes, "More information needed from the user before a plan of this profile is calculated.");
                            }
                        }
                    }
                }
            }

            result.Add(ignore_incomplete_data_entry, Inputs, Outputs, Misc);

            // This was a request to only show the warning message when the design is ready for the clock importer wizard (before that it generates false positives)
            if (ignore_incomplete_data_entry) return result;

            if (Inputs.Items.Any(_ => _.Input_Use == Si5332UseType.Buffer || _.Input_Use == Si5332UseType.Buffer_PLL))
            {
                if (Outputs.Items.All(_ => !_.Is_Buffered))
                {
                    result.Add_Warning(PlanCalc.No, "The buffer input connects to the Buffer typed outputs only.  If no outputs are assigned to buffer, this buffer input does not do anything.  The Clock Output Importer Wizard can help to assign inputs to outputs.");
                }
            }

            return result;
        }

        // The message the multiprofile check gives when the profiles do not fit in NVM: a
        // hidden text not in the code, so a blank placeholder.
        private static readonly string Expected_Multiprofile_Failure_If_Auto_Write_Block_Protection_Enabled_Message = string.Empty;

        /// <summary>The plan's name for Raise_Misc_Changed after a successful plan.</summary>
        internal void Refresh_After_Plan()
        {
            Raise_Misc_Changed();
        }

        internal void Raise_Misc_Changed()
        {
            // Raises a change under the Misc key, so the profile notification in OnPropertyChanged
            // also runs.
            OnPropertyChanged(Misc_Key);
        }

        private void Validate_Multiprofile_Settings(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            if (ignore_incomplete_data_entry) return;

            var pns = Design.Config.Profiles.Num_Profiles;
            // Each configured select GPIO must be assigned to an input pin's control function.
            // Otherwise the profile map cannot be decoded.
            for (var i = 0; i < Profiles.Num_Config_GPIOs; i++)
            {
                var sel = Si5332Utils.Get_Multiprofile_Sel_From_Index(i);
                var locator = Misc.Input_Pins.Items.FirstOrDefault(_ => _.Control_Function_Selection == sel);
                if (locator == null)
                {
                    // If you use profile_num = 8, then 3 pins are required.  SEL0 sets the LSB of the profile map.  If there are only 2 plans, then 0/1 should be decoded
                    // on SEL0.  So SEL0-1 needs to be defined.
                    // for profile_num = 8, xx_max = 2, which indicates SEL3 can be skipped, but SEL0-2 needs to be defined.
                    // for profile_num = 3 - 4, xx_max = 1, since only SEL0, SEL1 need to be defined.
                    // for profile_num = 5 - 8, xx_max = 2, because SEL2 needs to be defined

                    var fromtext =  pns == 2 ? "SEL0" : string.Format("SEL0-{0}", Math.Log(pns, 2) - 1);
                    // The text names the select pins the profile count needs. For 2 profiles it
                    // names only SEL0. For 8, log2(8) - 1 = 2 gives "SEL0-2". For 4 it gives
                    // "SEL0-1".
                    var reason = "With these profiles in the design, " + fromtext + " must be defined.";
                    result.Add_Error(PlanCalc.Global, reason);
                    // Only the first missing select pin is reported, because the message already
                    // names the whole required range.
                    return;
                }
            }
        }

        protected override IDesignProfiles Get_Profiles() { return Profiles; }

        public override void OnPropertyChanged(string property)
        {
            base.OnPropertyChanged(property);

            // Auto-updates are skipped while constructing or deserializing, so loaded values are
            // not overwritten. Profile designs are also skipped, so they never rewrite the PLL
            // source or select pins themselves.
            if (Design == null || Design.Is_Constructing_Or_Deserializing || Design.Is_Profile)
            {
                return;
            }

            if (property == Inputs_Key)
            {
                var pllsource = Misc.PLL_Source;
                var configinput = Inputs[pllsource];
                // The PLL source is reassigned when it is empty or names an input switched off. It
                // becomes the first synthesizer input able to drive the PLL, or empty if there is
                // none.
                if (string.IsNullOrEmpty(pllsource) || (configinput != null && configinput.Mode == ClockConfigMode.No))
                {
                    var input = Inputs.Items.FirstOrDefault(_ => _.Mode == ClockConfigMode.SyntheSizer && _.Can_Be_PLL_Source);
                    Misc.PLL_Source = input == null ? string.Empty : input.Name;
                }
            }
            else if (property == "Misc.regCLKIN_SEL")
            {
                // Changing the input selection either clears multiprofile data from profile
                // designs or re-derives the select pins, depending on whether multiprofile is now
                // enabled.
                if (!Enable_Multiprofile)
                {
                    Design.Clear_Multiprofile_From_Profile_Design();
                }
                else
                {
                    Design.Config.Misc.Input_Pins.Auto_Define_Profile_Select_Pins();
                }
                // Listeners for the PLL source are notified after either branch.
                Design.Notify_Changed("PLL Source");
            }
            // Changes to inputs, outputs or misc settings may alter what profiles inherit from the
            // master, so the profiles are told.
            if (property == Inputs_Key || property == Outputs_Key || property == Misc_Key)
            {
                Profiles.Note_Possible_Master_Config_Change();
            }
        }

    } // class
} // namespace
