/*
 * Holds the configuration of an Si533x design (input, output and misc sub-configs kept under keys
 * by the base class), writes it to a device handle, and validates it. Check first collects the
 * sub-configs' own results, then adds cross-field rules into the same result: the I2C address
 * against pin functions, per-part input and output rules, and each profile's lowest-jitter clock.
 */
using VTTAttribute = A.VTAttribute;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [Serializable]
    [VTT]
    public class Si533xConfig : DesignConfig<Si533xDesign, Si533xClockInputConfigList, Si533xClockOutputConfigList>
    {
        /// <summary>
        /// Leaves Inputs, Outputs and Misc unassigned; Write and Check dereference all three, so
        /// they must be set before either is called.
        /// </summary>
        public Si533xConfig() { }
        public Si533xConfig(Si533xDesign design)
            : base(design)
        {
            // Links the design back to this instance first, so code that reaches the outputs
            // through Design.Config, as check_profiles does, finds this config.
            Design.Config = this;

            Inputs = new Si533xClockInputConfigList(design);
            Outputs = new Si533xClockOutputConfigList(design);
            Misc = new Si533xMiscConfig(design);
        }

        public static readonly string Misc_Key = "Misc";
        /// <summary>
        /// Stored through the base class's keyed value store under Misc_Key rather than in a field.
        /// </summary>
        public Si533xMiscConfig Misc
        {
            get { return GetValue<Si533xMiscConfig>(Misc_Key); }
            set { SetValue(Misc_Key, value); }
        }

        /// <summary>
        /// Writes inputs, then outputs, then misc to the handle; no Check is run first, so invalid
        /// settings are written as they are.
        /// </summary>
        public void Write(Si533xEasyDUT edut)
        {
            Inputs.Write(edut);
            Outputs.Write(edut);
            Misc.Write(edut);
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();
            // The cross-field checks below add to this same result, after the sub-config entries.
            result.Add(ignore_incomplete_data_entry, Inputs, Outputs, Misc);

            check_I2C_LSB(result);
            check_xtal(result);
            check_profiles(result);

            return result;
        }

        /// <summary>
        /// Reads only the first profile's address. For example, 105 % 2 is 1, so a warning is added
        /// if any pin is assigned I2C_Lsb; 104 never warns.
        /// </summary>
        void check_I2C_LSB(DesignCheckResult Result)
        {
            //Address that is odd
            if (!(Misc.Profiles[0].Base_I2C_Address % 2 == 0))
            {
                if (Misc.Pins.Items.Any(x => x.Control_Function == Si533xPinControlledFunction.I2C_Lsb))
                {
                    var issue = Result.Add_Warning(PlanCalc.None, "The Base I2C address is odd while the I2C_Lsb bit is 1.");
                }
            }
        }

        void check_xtal(DesignCheckResult Result)
        {
            //Si53340/44
            if (Design.Part_ID == PartID.Si5334A || Design.Part_ID == PartID.Si5334B)
            {
                if (Inputs.Items.Any(x => x.Input_Pin == Si533xClockInputPin.IN4))
                {
                    // All is true on an empty pin list, so a design with no pins configured also
                    // gets this error.
                    if (Misc.Pins.Items.All(x => x.Control_Function != Si533xPinControlledFunction.FDBK))
                    {
                        Result.Add_Error(PlanCalc.None, "IN4 is selected to be the input clock source.  It requires the FDBK pin to be enabled.");
                    }
                }
                if (Inputs.Items.Any(x => x.Input_Pin == Si533xClockInputPin.IN3))
                {
                    if (Misc.Pins.Items.All(x => x.Control_Function != Si533xPinControlledFunction.CLKIN))
                    {
                        var issue = Result.Add_Error(PlanCalc.None, "IN3 is selected to be the input clock source.  It requires the CLKIN pin to be enabled.");
                    }
                }
            }
            if (Design.Part_ID == PartID.Si5334A || Design.Part_ID == PartID.Si5334B)
            {
                if (Misc.Pins.Items.Any(x => x.Control_Function == Si533xPinControlledFunction.OEB_All))
                {
                    if (Outputs.Items.Any(a => a.Mode == ClockConfigMode.LVCMOS))
                    {
                        Result.Add_Warning(PlanCalc.ClockBuilder, "When OEB_All is used, LVCMOS is not supported.  The OEB_n pins cannot disable LVCMOS outputs.");
                    }
                }
            }

            //Si53343/45
            if (Design.Part_ID == PartID.Si5334D)
            {
                // Unlike the A/B rule above, this warns for any LVCMOS output whether or not an
                // OEB_All pin is assigned.
                if (Outputs.Items.Any(a => a.Mode == ClockConfigMode.LVCMOS))
                {
                    var issue = Result.Add_Warning(PlanCalc.ClockBuilder, "When OEB_All is used, LVCMOS is not supported.  The OEB_n pins cannot disable LVCMOS outputs.");
                }
            }

            //Si53340 RESET
            if (Design.Part_ID == PartID.Si5334C)
            {
                // FirstOrDefault gives null when no pin has that index, which the null tests below
                // skip.
                Si533xPinConfig pin0 = Misc.Pins.FirstOrDefault(p => p.Index == 5);
                Si533xPinConfig pin1 = Misc.Pins.FirstOrDefault(p => p.Index == 6);

                if (pin0 != null && pin0.Control_Function == Si533xPinControlledFunction.Reset)
                {
                    Result.Add_Error(PlanCalc.None, "RESET function is not supported by pin 5 on the Si53340.");
                }

                if (pin1 != null && pin1.Control_Function == Si533xPinControlledFunction.Reset)
                {
                    Result.Add_Error(PlanCalc.None, "RESET function is not supported by pin 6 on the Si53340.");
                }
            }
        }

        void check_profiles(DesignCheckResult Result)
        {
            // With a single profile the profile suffix is dropped; with two or more, each message
            // ends with " (Profile:n)" using that profile's value.
            bool isHideNameErrors = Misc.Profiles.Count < 2;

            foreach (var profile in Misc.Profiles)
            {
                // Looked up by user name for every profile; a null result (no matching output)
                // adds no error.
                Si533xClockOutputConfig clockOut = Design.Config.Outputs.Find_By_User_Name(profile.Lowest_Jitter_Clock);

                if (profile.Enable_Lowest_Jitter)
                {
                    if (clockOut != null)
                    {
                        if (clockOut.Mode == ClockConfigMode.OFF)
                        {
                            Result.Add_Error(PlanCalc.NotApplicable, "The clock selected for lowest jitter is disabled.{0}", isHideNameErrors ? "" : string.Format(" (Profile:{0})", profile.Profile));
                        }
                    }
                }
            }
        }
    }
}
