/*
 * Derives flags, limits and output lists for a Si538x design from its part ID, architecture,
 * variant, die revision, grade and configuration, plus password-gated feature checks. The Si539x-P
 * unlock logic is a chain. Allow_Si539x_Unlock_Mode decides each mode from grade and part, and
 * Allow_Si539x_Unlock asks whether any mode is allowed. Show_Si539x_Unlock_Mode adds the current
 * selection and password checks, and Show_Si539x_Unlock asks whether any mode other than None
 * would be shown. The 1 Hz members narrow a per-part list of capable outputs to those on the FOD
 * divider and format their IDs as comma-separated text. Nothing here is stored: every member
 * recomputes from the current design each time it is read.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.DCOCalc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans;
using Com.ValmeRix.Timing.Device.Si538x.Inclusion;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO.Compile;
using Com.ValmeRix.Timing.Device.Si538x.IO.Export;
using Com.ValmeRix.Timing.Device.Si538x.IO.Export.ClockBuilder;
using Com.ValmeRix.Timing.Device.Si538x.IO.Export.Detail;
using Com.ValmeRix.Timing.Device.Si538x.IO.Export.Detail.Incremental;
using Com.ValmeRix.Timing.Device.Si538x.IO.Export.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO.Export.Summary;
using Com.ValmeRix.Timing.Device.Si538x.IO.Import;
using Com.ValmeRix.Timing.Device.Si538x.IO.Import.Detail;
using Com.ValmeRix.Timing.Device.Si538x.IO.Import.Detail.Valmerix;
using Com.ValmeRix.Timing.Device.Si538x.IO.Import.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using EnumerationHelper = Com.ValmeRix.Timing.Misc.EnumHelper;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    public partial class Si538xDesignMeta : DesignMeta<Si538xDesign, Si538xConfig, ISi538xRefOrInputConfig, Si538xClockOutputConfig, Si538xPLLID, DummyDesignProfiles> {

        /// <summary>
        /// Both conditions must hold: the part must support the feature, and Wireless_Unlock_Mode
        /// must be anything other than Off.
        /// </summary>
        public bool Enable_Advanced_Wireless => Part_Supports_Advanced_Wireless && (Design.Config.Wireless_Unlock_Mode != Si538xWirelessUnlockMode.Off);

        /// <summary>
        /// Constant bound returned regardless of part or configuration.
        /// </summary>
        public double Advanced_Wireless_Fin_Min => 80000.0;

        /// <summary>
        /// There are three outcomes. Parts without password-only DCO support never show the mode,
        /// and an unlocked feature always shows it. While still locked, it is shown only if the
        /// second DCO divider is already enabled, so a design already using that divider still
        /// shows the control.
        /// </summary>
        public bool Show_DSPLLB_DCO_MB_Mode {
            get {
                if (Supports_DSPLLB_DCO_Only_With_Password) {
                    if (!PasswordFeatures.Is_Unlocked(PasswordFeatures.Feature.DSPLLB_DCO_MB_Mode, PasswordScope.Internal)) {
                        return Config.DCO.Dividers[1].Enable;
                    } else {
                        return true;
                    }
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike Show_DSPLLB_DCO_MB_Mode, this ignores the password state: it reports whether
        /// divider index 1 is enabled, and false on parts without that support.
        /// </summary>
        public bool Is_DSPLLB_DCO_MB_Mode_Enabled => Supports_DSPLLB_DCO_Only_With_Password ? Design.Config.DCO.Dividers[1].Enable : false;
        

        /// <summary>
        /// Only four part IDs are handled; any other part throws NotSupportedException, so callers
        /// must check the part first.
        /// </summary>
        public string Independent_PLL_Names {
            get {
                switch (Design.Part.ID) {
                    case PartID.Si5347_Rev_C_Or_D_BOM_DCO_Mode:
                    case PartID.Si5347_Rev_C_Or_D:
                    case PartID.Si5348_Rev_C:
                        return "PLLE, PLLF";
                    case PartID.Si5349_Rev_C:
                        return "PLLB, PLLC";
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// True only when the grade is P-like and the unlock mode does not lift the restriction for
        /// this output. Example: under InputsAndDomain3, an output with Supply_Index 7 or more gets
        /// false, while one with Supply_Index 3 still gets true.
        /// </summary>
        public bool Enforce_P_Like_Output_Frequency_Restrictions(Si538xClockOutputConfig output) {
            if (!Is_P_Like_Grade) {
                return false;
            }
            if (Design.Config.Si539xP_Unlock_Mode == Si539xPUnlockMode.Everything) {
                return false;
            }
            if (Design.Config.Si539xP_Unlock_Mode == Si539xPUnlockMode.InputsAndDomain3) {
                if (output.Supply_Index >= 7) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stricter than the frequency check: only Everything lifts format restrictions, and
        /// InputsAndDomain3 keeps them for every output whatever its supply index.
        /// </summary>
        public bool Enforce_P_Like_Output_Format_Restrictions(Si538xClockOutputConfig output) {
            if (Is_P_Like_Grade) {
                if (Design.Config.Si539xP_Unlock_Mode != Si539xPUnlockMode.Everything) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The mode must first pass Allow_Si539x_Unlock_Mode, and the currently selected mode is
        /// then always shown. Otherwise None is shown whenever any mode is allowed, and the other
        /// two only when their password feature is unlocked at internal scope.
        /// </summary>
        public bool Show_Si539x_Unlock_Mode(Si539xPUnlockMode mode) {
            if (!Allow_Si539x_Unlock_Mode(mode)) {
                return false;
            }
            //make sure it is always shown if it is selected (shouldn't happen, we will prevent it)
            if (mode == Design.Config.Si539xP_Unlock_Mode) {
                return true;
            }
            //we know we allow it, it isn't selected, now decide if we want to show it
            switch (mode) {
                case Si539xPUnlockMode.None:
                    return Allow_Si539x_Unlock();  //one mode at a time when other mode is allowed
                case Si539xPUnlockMode.Everything:
                    return PasswordFeatures.Is_Unlocked(PasswordFeatures.Feature.Si539x_Unlock_Everything, PasswordScope.Internal);
                case Si539xPUnlockMode.InputsAndDomain3:
                    return PasswordFeatures.Is_Unlocked(PasswordFeatures.Feature.Si539x_Unlock_Inputs_And_Domain3, PasswordScope.Internal);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Check to see if Si539x Px unlock is available
        /// </summary>
        /// <returns></returns>
        public bool Show_Si539x_Unlock() {
            // Early exit; the loop alone would also end false, since Show_Si539x_Unlock_Mode
            // rejects every mode that Allow_Si539x_Unlock_Mode rejects.
            if (!this.Allow_Si539x_Unlock()) {
                return false;
            }
            foreach (Si539xPUnlockMode mode in EnumerationHelper.Get_Enum_Values<Si539xPUnlockMode>()) {
                // None is skipped because Show_Si539x_Unlock_Mode(None) is true whenever any mode
                // is allowed, which would make this true even with no password-unlocked mode.
                if (mode != Si539xPUnlockMode.None) {
                    if (Show_Si539x_Unlock_Mode(mode)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Check to see of a Px PLL unlock mode is selectable
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public bool Allow_Si539x_Unlock_Mode(Si539xPUnlockMode mode) {
            if (!this.Is_P_Like_Grade) { //exclude the G and K grades
                return false;
            }

            // None and Everything depend on the variant, while InputsAndDomain3 depends on the
            // exact part ID, so a design can pass one test and fail the other.
            switch (mode) {
                case Si539xPUnlockMode.None:
                case Si539xPUnlockMode.Everything:
                    return Design.Variant_ID == Si538xVariantID.Si5345;
                case Si539xPUnlockMode.InputsAndDomain3:
                    return Design.Part.ID == PartID.Si5346_Rev_B;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Check to see if overriding restrictions is allowed for Si539x-P
        /// </summary>
        /// <returns></returns>
        public bool Allow_Si539x_Unlock() {
            // Stops at the first allowed mode; on grades that are not P-like every mode is
            // rejected, so this returns false.
            foreach (Si539xPUnlockMode mode in EnumerationHelper.Get_Enum_Values<Si539xPUnlockMode>()) {
                if (Allow_Si539x_Unlock_Mode(mode)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lazy iterator: Config.Outputs is read only when enumerated, and results come in output
        /// order, not argument order. A domain number passed twice yields its outputs twice, and no
        /// arguments yield nothing.
        /// </summary>
        public IEnumerable<Si538xClockOutputConfig> Outputs_By_Domain(params int[] domain_numbers) {
            foreach (Si538xClockOutputConfig output in Config.Outputs) {
                foreach (int domain_number in domain_numbers) {
                    if (output.Supply_Index == domain_number) {
                        yield return output;
                    }
                }
            }
        }

        /// <summary>
        /// Return the supply domain of a PICAL output frequency. Returns -1 if not applicable,
        /// and domain 3 if the frequency is not listed in any domain.
        /// </summary>
        /// <param name="output_freq"></param>
        /// <returns></returns>
        public int PICAL_Domain(RationalFraction output_freq) {
            // -1 also covers P-like designs that have no fixed grade info.
            if (!Is_P_Like_Grade || Design.Part_Grade_Fixed_Info == null) {
                return -1;
            }
            // The first domain whose list contains the frequency wins, in the dictionary's
            // enumeration order; Contains compares using RationalFraction equality.
            foreach (KeyValuePair<int, RationalFraction[]> pair in Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL_By_Domain) {
                if (pair.Value.Contains(output_freq)) {
                    return pair.Key;
                }
            }
            /*if the system reaches here, then it means that the PICALs are in this parts order file (Si53XX-RM-PROG-ORDER-P HP.xls)
             * as Domain 3; we know that if the PICAL is not D1 or D2, its D3*/
            return 3;
        }

        public bool Supports_R_Equals_1 => Design.Part.Supports_R_Equals_1;

        /// <summary>
        /// True for the Si5341 and Si5345 architectures at die revision Si5341D or later, by enum
        /// ordering, excluding H and W parts.
        /// </summary>
        public bool Is_41_45_Extended_Frequency_Part {
            get {
                if (Design.Arch_ID == Si538xArchID.Si5341 ||
                    Design.Arch_ID == Si538xArchID.Si5345) {
                    if (Design.Die_Revision_For_Write >= Si538xDieRevision.Si5341D &&
                        !Is_H_Part && !Is_W_Part) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Is_Gen2_Mixed_PICAL_And_GAINCAL_Part {
            get {
                //Si5345 rev A parts were programmed such that for out0 and out1 (P1/P2) a PICAL needed to be configured
                //Si5345 rev B parts were programmed such that for outs 0-3 (P1-P4) a PICAL needed to be configured
                //Si5341 parts were the same as Si5345A
                if (Design.Gen >= Si538xGenerationID.Second) {
                    // H parts of these variants are excluded even on second generation or later.
                    if (Design.Variant_ID == Si538xVariantID.Si5345 || 
                        Design.Variant_ID == Si538xVariantID.Si5341) {
                        return !Is_H_Part;
                    }
                }
                return false;
            }
        }
        
        public bool Has_Configurable_Comms => true;

        public bool Is_Firmware_Based => Design.Part.Is_Firmware_Based;

        /// <summary>
        /// Returns true only if the 1 Hz input is supported and enabled.
        /// </summary>
        public bool Supports_1Hz_Input =>
            Design.Config.Si5388 != null && Design.Config.Si5388.Mode != Si5388ModeID.GM
                ? false
                : Design.FW1pps != null;

        /// <summary>
        /// Depends only on the architecture and is separate from the per-part list in
        /// One_Hertz_Capable_Outputs.
        /// </summary>
        public bool Supports_1Hz_Output => Design.Arch_ID == Si538xArchID.Si5348;

        /// <summary>
        /// A 1 Hz input means some PLL takes the dedicated 1 Hz source, while a 1 Hz output means
        /// some capable output uses the FOD divider.
        /// </summary>
        public bool Has_1Hz_Input => Design.Config.PLLs.Any(pll => pll.Source == Si538xPLLSourceID.Dedicated_1Hz);
        public bool Has_1Hz_Output => One_Hertz_Enabled_Outputs.Any();

        /// <summary>
        /// Picks fixed positions in Design.Config.Outputs for each part ID. Part IDs not listed
        /// yield an empty sequence, so Has_1Hz_Output is false for them.
        /// </summary>
        public IEnumerable<Si538xClockOutputConfig> One_Hertz_Capable_Outputs {
            get {
                switch (Design.Part.ID) {
                    case PartID.Si5348_Rev_A:
                        yield return Design.Config.Outputs[0];
                        yield return Design.Config.Outputs[1];
                        // Outputs 2 and 3 are added for a G part not producing silicon revision B
                        // or lower, or for a design below generation 2; otherwise Rev A gives only
                        // outputs 0 and 1.
                        if (((!Design.Produces_Silicon_Revision_B_Or_Lower()) && Design.Part.IsGPart()) || !Design.Is_Gen2_Or_Higher()) {
                            yield return Design.Config.Outputs[2];
                            yield return Design.Config.Outputs[3];
                        }
                        break;
                    case PartID.Si5348_Rev_B:
                        yield return Design.Config.Outputs[0];
                        yield return Design.Config.Outputs[1];
                        yield return Design.Config.Outputs[6];
                        break;
                    case PartID.Si5342_Rev_D:
                    case PartID.Si5344_Rev_D:
                        yield return Design.Config.Outputs[0];
                        yield return Design.Config.Outputs[1];
                        yield return Design.Config.Outputs[2];
                        yield return Design.Config.Outputs[3]; 
                        break;
                    case PartID.Si5349_Rev_C:
                        yield return Design.Config.Outputs[5];
                        yield return Design.Config.Outputs[6];
                        break;
                    case PartID.Si5347_Rev_C_Or_D_BOM_DCO_Mode:
                        yield return Design.Config.Outputs[4];
                        yield return Design.Config.Outputs[5];
                        break;
                    case PartID.Si5341_Rev_D:
                        yield return Design.Config.Outputs[4];
                        yield return Design.Config.Outputs[5];
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Recomputes the capable list on each enumeration; an output counts as enabled only when
        /// its divider is FOD.
        /// </summary>
        public IEnumerable<Si538xClockOutputConfig> One_Hertz_Enabled_Outputs => One_Hertz_Capable_Outputs.Where(it => it.Divider == Si538xDividerID.FOD);

        /// <summary>
        /// IDs go through Id_To_String and are joined with ", " in capable-list order.
        /// </summary>
        public string One_Hertz_Capable_Output_Names => One_Hertz_Capable_Outputs.Select(it => it.ID.Id_To_String()).Join_With(", ");

        public string One_Hertz_Enabled_Output_Names => One_Hertz_Enabled_Outputs.Select(it => it.ID.Id_To_String()).Join_With(", ");

        /// <summary>
        /// Independent of the capable list: Si5349 Rev B uses output 5, and the listed Si5348,
        /// Si5342 and Si5344 revisions use output 6. Every other part gives null, which callers
        /// must handle.
        /// </summary>
        public Si538xClockOutputConfig One_Hertz_Fanout_Output
        {
            get
            {
                switch (Design.Part_ID)
                {
                    case PartID.Si5349_Rev_B:
                        return Design.Config.Outputs[5];
                    case PartID.Si5348_Rev_B:
                    case PartID.Si5348_Rev_D:
                    case PartID.Si5342_Rev_D:
                    case PartID.Si5344_Rev_D:
                        return Design.Config.Outputs[6];
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// True when any input assigned to PLL pll_i is also assigned to another PLL whose source
        /// is not No_Connection. Other PLLs come from Assigned_PLLs(false). Example: if PLLs 0 and
        /// 1 both list input 2, calling this for either index returns true.
        /// </summary>
        public bool PLL_Shares_Input_With_Another_PLL(int pll_i) => Assigned_Inputs(pll_i, true).Any(it =>
            Assigned_PLLs(false).Any(other_pll => other_pll.Source != Si538xPLLSourceID.No_Connection && other_pll.Index != pll_i
                && Assigned_Inputs(other_pll.Index, true).Contains(it)));

        /// <summary>
        /// Runs the per-index check for each PLL from Assigned_PLLs(configurable_only). The inner
        /// check always compares against Assigned_PLLs(false), so the flag limits which PLLs are
        /// tested, not which ones they are compared with.
        /// </summary>
        public bool PLL_Shares_Input_With_Another_PLL(bool configurable_only) => Assigned_PLLs(configurable_only).Any(pll => PLL_Shares_Input_With_Another_PLL(pll.Index));

        /// <summary>
        /// Applies only when the device has the Rev B flag and the config asks to avoid it. Then
        /// any PLL from Assigned_PLLs(true) whose workload makes Workload_Uses_FractionalPM_Mode
        /// return null makes this true.
        /// </summary>
        public bool Frequency_On_The_Fly_Not_Supported_Due_To_FracPM_Workload {
            get {
                if (Design.Device_Has_RevB_Px_Mx_Bug && Design.Config.Misc.Avoid_RevB_Px_Mx_Bug) {
                    return Assigned_PLLs(true).Any(pll => Design.Workload_Uses_FractionalPM_Mode(pll.Workload) == null);
                }
                return false;
            }
        }
        
        /// <summary>
        /// Si5345-architecture H parts and any other architecture fall through to the empty string,
        /// which DCO_App_Note_URL treats as having no note.
        /// </summary>
        public String DCO_App_Note_Name {
            get {
                switch (Design.Arch_ID) {
                    case Si538xArchID.Si5341:
                        return "Si5341-42-44 DSPLLs";
                    case Si538xArchID.Si5345:
                        if (!Is_H_Part) {
                            return "Si5345-46-47-48-49 DSPLLs";
                        }
                        break;
                    case Si538xArchID.Si5347:
                        return "Si5347-49 DSPLLs";
                }
                return "";
            }
        }

        public string DCO_App_Note_URL {
            get {
                string name = DCO_App_Note_Name;
                if (!String.IsNullOrEmpty(name)) {
                    // The suffix is added before the lookup; for example, "Si5347-49 DSPLLs"
                    // becomes "Si5347-49 DSPLLs_DCO_Scheme".
                    return TimingUtils.App_Note_URL(name + "_DCO_Scheme");
                }
                return "";
            }
        }

        /// <summary>
        /// Maps each DCO scheme to the divider category of the same name; any other scheme throws a
        /// plain Exception.
        /// </summary>
        public Si538xDividerCategory DCO_Divider_Category {
            get {
                switch (DCO_Scheme) {
                    case Si538xDCOScheme.MOuter:
                        return Si538xDividerCategory.MOuter;
                    case Si538xDCOScheme.MInner:
                        return Si538xDividerCategory.MInner;
                    case Si538xDCOScheme.N:
                        return Si538xDividerCategory.N;
                    default:
                        throw new Exception("Unsupported Si538xDCOScheme in Si538xDesignMeta.DCO_Divider_Category");
                }
            }
        }

        /// <summary>
        /// Checked in priority order: variant Si5349, then variant Si5381, then the Si5348
        /// architecture by Die_Revision, then all others by Die_Revision_For_Write. Values are in
        /// Hz; for example, 718.5 * 1e6 gives 718,500,000.
        /// </summary>
        public double Max_Fout_Low_Frequency_No_Overrides {
            get {
                if (Design.Variant_ID == Si538xVariantID.Si5349) {
                    return 737.28 * 1e6;
                }
                if (Design.Variant_ID == Si538xVariantID.Si5381) {
                    return 735 * 1e6;
                }
                if (Design.Arch_ID == Si538xArchID.Si5348) {
                    if (Design.Die_Revision >= Si538xDieRevision.B1) {
                        return 718.5 * 1e6;
                    } else {
                        return 711.5 * 1e6;
                    }
                }
                if (Design.Die_Revision_For_Write >= Si538xDieRevision.B1) {
                    return 720 * 1e6;  //720MHz
                }
                return 712.5 * 1e6;
            }
        }
    }
}
