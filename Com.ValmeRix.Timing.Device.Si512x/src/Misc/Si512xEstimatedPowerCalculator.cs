/*
 * Estimates the supply current and power of an Si512x design from its selected frequency plan, for
 * one or two frequency-select profiles. Calculate is the entry point. It copies the supply
 * voltages, then asks Total_Power, Calculate_IDD and Calculate_IDDO for each profile. Those
 * methods pick the part's output pins, take each output pin's frequency from the plan's FS0 or FS1
 * set, and apply a fixed capacitive-load model. Core current also gets a quiescent term built from
 * the VCO frequency and a voltage-dependent offset. Every calculation except the voltage copy
 * needs design.Plan.Selected_Plan to be set.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.Misc {
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si512x.Data;
    using Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan;
    using Com.ValmeRix.Timing.Device.Si512x.IO;
    using Com.ValmeRix.Timing.Misc;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no state; each method reads only the design passed to it.
    /// </summary>
    public static class Si512xEstimatedPowerCalculator {
        public static Si512xEstimatedPower Calculate(Si512xDesign design) {
            Si512xEstimatedPower ret = new Si512xEstimatedPower(design);
            ret.VDD = design.Config.Misc.VDD;
            ret.VDDO = design.Config.Misc.VDDO;
            // Without a selected plan the result carries only the voltages, and the current and
            // power fields keep their defaults, because the helpers below dereference the plan.
            if (design.Plan.Selected_Plan == null)
                return ret;
            ret.Total_Power_Profile1 = Total_Power(design, FselProfile.Profile1);
            ret.IDD_Profile1 = Calculate_IDD(design, FselProfile.Profile1);
            ret.IDDO_Profile1 = Calculate_IDDO(design, FselProfile.Profile1);
            // Profile 2 uses the FS1 frequency set and is computed only when frequency select is
            // enabled; otherwise its IDD and IDDO fields stay at their defaults.
            if (design.Meta.Is_Freq_Select_Enabled) {
                ret.Total_Power_Profile2 = Total_Power(design, FselProfile.Profile2);
                ret.IDD_Profile2 = Calculate_IDD(design, FselProfile.Profile2);
                ret.IDDO_Profile2 = Calculate_IDDO(design, FselProfile.Profile2);
            }
            else
                ret.Total_Power_Profile2 = 0;
            // The reported total is the worse of the two profiles; with frequency select off,
            // Profile2 is 0, so a non-negative Profile1 power is taken.
            ret.Total_Power = System.Math.Max(ret.Total_Power_Profile1, ret.Total_Power_Profile2);
            return ret;
        }

        /// <summary>
        /// Power is IDD times VDD, plus IDDO times VDDO for Si5125 and Si5129, the only parts for
        /// which Calculate_IDDO can return something other than 0. Needs a selected plan.
        /// </summary>
        public static double Total_Power(Si512xDesign design, FselProfile profile) {
            double ret = 0;
            double IDD = Calculate_IDD(design, profile);
            ret += IDD * design.Config.Misc.VDD;
            if((design.Part_ID == PartID.Si5125) || (design.Part_ID == PartID.Si5129)) {
                double IDDO = Calculate_IDDO(design, profile);
                ret += IDDO * design.Config.Misc.VDDO;
            }
            return ret;
        }

        /// <summary>
        /// Profile1 reads the plan's FS0 frequencies and Profile2 its FS1 frequencies.
        /// </summary>
        public enum FselProfile {
            Profile1,
            Profile2
        }

        public static double Calculate_IDD(Si512xDesign design, FselProfile profile) {
            List<Si512xIOPin> Synth_Pads = new List<Si512xIOPin>();

            // Chooses the output pins powered from VDD: pins 4 and 6 on Si5125, 4 and 5 on Si5128
            // and Si5124, and pin 4 on every other part.
            switch (design.Part_ID) {
                case PartID.Si5125:
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(4));
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(6));
                    break;
                case PartID.Si5128:
                case PartID.Si5124:
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(4));
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(5));
                    break;
                default:
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(4));
                    break;
            }
            
            double IDD = 0;
                
            double VDD = design.Config.Misc.VDD;
            foreach (Si512xIOPin Pad in Synth_Pads) {
                // Pins not set as outputs add no dynamic current.
                if (Pad.Is_Output) {
                    //5pF per output load value
                    double Cload = 5e-12;
                    double efficiency_factor = 1.1;

                    double Pad_Frequency = Synth_Output_Frequency(design, Pad, profile);
                    // Dynamic current is load capacitance times voltage times frequency, scaled by
                    // 1.1; for example VDD 3.3 and a frequency of 1e8 give 5e-12 × 3.3 × 1.1 × 1e8
                    // = 0.001815.
                    double current = Cload * VDD * efficiency_factor * Pad_Frequency;
                    IDD += current;
                }
            }

            // The quiescent term is added even when no pin is an output.
            IDD += Iddq(design, profile);
            return IDD;
        }

        static double Iddq(Si512xDesign design, FselProfile profile) {
            // The quiescent estimate starts from the VCO frequency of the profile's frequency set;
            // the local variable reuses the method's name.
            RationalFraction Iddq = ((profile == FselProfile.Profile1) ? design.Plan.Selected_Plan.FS0.Fvco : design.Plan.Selected_Plan.FS1.Fvco);

            RationalFraction Vdd_Correction_Offset_mA = RationalFraction.Create(0);
            RationalFraction efficiency_factor_W_per_GHz = RationalFraction.Create(0);

            // VDD is compared exactly with 3.3, 2.5 and 1.8; any other value leaves both
            // coefficients at 0, so the method then returns 0.
            if (design.Config.Misc.VDD == 3.3) {
                Vdd_Correction_Offset_mA = RationalFraction.Create(0.9048);
                efficiency_factor_W_per_GHz = RationalFraction.Create(0.0162);
            }
            else if (design.Config.Misc.VDD == 2.5) {
                Vdd_Correction_Offset_mA = RationalFraction.Create(0.8933);
                efficiency_factor_W_per_GHz = RationalFraction.Create(0.015);
            }
            else if (design.Config.Misc.VDD == 1.8) {
                Vdd_Correction_Offset_mA = RationalFraction.Create(0.6523);
                efficiency_factor_W_per_GHz = RationalFraction.Create(0.0146);
            }
            
            // A missing VCO frequency counts as 0, which leaves only the voltage offset.
            if (Iddq == null)
                Iddq = RationalFraction.Create(0);

            // The offset is multiplied by 1000000 to put it on the same scale as the frequency
            // product before both pass through the two unit conversions and become a double.
            return (Iddq * efficiency_factor_W_per_GHz + Vdd_Correction_Offset_mA * 1000000).millions_to_unit_value().milliUnit_to_unit_value().asDouble();
        }

        static double Synth_Output_Frequency(Si512xDesign design, Si512xIOPin Pad, FselProfile profile) {
            // The frequency is looked up by pad number in the profile's frequency set; an output
            // absent from that set counts as 0.
            switch (Pad.Pad_Number) {
                case 2:
                    if (profile == FselProfile.Profile1) {
                        if (design.Plan.Selected_Plan.FS0.Output_Pad_2 != null)
                            return design.Plan.Selected_Plan.FS0.Output_Pad_2.Calculated_Frequency.asDouble();
                        else
                            return 0;
                    }
                    else {
                        if (design.Plan.Selected_Plan.FS1.Output_Pad_2 != null)
                            return design.Plan.Selected_Plan.FS1.Output_Pad_2.Calculated_Frequency.asDouble();
                        else
                            return 0;
                    }
                case 3:
                    if (profile == FselProfile.Profile1) {
                        if (design.Plan.Selected_Plan.FS0.Output_Pad_3 != null)
                            return design.Plan.Selected_Plan.FS0.Output_Pad_3.Calculated_Frequency.asDouble();
                        else
                            return 0;
                    }
                    else {
                        if (design.Plan.Selected_Plan.FS1.Output_Pad_3 != null)
                            return design.Plan.Selected_Plan.FS1.Output_Pad_3.Calculated_Frequency.asDouble();
                        else
                            return 0;
                    }
                case 9:
                    if (profile == FselProfile.Profile1) {
                        if (design.Plan.Selected_Plan.FS0.Output_Pad_9 != null)
                            return design.Plan.Selected_Plan.FS0.Output_Pad_9.Calculated_Frequency.asDouble();
                        else
                            return 0;
                    }
                    else {
                        if (design.Plan.Selected_Plan.FS1.Output_Pad_9 != null)
                            return design.Plan.Selected_Plan.FS1.Output_Pad_9.Calculated_Frequency.asDouble();
                        else
                            return 0;
                    }
                // Pad numbers other than 2, 3 and 9 throw, so every pin the callers choose must
                // map to one of these pads.
                default:
                    throw new System.InvalidOperationException($"Selected device should have an output pad number defined");
            }
        }

        /// <summary>
        /// Output-driver current drawn from VDDO: pin 7 on Si5125, pins 6 and 7 on Si5129, and 0
        /// for every other part, with no quiescent term.
        /// </summary>
        public static double Calculate_IDDO(Si512xDesign design, FselProfile profile) {
            List<Si512xIOPin> Synth_Pads = new List<Si512xIOPin>();

            switch (design.Part_ID) {
                case PartID.Si5125:
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(7));
                    break;
                case PartID.Si5129:
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(6));
                    Synth_Pads.Add(design.Config.IO_Pins.Find_By_Pin_Number(7));
                    break;
                default:
                    return 0;
            }

            double IDDO = 0;

            double VDDO = design.Config.Misc.VDDO;
            foreach (Si512xIOPin Pad in Synth_Pads) {
                if (Pad.Is_Output) {
                    //5pF per output load value
                    double Cload = 5e-12;
                    double efficiency_factor = 1.1;

                    double Pad_Frequency = Synth_Output_Frequency(design, Pad, profile);
                    // Same load model as Calculate_IDD, but at VDDO.
                    double current = Cload * VDDO * efficiency_factor * Pad_Frequency;
                    IDDO += current;
                }
            }

            return IDDO;
        }
    }
}
