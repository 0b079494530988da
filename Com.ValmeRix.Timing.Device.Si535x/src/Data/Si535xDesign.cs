/*
 * Defines the Si535x design object, which links part selection, clock configuration and the
 * frequency plan to register output for Si5350 and Si5351 parts. A design is built either from a
 * part ID or from an XML document. In the XML case the root element name picks the part, and the
 * input and output elements replace matching clock configs. After XML deserialization,
 * Perform_Post_Deserialize_Tasks re-links the child objects. Baseline builds NVM baseline settings
 * from the register map and branches on the shared Target property, which Write_All_Registers sets
 * and Do_Write_Config also reads. Write_All_Registers sends the exported register script to a
 * device and can read it back, while Do_Check runs a trial write into an offline device to report
 * fixregs exhaustion; ToString renders a plain-text plan summary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using NativeInterop;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using ScriptItemKind = A.RegisterScriptItem.ScriptCommandType;

// a Si535x "design" encloses everything from a requirements point of view.
// it includes outputs the user cares about, inputs, and some configuration settings
// it also includes some "meta" stuff like which EVB the part is soldered on and
// how it is hooked up
// finally, it includes the frequency plan, which can be saved in the XML to the design and not recalcuated later.
// we call the frequency plan's details the "plan" though, since this design is an IDesignDoc, it can be serialized to/from an XML stream.
// the registers are not serialized, since they can be reproduced from the plan and the rest of the input, so serializing them
// would just make the file bigger.
// also, later on, we may want to output different register values.  the dll client/web API user
// will be able to write different kinds of files like a .h or a .reg readable by the plugin (thus the need for full registers) but the part 1 design doc will stay the same.
//
// this is the top level object in this library.
namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    /// <summary>
    /// Binds the generic single-device design base to the Si535x config, meta, register map, plan,
    /// offline device and part types, and declares ICloneable.
    /// </summary>
    [Serializable]
    [DesignMarker]
    public class Si535xDesign: SingleDeviceDesignWithPlanAndNoPlannerOverrides<
                        Si535xPartFamilyService, 
                        Si535xDesign, 
                        Si535xConfig, 
                        Si535xDesignMeta, 
                        Si535xRegisterMap, 
                        Si535xRegmapRevision,
                        Si535xDeviceRevision, 
                        Si535xField, 
                        SimpleEstimatedPowerHelper, 
                        EstimatedPowerSet, 
                        Si535xFreqPlan, 
                        Si535xEasyDUT,    
                        Si535xPart, 
                        Si535xRegmapSetting, 
                        Si535xRegmapRegister>, ICloneable
    {
        /// <summary>
        /// Re-entrancy counter for Do_Check. It is 0 when no trial write is running and 1 while one
        /// runs, so a nested Do_Check call made in that time skips its own trial write.
        /// </summary>
        private int Check_Do_Write;


        /// <summary>
        /// Does no setup of its own. XmlSerializer can only create types that have a public
        /// parameterless constructor, and Perform_Post_Deserialize_Tasks rebuilds meta, the power
        /// helper and the links afterwards.
        /// </summary>
        public Si535xDesign()
        {
        }

        public Si535xDesign(PartID part_id)
          : base(part_id)
        {
          // The base constructor sets up the design for the part, and the plan summary is rebuilt
          // only after that so it reflects the resulting state.
          Recreate_Plan_Summary();
        }

        // we assume doc and xml stream are not null.
        // first read the part number, which is the same as the root element name
        public Si535xDesign( XmlDocument document) : 
                base( XmlHelper.RootPartNumber<PartID>(document, XmlTags.root_element_tag, HandlePartFromRootElementName))
        {
            // Every design loaded from XML gets this fixed I2C address before any input or output
            // element is applied.
            Config.I2C_Address = 0b1100000;

            // A throwaway config is parsed from each element only to learn its Input_Clock_Type.
            // Any existing input of that type is removed, and a second config parsed from the same
            // element is added. So at most one input per clock type remains, and if the XML
            // repeats a type, the last element wins.
            foreach (XmlElement element in document.SelectNodes(XmlTags.IC_input_root_path))
            {
                Si535xClockInputConfig ic = new Si535xClockInputConfig(this, element);
                Si535xClockInputConfig match = Config.Inputs.Items.FirstOrDefault(x => x.Input_Clock_Type == ic.Input_Clock_Type);       // there should only be one xtal, XO, or peripheral
                if (match != null)
                {
                    Config.Inputs.Remove(match);
                }
                Config.Inputs.Add(new Si535xClockInputConfig(this, element));
            }

            // On the A and B grades of both Si5350 and Si5351, the none-feature, spread spectrum
            // and VCXO sources all point at whatever config sits at Inputs[0] once the replacement
            // loop has finished. Other parts are left unchanged here.
            if (Part_ID == PartID.Si5350A || 
                Part_ID == PartID.Si5351A || 
                Part_ID == PartID.Si5350B || Part_ID == PartID.Si5351B)
            {
                Config.None_Feature_Source = Config.Inputs[0];
                Config.Spread_Spectrum_Source = Config.Inputs[0];
                Config.Vcxo_Source = Config.Inputs[0];
            }

            // Outputs are matched on Index the same way, so a repeated index keeps only its last
            // element, and indexes absent from the XML keep their existing configs.
            foreach (XmlElement element in document.SelectNodes(XmlTags.OC_clock_output_root_path))
            {
                Si535xClockOutputConfig oc = new Si535xClockOutputConfig(this, element);
                Si535xClockOutputConfig match = Config.Outputs.Items.FirstOrDefault(x => x.Index == oc.Index);       // there should only be one output at each index, or none.  easier structure to code against if we always had five
                if (match != null)
                {
                    Config.Outputs.Remove(match);
                }
                Config.Outputs.Add(new Si535xClockOutputConfig(this, element));
            }
        }

        /// <summary>
        /// Part data and the register map are not stored in the design; both are fetched from
        /// Si535xGlobals on each access, with Part looked up by Part_ID.
        /// </summary>
        public override Si535xPart Part { get { return Si535xGlobals.Parts[Part_ID]; } }
        /// <summary>
        /// True for the A, B and C grades of Si5350 and false for every Si5351. ToString, Do_Check,
        /// Include_Setting_In_Export and the pin table use it to split the two families.
        /// </summary>
        public bool Is_5350 { get { return Part_ID == PartID.Si5350A || Part_ID == PartID.Si5350B || Part_ID == PartID.Si5350C; } }
        public Package Form_Factor { get; set; }
        public override Si535xRegisterMap Reg_Map { get { return Si535xGlobals.Reg_Map; } }

        [XmlIgnore]     // override this so that when the file is saved, this is not saved, otherwise you can't switch between EVBs when reusing the same doc since you are not allowed to overwrite an existing EVB_ID.
        public override string Design_ID
        {
            // The getter needs Config to exist. The setter quietly drops any value assigned while
            // Config is still null.
            get
            {
                return Config.Misc.User_Scratch;
            }
            set
            {
                if (Config != null)
                {
                    Config.Misc.User_Scratch = value;
                }
            }
        }

        /// <summary>
        /// Planner availability depends only on whether the solver supports this Part_ID, not on
        /// the config.
        /// </summary>
        public override bool Has_Planner { get { return Si535xFreqPlanSolver.Is_Device_Supported(Part_ID); } }

        /// <summary>
        /// The die revision is B for every part. Create_Offline_DUT passes it to the offline device
        /// when no live device is used.
        /// </summary>
        [XmlIgnore]
        public Si535xDieRevision Die_Revision { get { return Si535xDieRevision.B; } }

        public override Si535xDeviceRevision Default_Device_Revision { get { return Si535xDeviceRevision.B; } }

        // by revision, just have file version matter
        public override int Current_Version { get { return 1; } }

        /// <summary>
        /// Joins the ungraded name, the grade (the sample grade when OPN_Grade is null or empty),
        /// the device revision and the package text with hyphens. A null Device_Revision gives an
        /// empty segment, because Nullable ToString returns an empty string.
        /// </summary>
        public override string Part_Name_Web { get { return Part_Name_Ungraded + (string.IsNullOrEmpty(OPN_Grade) ? OPN_Sample_Grade : OPN_Grade) + "-" + Device_Revision.ToString() + "-" + Part_Package_And_Temp; } }

        public override string OPN_Web_Part_Num 
        { 
            get 
            {
                // For QFN_16 the web OPN is built here without the revision segment; for example,
                // grade "A" gives the ungraded name followed by "A-QFN16". Every other package
                // uses the base result.
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    string graded = string.IsNullOrEmpty(OPN_Grade) ? OPN_Sample_Grade : OPN_Grade;
                    return Part_Name_Ungraded + graded + "-" + Part_Package_And_Temp;
                }

                return base.OPN_Web_Part_Num;
            } 
        }

        public override string OPN_Short
        {
            get
            {
                // For QFN_16 the short OPN is built from four parts: the graded name; the
                // revision, or "x" when Device_Revision has no value; OPN_ID, or "QFN" when it is
                // empty; and then "-QFN16". Other packages use the base.
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    string str = string.IsNullOrEmpty(OPN_ID) ? "QFN" : OPN_ID;
                    return Part_Name_Graded + (Device_Revision.HasValue ? Device_Revision.ToString() : "x") + str + "-" + Part_Package_And_Temp;
                }

                return base.OPN_Short;
            }
        }

        /// <summary>
        /// The price-reference name is computed entirely by Si535xGlobals from this design.
        /// </summary>
        public override string Part_Name_Price_Ref_Material { get { return Si535xGlobals.Get_Part_Name_Price_Ref_Material(this); } }

        public override string Part_Grade_Fixed
        {
            get
            {
                // The grade is the last character of the PartID enum name; for example, Si5351B
                // gives "B", which Clock_PropertyChanged compares against.
                string str = Part_ID.ToString();
                return str.Substring(str.Length - 1);
            }
        }

        public override string Part_Package_And_Temp
        {
            get
            {
                // Only QFN_20, QFN_16 and MSOP_10 map to text. Any other Si535xPackageType throws,
                // and that exception reaches every name built from this property.
                if (Config.Package_Type == Si535xPackageType.QFN_20)
                {
                    return "QFN20";
                }
                else if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    return "QFN16";
                }
                else if (Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    return "MSOP10";
                }
                
                throw new Exception("Package and temp unknown");
            }
        }

        public override bool Include_NVM_Type_Column_In_Setting_Dumps
        {
            get
            {
                return true;
            }
        }

        protected override int Latest_Freq_Plan_Algo_Version { get { return Si535xFreqPlanSolver.Version; } }

        protected override int Latest_Baseline_Version_Number()
        {
            // The baseline version comes from the global production table for this part and the
            // revision used for writing, not from the XML.
            return Si535xGlobals.Latest_Production_Baseline_ID(Part_ID, Device_Revision_For_Write);
        }

        protected override BaselineScheme Baseline_Method
        {
            get
            {
                return BaselineScheme.Completely_Embed_Driver;
            }
        }

        // there is no baseline in the xml - we jus tuse the fact that the registers are in the xml and don't read a baseline from the xml
        // we calculate the baseline or read it from the device
        public override DUTBaseline Baseline()
        {
            // The baseline starts empty at version 1 and gets one entry per kept NVM-backed
            // setting. Settings that are not NVM backed get no entry at all.
            DUTBaseline baseline = new DUTBaseline();
            baseline.Settings = new DUTSettingsDictionary();
            baseline.Version = 1;

            // A setting is dropped if any one of its registers falls outside the kept window,
            // which covers addresses 2 and 15 to 172 plus 181, 183, 184, 185 and 187. For example,
            // registers at 2, 15, 172 and 183 pass, while a single register at 14 or 180 excludes
            // the whole setting.
            foreach (Si535xRegmapSetting setting in Reg_Map.Settings)
            {
                // settings living in registers outside the NVM baseline are skipped
                if (setting.Registers.Any(r => (r.Addr < 15 && r.Addr != 2) || (r.Addr > 172 && !new uint[] { 181, 183, 184, 185, 187 }.Contains(r.Addr))))
                {
                    continue;
                }

                if (setting.Is_NVM_Backed)
                {
                    // The value starts at 0, and the checks below run one after another, each
                    // later match overwriting an earlier one. For example, a setting whose name
                    // contains "MASK" and also matches SMBTO_MASK first gets 0x3 and ends at 0x1.
                    ulong value = 0;

                    // in 535x this is a mask.  no masking in PD versions
                    if (setting.Name.ToUpper().Contains("MASK"))
                    {
                        value = 0x3;
                    }

                    if (setting.Name == Si535xFieldName.GetSetting(Si535xField.SMBTO_MASK))
                    {
                        value = 0x1;
                    }
                    if (setting.Name == Si535xFieldName.GetSetting(Si535xField.ECCERROR_MASK))
                    {
                        value = 0x1;
                    }

                    // Each of these three fields is set to 1 in the baseline.
                    if (setting.Name == Si535xFieldName.GetSetting(Si535xField.DRV_FANOUT_EN) || 
                        setting.Name == Si535xFieldName.GetSetting(Si535xField.XO_XOTODRV) || 
                        setting.Name == Si535xFieldName.GetSetting(Si535xField.FDIV_FANOUT_EN))      // VCXO / IP1 Route to FOD not routable since  differential aux out
                    {
                        value = 0x1;
                    }

                    if (setting.Name ==Si535xFieldName.GetSetting(Si535xField.PLLAB_KV2I))
                    {
                        value = 0b11;
                    }

                    if (setting.Name == Si535xFieldName.GetSetting(Si535xField.PLLA_CL) || setting.Name == Si535xFieldName.GetSetting(Si535xField.PLLB_CL))
                    {
                        value = 0b10;     // default PLL x loop capacitance
                    }

                    // The two PICAL fields get 0 and the two SLEWCAL fields get 12; both checks
                    // come after the MASK test, so they win over it.
                    if (setting.Name == Si535xFieldName.GetSetting(Si535xField.ID_PICALA) || setting.Name == Si535xFieldName.GetSetting(Si535xField.ID_PICALB))
                    {
                        value = 0;
                    }

                    if (setting.Name == Si535xFieldName.GetSetting(Si535xField.ID_SLEWCALA) || setting.Name == Si535xFieldName.GetSetting(Si535xField.ID_SLEWCALB))
                    {
                        value = 12;
                    }

                    // With a RAM-only target, CADC_SHUTDOWN is left out of the baseline entirely
                    // rather than written with a value.
                    if (Target == DeviceTarget.Registers_Ram_Only)
                    {
                        if (setting.Name == Si535xFieldName.GetSetting(Si535xField.CADC_SHUTDOWN))
                        {
                            continue;
                        }
                    }

                    // For every other target, CADC_SHUTDOWN is 1 on Si5350A, Si5350C, Si5351A and
                    // Si5351C and 0 on the B grades.
                    if (Target != DeviceTarget.Registers_Ram_Only)
                    {
                        if (Part_ID == PartID.Si5350A || Part_ID == PartID.Si5350C || Part_ID == PartID.Si5351A || Part_ID == PartID.Si5351C)
                        {
                            if (setting.Name == Si535xFieldName.GetSetting(Si535xField.CADC_SHUTDOWN))
                            {
                                value = 1;
                            }
                        }
                        else
                        {
                            if (setting.Name == Si535xFieldName.GetSetting(Si535xField.CADC_SHUTDOWN))
                            {
                                value = 0;
                            }
                        }

                        
                    }

                    baseline.Settings[setting.Name] = value;
                }
            }

            // Output mux entries are added only for targets other than RAM-only, after the loop,
            // so they replace any mux value the loop may have stored.
            if (Target != DeviceTarget.Registers_Ram_Only)
            {
                Setup_Output_Driver_MSOP_Package(baseline);
            }

            return baseline;
        }



        // Si535x specific
        public static Si535xDesign Base_Part(PartID part_id, bool define_one_input_and_one_output)
        {
            // Builds through the part-ID constructor. When requested, Inputs[0] and Outputs[0] are
            // set to free-running mode with the frequency string "10m", which relies on the
            // constructor having created at least one input and one output.
            Si535xDesign p = new Si535xDesign(part_id);

            if (define_one_input_and_one_output)
            {
                Si535xClockInputConfig input = p.Config.Inputs[0];
                input.Mode = ClockConfigMode.Free_Running_Xtal_or_Oscillator;
                input.Frequency_User = "10m";

                Si535xClockOutputConfig output = p.Config.Outputs[0];
                output.Mode = ClockConfigMode.Free_Running_Xtal_or_Oscillator;
                output.Frequency_User = "10m";
            }

            return p;
        }

        public override void Export_For_PTE(string outfile)
        {
            Si535xImportExportUtils.Export_To_PTE(this, outfile);
        }

        public override IOfflineDUT Create_Offline_DUT(IDUT dut)
        {
            // With no device or an offline one, the offline device is built from the part ID, the
            // fixed die revision and the package. Otherwise it is seeded from the live device, and
            // the cast throws InvalidCastException if that device is not a Si535xDUT.
            if (dut == null || dut.Is_Offline)
            {
                return new Si535xEasyDUT(Part_ID, Die_Revision, Config.Package_Type);
            }
            else
            {
                return new Si535xEasyDUT(Part_ID, (Si535xDUT)dut, Config.Package_Type);
            }
        }

        // for undo
        public override string ToPlanRelatedString()
        {
            // Only the input and output collections are rendered; other Config members do not
            // appear in this string.
            IReportWriter builder = new IReportWriter();
            builder.Add("Inputs\n{0}", Config.Inputs);
            builder.Add("Inputs\n{0}", Config.Outputs);
            return builder.ToString();
        }

        public override string ToString()
        {
            // Every line is written as a "//" comment, inputs first and then outputs. An output
            // whose Is_Supported is false produces no line at all, while a supported output left
            // out of the plan still gets a line.
            IReportWriter builder = new IReportWriter();

            builder.Add("// Frequency Plan\n");
            foreach (Si535xClockInputConfig input in Config.Inputs)
            {
                if (input.Include_In_Freq_Plan)
                {
                    builder.Add("// Frequency of Input {0}: {1}", input.Name, Format_Freq(input));

                    if (input.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                    {
                        builder.Add("// \t\tUser input: {0}{1}", "", input.Frequency_User);
                    }
                }
                else
                {
                    builder.Add("// Input {0} not included in frequency plan.", input.Name);
                }
            }
            builder.Add();

            builder.Add("// Output Plan Summary\n");
            foreach (Si535xClockOutputConfig output in Config.Outputs)
            {
                if (output.Is_Supported)
                {
                    if (output.Include_In_Freq_Plan)
                    {
                        // For frequency-select outputs, both the plan frequency and the frequency
                        // of Clock_Config_FS are printed, each with its user expression when that
                        // differs from the fraction.
                        if (output.Is_Fsel)
                        {
                            builder.Add("// Frequency Select Output at Index {0}", output.Name);
                            builder.Add("// \t\tFixed-point representation: {0}{1}", "", Format_Freq(output));
                            if (output.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            {
                                builder.Add("// \t\tUser input: {0}{1}", "", output.Frequency_User);
                            }
                            builder.Add("// \t\tFixed-point representation without URFD: {0}{1}", "", Format_Freq(output.Clock_Config_FS));
                            if (output.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            {
                                builder.Add("// \t\tUser input: {0}{1}", "", output.Clock_Config_FS.Frequency_User);
                            }
                        }
                        else
                        {
                            builder.Add("// Frequency of Input {0}: {1}", output.Name, Format_Freq(output));
                            if (output.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
                            {
                                builder.Add("// \t\tUser input: {0}{1}", "", output.Frequency_User);
                            }
                        }

                        // "Active" is printed only for free-running mode; every other mode appears
                        // as "Disabled".
                        builder.Add("// \t\t{0}, {1} {2}", output.Mode == ClockConfigMode.Free_Running_Xtal_or_Oscillator ? "Active" : "Disabled", "drive strength", output.Drive_Strength);
                        builder.Add("// \t\tphase delay of {0}", output.Phase_Delay.Delay_Time_Actual_Formatted);
                    }
                    else
                    {
                        builder.Add("// Input {0} not included in frequency plan.", output.Name);
                    }
                }
            }

            // The pin mapping, and the OE truth table when Meta.Is_OE_Enabled is set, are added
            // only for Si5350 parts, each framed by blank lines.
            if (Is_5350)
            {
                builder.Add();
                Dump_Device_Pin_Mapping(builder);
                builder.Add();
            }

            if (Is_5350)
            {
                if (Meta.Is_OE_Enabled)
                {
                    builder.Add();
                    Dump_OE_Table(builder);
                    builder.Add();
                }
            }

            return builder.ToString();
        }

        public override bool Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api)
        {
            // A design may be written to a device reporting the same part, or to one reporting
            // Si5351A when the design is any Si5350 grade or Si5351B/C. For example, a Si5350C
            // design on a Si5351A is accepted, while a Si5351A design on a device reporting
            // Si5351B is rejected.
            if (Part.ID == api.Part_ID_Or_Fallback)
            {
                return true;
            }

            if (api.Part_ID_Or_Fallback == PartID.Si5351A)
            {
                return Part.ID == PartID.Si5351B || Part.ID == PartID.Si5351C ||
                    Part.ID == PartID.Si5350A || Part.ID == PartID.Si5350B ||
                    Part.ID == PartID.Si5350C;
            }

            return false;
        }

        // NVM is different between 535x and PD DUTs
        public override string Export_Registers_Dump(ExportRegistersPrefs prefs)
        {
            // In script mode the caller's prefs supply only the header, config-load and
            // baseline-patch flags. Mode, internal settings, the full-write target and the hex
            // address format are fixed here.
            ExportRegistersOptions opts = new ExportRegistersOptions
            {
                Mode = ExportRegistersModeID.Registers,
                Include_Internal = true,
                Target = DeviceTarget.Registers_Full_Write,
                Include_Config_Load_Writes = prefs.Include_Config_Load_Writes,
                Include_Header = prefs.Include_Header,
                Always_Include_Internal_Baseline_Patch_Writes = prefs.Include_Pre_Production_Baseline_Patch,
                Address_Format = AddressFormat.Hex           // hex without the 0x, otherwise createxolog fails since registers are prefixed with 0x and it won't parse that
            };

            // Script output is passed through RemoveNID; every other mode goes to the base with
            // the caller's prefs unchanged.
            if (prefs.Mode == ExportRegistersMode.Script)
            {
                return RemoveNID(base.Export_Registers_Dump(opts));
            }
            else
            {
                return base.Export_Registers_Dump(prefs);
            }
        }

        // remove NIDs, there are sometimes at the end of a register line
        // HexFormatTests gives a good list of what written lines look like
        private string RemoveNID(string text)
        {
            // Every "WriteNVM" becomes "Write", and then each "//NID" marker and its digits is cut
            // out. For example, "WriteNVM 10 4F //NID7" becomes "Write 10 4F ", keeping the space
            // that preceded the marker.
            text = text.Replace("WriteNVM", "Write");
            text = System.Text.RegularExpressions.Regex.Replace(text, @"//NID\d*", "");
            return text;
        }

        // fire regardless of prop change source
        // if a child node changes an output setting, that plan is now
        // in a calculated state
        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps a property name to a recalculation reason; output-side keys, input-side keys
            // and the N/source keys each pass their own message. Pdn_Source and Vcxo_Source also
            // request recalculation, and names not listed are ignored.
            if (e.PropertyName == ClockFrequency.Frequency_Key ||
                e.PropertyName == ClockConfig.Phase_Delay_Key ||
                e.PropertyName == ClockConfig.Drive_Strength_Key ||
                e.PropertyName == ClockConfig.Spread_Setting_Key ||
                e.PropertyName == ClockConfig.Frequency_Select_Key)
            {
                OnFreqPlanNeedsCalc("Output Frequency Changed");
            }
            else if (
                e.PropertyName == ClockFrequency.Frequency_Pfd_Target_Loop_Bw_Key ||
                e.PropertyName == ClockFrequency.Frequency_Pfd_Target_Key ||
                e.PropertyName == ClockConfig.Mode_Key ||
                e.PropertyName == ClockFrequency.Frequency_Xtal_Fractional_Pull_Key)
            {
                OnFreqPlanNeedsCalc("Input Clock Frequency/Mode Changed");
            }
            else if (e.PropertyName == ClockFrequency.Frequency_N_Key ||
                e.PropertyName == Si535xConfig.None_Feature_Source_Key ||
                e.PropertyName == Si535xConfig.Spread_Spectrum_Source_Key)
            {
                OnFreqPlanNeedsCalc("N denominator changed");
            }
            else if (e.PropertyName == Si535xConfig.Pdn_Source_Key)
            {
                OnFreqPlanNeedsCalc("NO TO DO YET");
            }
            else if (e.PropertyName == Si535xConfig.Vcxo_Source_Key)
            {
                OnFreqPlanNeedsCalc("NO TO DO YET");
            }
        }

        protected override void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The base handling runs first; the extra step below applies only when the sender is
            // an input config.
            base.Clock_PropertyChanged(sender, args);

            // these settings belong to the preferred input mux behind the scenes in the planner
            if (sender is Si535xClockInputConfig)
            {
                if (args.PropertyName == ClockConfig.Mode_Key)
                {
                    // On grade B parts, after an input's mode changes, a sole free-running input
                    // becomes both the spread spectrum and none-feature source. With zero or
                    // several free-running inputs, the sources stay as they were.
                    if (Part_Grade_Fixed == "B")
                    {
                        Si535xClockInputConfig[] ics = Config.Inputs.Items.Where(x => x.Mode == ClockConfigMode.Free_Running_Xtal_or_Oscillator).ToArray();
                        if (ics.Length == 1)
                        {
                            Config.Spread_Spectrum_Source = ics[0];
                            Config.None_Feature_Source = ics[0];
                        }
                    }
                }
            }

            
        }

        void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast throws InvalidCastException if this handler receives events from anything
            // other than an output config.
            Si535xClockOutputConfig m = (Si535xClockOutputConfig)sender;

            if (e.PropertyName == ClockFrequency.Frequency_Key)
            {
                OnFreqPlanNeedsCalc(Formatter.Format("Frequency changed by user {0}", m.Name));
            }
            else if (e.PropertyName == ClockConfig.Mode_Key)
            {
                OnFreqPlanNeedsCalc(Formatter.Format("Mode changed by user {0}", m.Name));
            }
            else if (e.PropertyName == ClockConfig.Pin_Controlled_Functions_Key)
            {
                // A pin function change requests a recalculation only when Frequency_Select_0 or
                // Frequency_Select_1 is added or removed, found by comparing
                // Previous_Pin_Controlled_Functions with the current list. Changing only OE
                // functions triggers nothing, and adding both select bits at once triggers two
                // calls.
                if (m.Previous_Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_0))
                {
                    if (!m.Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_0))
                    {
                        OnFreqPlanNeedsCalc(Formatter.Format("Frequency select bit 0 removed from output {0}", m.Name));
                    }
                }

                if (m.Previous_Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_1))
                {
                    if (!m.Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_1))
                    {
                        OnFreqPlanNeedsCalc(Formatter.Format("Frequency select bit 0 removed from output {0}", m.Name));
                    }
                }

                if (!m.Previous_Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_0))
                {
                    if (m.Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_0))
                    {
                        OnFreqPlanNeedsCalc(Formatter.Format("Frequency select bit 0 removed from output {0}", m.Name));
                    }
                }

                if (!m.Previous_Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_1))
                {
                    if (m.Pin_Controlled_Functions.Contains(PinControlledFunction.Frequency_Select_1))
                    {
                        OnFreqPlanNeedsCalc(Formatter.Format("Frequency select bit 0 removed from output {0}", m.Name));
                    }
                }
            }
        }

        public override void After_DUT_Write(IDUTEVBDeviceAPI api)
        {
            // Every device write is followed by a soft reset through the API's DUT.
            api.DUT.Soft_Reset();
        }

        protected override void Write_All_Registers(IDUT dut, DeviceTarget target, DUTWriteValidationMode validation_mode)
        {
            // Batch logging opens here and is closed in the finally block, so it ends even when a
            // write or readback throws.
            TimingLogger.OnStartBatchProcess(LogSource.DUT_Specific, dut.USB, false, "Performing Si535x DUT Write");
            try
            {
                DUTRegisterExportOptions opts = new DUTRegisterExportOptions
                {
                    Target = target,
                    Settings_Order = DUTSettingOrder.Adhere_To_Usage,
                    Include_Internal = true,
                    Mode=ExportRegistersModeID.Registers,
                    Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer=false,
                    Include_Config_Load_Writes= true,
                    DUT = dut
                };

                // Target is stored on the design before the options are adjusted and the export is
                // built, since Baseline and Do_Write_Config branch on it. It is not restored
                // afterwards.
                Target = target;
                Adjust_Write_Design_Export_Options(dut, opts);
                DUTRegistersAndSettingsExport export = Export_Registers_And_Settings(opts);

                TimingLogger.OnProgressBarStart(LogSource.DUT_Specific, dut.USB, 0, export.Register_Script.Count, "Writing Registers...");
                int i = 0;
                foreach (var item in export.Register_Script)
                {
                    // Script items below address 15 are skipped unless the address is 2, 3, 4, 9,
                    // 10, 11, 12 or 13. Items at 0, 1, 5 to 8 and 14 are never sent, while every
                    // item at 15 or above is sent.
                    if (item.Address < 15)
                    {
                        if (!new uint[] { 2, 3, 4, 9, 10, 11, 12, 13 }.Contains(item.Address))      // these are write only masks and we don't have an NVM baseline so we'll lose the values burned into the non volatile masks after we write this
                        {
                            continue;
                        }
                    }

                    // Only items that are actually sent are counted, and the progress text is
                    // updated on every fifth sent item when it is a Write, for example at counts
                    // 5, 10 and 15.
                    ++i;

                    if (i % 5 == 0 && item.Kind == ScriptItemKind.Write)
                    {
                        TimingLogger.OnProgressBarUpdate(dut.USB, i, Formatter.Format("Writing Si5350 Data Rate Register High byte {0}", item.Address));
                    }

                    dut.Process_Register_Script_Item(item);
                }

                // Full readback reads every exported setting by name and throws
                // ValidationException at the first mismatch, naming the setting and both values.
                // Progress updates at indexes 0, 5, 10 and so on.
                if (validation_mode == DUTWriteValidationMode.FullReadback)
                {
                    TimingLogger.OnProgressBarStart(LogSource.DUT_Specific, dut.USB, 0, export.Settings.Count, "Verifying Registers...");
                    for (int j = 0; j < export.Settings.Count; j++)
                    {
                        DUTSetting setting = export.Settings[j];

                        ulong value = dut.Read_Setting(setting.Name);
                        if (value != setting.Value)
                        {
                            throw new ValidationException("Read back of register {0} failed, wrote {1} but read back {2}", setting.Customer_Or_Engineering_Name, setting.Value, value);
                        }

                        if (j % 5 == 0)
                        {
                            TimingLogger.OnProgressBarUpdate(dut.USB, j, "Write Register {0}");
                        }
                    }
                }
                else if (validation_mode == DUTWriteValidationMode.Spot_Check)
                {
                    // The step is Count / 10 in integer math, but never less than 1. With fewer
                    // than 10 settings every setting is checked. At 25 settings the step is 2,
                    // which checks indexes 0, 2, 4 and so
                    // on.
                    for (int j = 0; j < export.Settings.Count; j += Math.Max(1, export.Settings.Count / 10))
                    {
                        DUTSetting setting = export.Settings[j];

                        // A spot-check mismatch throws a plain Exception that does not name the
                        // setting.
                        ulong value = dut.Read_Setting(setting.Name);
                        if (value != setting.Value)
                        {
                            throw new Exception("Spot check of DUT write failed");
                        }
                    }
                }
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(dut.USB);
            }
        }

        public override IFreqPlanSolver Create_Freq_Plan_Solver()
        {
            return Si535xFreqPlanSolver.Create_Solver(this);
        }

        protected override DesignCheckResult Do_Check(bool ignore_incomplete_data_entry, bool ignore_plan_state)
        {
            // The base checks run first; the trial write below only adds errors or warnings to
            // their result.
            DesignCheckResult result = base.Do_Check(ignore_incomplete_data_entry, ignore_plan_state);

            // The trial write goes into a new offline device with fixregs on and a
            // burn-NVM-and-registers target, so an OutOfFixregsException from that write can be
            // turned into a check result.
            Si535xEasyDUT edut = new Si535xEasyDUT(Part_ID, Config.Package_Type);

            DesignWriteOptions opts = new DesignWriteOptions { Target = DeviceTarget.Burn_NVM_And_Registers };

            edut.Use_Fixregs = true;
            if (Plan != null)
            {
                // The trial runs only when a plan exists, the design is ready to calculate, and no
                // trial is already running.
                if (Is_Ready_To_Calculate_Plan() &&
                    Check_Do_Write == 0)            // kill recursion possibility for those parts that require fixregs=false 
                {
                    Check_Do_Write += 1;      
                     
                    try
                    {
                        // Target is saved here and put back in the finally block, so whatever the
                        // trial write leaves in Target does not last beyond the check.
                        DeviceTarget t = Target;
                        try
                        {
                            Write(edut, opts);
                        }
                        finally
                        {
                            Target = t;
                        }
                    }
                    catch (OutOfFixregsException)
                    {
                        // On Si5350 parts, fixregs exhaustion is always an error. On other parts
                        // it is an error only when Target is Burn_NVM_And_Registers and a warning
                        // otherwise.
                        if (Is_5350)
                        {
                            string m = "Troubleshooting conflict for {0} {1} too many CMOS only outputs to fit simultaneously with this frequency plan.";
                            result.Add_Error(PlanCalc.Legality, m);
                        }
                        else
                        {
                            string m = "Troubleshooting conflict for {0} {1} Too many hard page writes, this case is not supported with baseline revision 0.2 while a burn writer is also in the system - need a baseline revision update to support this case.";
                            if (Target == DeviceTarget.Burn_NVM_And_Registers)
                            {
                                result.Add_Error(PlanCalc.Legality, m);
                            }
                            else
                            {
                                result.Add_Warning(PlanCalc.Legality, m);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                    // Every other exception from the trial write is swallowed, so this decrement
                    // is reached after either catch path and the result gets no entry for such
                    // failures.
                    --Check_Do_Write;
                }
            }

            return result;
        }

        protected override void Do_Write_Config(Si535xEasyDUT edut)
        {
            // Fixregs are used only for the burn target. The writes then go into the same offline
            // device in a fixed order: config, misc, inputs, outputs.
            edut.Use_Fixregs = Target == DeviceTarget.Burn_NVM_And_Registers;
            Config.Write(edut);    // in the runtime/test software environment, fixregs = false
            Config.Misc.Write(edut);
            Config.Inputs.Write(edut);
            Config.Outputs.Write(edut);
        }

        protected override void Do_Write_Plan(Si535xEasyDUT edut)
        {
            Plan.Write(edut);
        }

        protected override void Do_Write_Plan_Related_Only(Si535xEasyDUT edut)
        {
            // A plan-related-only write performs the full plan write; this device has no narrower
            // path.
            Do_Write_Plan(edut);
        }

        protected override void Construct_New_Design()
        {
            // Meta and the power helper are recreated first, and then a fresh Config bound to this
            // design replaces any previous one.
            Recreate_Meta_And_Power_Helper();

            Config = new Si535xConfig(this);
        }

        protected override void Perform_Post_Deserialize_Tasks()
        {
            // After deserialization the children are re-attached in order. Config gets this design
            // as owner; then inputs, outputs and Config itself run their post-deserialize steps.
            // The plan does the same when one was saved, and the plan summary is rebuilt last from
            // that state.
            Recreate_Meta_And_Power_Helper();

            Config.Design = this;
            Config.Inputs.Post_Deserialize(this);
            Config.Outputs.Post_Deserialize(this);
            Config.Post_Deserialize(this);

            if (Plan != null)
            {
                Plan.Post_Deserialize(this);
            }
            

            Recreate_Plan_Summary();
        }

        private void Recreate_Meta_And_Power_Helper()
        {
            Meta = new Si535xDesignMeta(this);
            // Power estimation is turned off for this family through the no-support helper.
            Power_Helper = SimpleEstimatedPowerHelper.No_Support(this);
        }

        protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive()
        {
            string part_id = Part_ID.ToString();

            // The resource name is the archive prefix, the PartID name and "_Driver_Source.zip";
            // for example, Si5351A yields the prefix followed by "Si5351A_Driver_Source.zip", read
            // from this assembly.
            return AppHelpers.GetResourceStream(Assembly.GetExecutingAssembly(), XmlTags.embedded_archive_prefix + part_id + @"_Driver_Source.zip");
        }

        private static PartID HandlePartFromRootElementName(string partNumber)
        {
            // The fallback part is returned when the root name is null or empty or the pattern
            // does not match. When the pattern matches but the captured group is not an exact
            // PartID name, Enum.TryParse sets part to the enum's default value; the parse is
            // case-sensitive even though the match ignores case.
            PartID part = PartID.FromStringBug110860;
            if (!String.IsNullOrEmpty(partNumber))
            {
                Match m = Regex.Match(partNumber, XmlTags.part_name_token, RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    Enum.TryParse(m.Groups[XmlTags.part_name_token_offset].Value, out part);
                }
            }

            return part;
        }

        private void Dump_Device_Pin_Mapping(IReportWriter builder)
        {
            builder.Add("//Pin Function Table\n");
            int pin = 0;
            // Pins are numbered from 0, and printing stops once pin passes last_pin, so at most
            // last_pin + 1 entries appear. For example, Si5350A in MSOP_10 prints pins 0 and 1,
            // while any other part in MSOP_10 prints only pin 0.
            int last_pin = Si535xGlobals.Pin_Count[Part_ID];
            if (Part_ID == PartID.Si5350A && Config.Package_Type == Si535xPackageType.MSOP_10)
            {
                last_pin = 1;
            }
            else if (Config.Package_Type == Si535xPackageType.MSOP_10)
            {
                last_pin = 0;
            }

            // A Pin_Function_List shorter than the pin count simply ends the table sooner.
            foreach (PinControlledFunction function in Config.Pin_Function_List)
            {
                builder.Add("//Pin {0}: {1}", pin, Si535xUIStrings.Get_Pin_Function_Name(function));
                pin++;
                if (pin > last_pin)
                {
                    break;
                }
            }
        }

        // like this: { "A0", "B0", "A1", "B1", "A2", "B2", "A3", "B3" },
        private void Dump_OE_Table(IReportWriter builder)
        {
            builder.Add("//OE Table\n");
            builder.Add();
            int i;
            int num_bits = 3;
            // With num_bits 3 the table has 2^3 = 8 rows, one per combination of the three OE
            // pins. Each row is a dictionary keyed by object, so pin functions, int bit indexes
            // and output configs share one map.
            int OE_Truth_Table_size = (int)Math.Pow(2, num_bits);
            List<Dictionary<object, bool>> OE_Truth_Table = new List<Dictionary<object, bool>>(OE_Truth_Table_size);
            for (i = 0; i < OE_Truth_Table_size; i++)
            {
                OE_Truth_Table.Insert(i, new Dictionary<object, bool>());
                OE_Truth_Table[i].Add(PinControlledFunction.Output_Enable_0, false);
                OE_Truth_Table[i].Add(PinControlledFunction.Output_Enable_1, false);
                OE_Truth_Table[i].Add(PinControlledFunction.Output_Enable_2, false);
            }

            int bit;
            bool forced_value;
            // Each bit's column starts false and flips every 2^(3 - bit) / 2 rows, so key 0 flips
            // every 4 rows, key 1 every 2 rows and key 2 every row. Row 5 therefore holds true,
            // false, true, the binary digits of 5 from key 0 down. These int keys are separate
            // entries beside the enum keys seeded above.
            for (bit = 0; bit < num_bits; bit++)
            {
                forced_value = true;
                for (i = 0; i < OE_Truth_Table_size; i++)
                {
                    if (i % (int)(Math.Pow(2, num_bits - bit) / 2) == 0)
                    {
                        forced_value = !forced_value;
                    }
                    OE_Truth_Table[i][bit] = forced_value;
                }
            }

            //output in bit order
            foreach (Si535xClockOutputConfig c in Config.Outputs.Items.OrderBy(d => d.Index))
            {
                // Each output not in None mode gets one entry per row, keyed by the config itself
                // and computed from int keys 0, 1 and 2, with outputs visited in Index order.
                if (c.Mode != ClockConfigMode.None)
                {
                    for (i = 0; i < OE_Truth_Table_size; i++)
                    {
                        OE_Truth_Table[i].Add(c, Check_OEState(OE_Truth_Table[i][0], OE_Truth_Table[i][1], OE_Truth_Table[i][2], c));
                    }
                }
            }

            // A pin counts as bound when the design-level Pin_Controlled_Functions contains its OE
            // function. Unbound pins lose their enum entries and their header column, while the
            // int keys stay in place.
            bool OE_While_Low = Config.Pin_Controlled_Functions.Contains(PinControlledFunction.Output_Enable_0);
            bool OE_While_Mid = Config.Pin_Controlled_Functions.Contains(PinControlledFunction.Output_Enable_1);
            bool OE_While_High = Config.Pin_Controlled_Functions.Contains(PinControlledFunction.Output_Enable_2);

            //remove input bits from table
            if (!OE_While_Low)
            {
                OE_Truth_Table.ForEach(x => x.Remove(PinControlledFunction.Output_Enable_0));
            }
            if (!OE_While_Mid)
            {
                OE_Truth_Table.ForEach(x => x.Remove(PinControlledFunction.Output_Enable_1));
            }
            if (!OE_While_High)
            {
                OE_Truth_Table.ForEach(x => x.Remove(PinControlledFunction.Output_Enable_2));
            }

            // table header
            String header = String.Empty;
            String truth_lines = String.Empty;
            if (OE_While_Low)
            {
                header += "OE0".PadLeft(5) + " ";
                truth_lines += Formatter.Repeat("-", 5) + " ";
            }
            if (OE_While_Mid)
            {
                header += "OE1".PadLeft(5) + " ";
                truth_lines += Formatter.Repeat("-", 5) + " ";
            }
            if (OE_While_High)
            {
                header += "OE2".PadLeft(5) + " ";
                truth_lines += Formatter.Repeat("-", 5) + " ";
            }
            // The "||" divider separates the 5-wide pin columns from the 8-wide output columns,
            // matching the PadLeft widths used for the rows.
            header += "||";
            truth_lines += "||";
            foreach (Si535xClockOutputConfig c in Config.Outputs)
            {
                if (c.Mode != ClockConfigMode.None)
                {
                    if (c.Is_Supported)
                    {
                        // Output headers read "CLK" plus Index, right-aligned in 8 characters.
                        // Only outputs not in None mode and marked supported get a column, in the
                        // same order the rows use.
                        header += Formatter.Format("{0,8}", "CLK" + c.Index.ToString()) + " ";
                        truth_lines += Formatter.Repeat("-", 8) + " ";
                    }
                }
            }
            builder.Add(header);
            builder.Add(truth_lines);

            // print table
            HashSet<String> pattern_all = new HashSet<String>();
            // A row is printed only for the first occurrence of its pattern of bound-pin values.
            // With only OE1 bound, that column reads False, False, True, True and so on, so rows 0
            // and 2 print. With no OE pin bound, the pattern is empty for every row and only row 0
            // prints.
            for (i = 0; i < OE_Truth_Table_size; i++)
            {
                truth_lines = String.Empty;
                String pattern = string.Empty;
                int col = 0;
                // col is set to each printed pin's own int key, so the OE0, OE1 and OE2 columns
                // print keys 0, 1 and 2 whichever pins are bound.
                if (OE_While_Low)
                {

                    truth_lines += Pin_Voltage(OE_Truth_Table[i][col]).PadLeft(5) + " ";
                    // The pattern joins the bool ToString texts, for example "TrueFalse", so it
                    // distinguishes rows only by the bound pins.
                    pattern += OE_Truth_Table[i][col++].ToString();
                }
                if (OE_While_Mid)
                {
                    col = 1;
                    truth_lines += Pin_Voltage(OE_Truth_Table[i][col]).PadLeft(5) + " ";
                    pattern += OE_Truth_Table[i][col++].ToString();
                }
                if (OE_While_High)
                {
                    col = 2;
                    truth_lines += Pin_Voltage(OE_Truth_Table[i][col]).PadLeft(5) + " ";
                    pattern += OE_Truth_Table[i][col++].ToString();
                }
                truth_lines += "||";

                //find repeats
                if (!pattern_all.Contains(pattern))
                {
                    pattern_all.Add(pattern);

                    foreach (Si535xClockOutputConfig c in Config.Outputs)
                    {
                        if (c.Mode != ClockConfigMode.None)
                        {
                            if (c.Is_Supported)
                            {
                                // Each output cell reads the entry keyed by the config object,
                                // using the same filter as the header so the cells line up under
                                // their columns.
                                truth_lines += Active_State(OE_Truth_Table[i][c]).PadLeft(8) + " ";
                            }
                        }
                    }
                    builder.Add(truth_lines);
                }
            }
        }

        private string Active_State( bool OEState)
        {
            // True renders as "Active" and false as "Disabled"; Pin_Voltage below likewise renders
            // a true pin as "High".
            return OEState ? "Active" : "Disabled";
        }

        private string Pin_Voltage(bool OEPin)
        {
            return OEPin ? "High" : "Low";
        }

        private bool Check_OEState(bool OE_Low, bool OE_Mid, bool OE_High, Si535xClockOutputConfig output_config)
        {
            // An output starts active and is disabled if any OE function it is bound to sees its
            // pin high; with no OE bindings it is active in every row. For example, an output
            // bound to OE0 and OE2 with pins low, high, low is active, because OE1 is not checked
            // for it.
            bool outstate = true;

            if (output_config.Pin_Controlled_Functions.Contains(PinControlledFunction.Output_Enable_0))
            {
                outstate = outstate && !OE_Low;
            }

            if (output_config.Pin_Controlled_Functions.Contains(PinControlledFunction.Output_Enable_1))
            {
                outstate = outstate && !OE_Mid;
            }

            if (output_config.Pin_Controlled_Functions.Contains(PinControlledFunction.Output_Enable_2))
            {
                outstate = outstate && !OE_High;
            }

            return outstate;
        }

        protected override bool Include_Setting_In_Export(String setting_id, IOfflineDUT edut_full, IOfflineDUT edut_design_only, IDUTRegistersAndSettingsExportOptions opts)
        {         
            // Settings that Si535xUtils disallows for this family are dropped before the base
            // decides; allowed ones still go through the base rules.
            if (Si535xUtils.IsSettingAllowed(Is_5350, setting_id))
            {
                return base.Include_Setting_In_Export(setting_id, edut_full, edut_design_only, opts);
            }

            return false;
        }

        /// <summary>
        /// Writes the C0 to C4 mux entries from a fixed table chosen by part and package, covering
        /// QFN_16, MSOP_10 and QFN_20, and the first matching block returns. A part and package
        /// pair with no block, such as Si5351A in a fourth package type, leaves the mux entries as
        /// they are.
        /// </summary>
        private void Setup_Output_Driver_MSOP_Package(DUTBaseline baseline)
        {
            // the desired output mux configuration per part and package.

            // Si5350A QFN16
            if (Part_ID == PartID.Si5350A)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                   baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                   baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                   baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                   baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                   baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5350B QFN16
            if (Part_ID == PartID.Si5350B)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5350C QFN16
            if (Part_ID == PartID.Si5350C)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5351A QFN16
            if (Part_ID == PartID.Si5351A)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 6;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 1;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 1;

                    return;
                }
            }

            // Si5351B QFN16
            if (Part_ID == PartID.Si5351B)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 1;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 1;

                    return;
                }
            }

            // Si5351C QFN16
            if (Part_ID == PartID.Si5351C)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_16)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 1;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 4;

                    return;
                }
            }

            // Si5350A MSOP package
            if (Part_ID == PartID.Si5350A)
            {
                if (Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;      // this term is actually NC in MSOP package
                    return;
                }
            }

            // Si5350B MSOP package
            if (Part_ID == PartID.Si5350B)
            {
                if (Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;      // this term is actually NC in MSOP package
                    return;
                }
            }

            // Si5350C MSOP package
            if (Part_ID == PartID.Si5350C)
            {
                if (Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0b1000;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5351A MSOP package
            if (Part_ID == PartID.Si5351A)
            {
                if (Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0b1111;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5350A QFN20
            if (Part_ID == PartID.Si5350A)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_20)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5350B QFN20
            if (Part_ID == PartID.Si5350B)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_20)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5350C QFN20
            if (Part_ID == PartID.Si5350C)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_20)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 8;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 0;

                    return;
                }
            }

            // Si5351A QFN20
            if (Part_ID == PartID.Si5351A)
            {
                if (Config.Package_Type == Si535xPackageType.QFN_20)
                {
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 6;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 13;
                    baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 1;

                    return;
                }
            }

            // Si5351B
            if (Part_ID == PartID.Si5351B)
            {
                // This block has no package test. Si5351B in MSOP_10 or QFN_20 lands here, because
                // its QFN_16 case returned earlier.
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 8;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 13;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 1;

                return;
            }

            // Si5351C
            if (Part_ID == PartID.Si5351C)
            {
                // Si5351C likewise reaches this block in any package other than QFN_16.
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C0_MUX)] = 0;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C1_MUX)] = 0;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C2_MUX)] = 15;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C3_MUX)] = 8;
                baseline.Settings[Si535xFieldName.GetSetting(Si535xField.C4_MUX)] = 1;

                return;
            }
        }

        /// <summary>
        /// Nested enum with two members that types Form_Factor. The package branches in this class
        /// read Config.Package_Type, a Si535xPackageType, instead.
        /// </summary>
        [Serializable]
        public enum Package
        {
            QFN_20 = 0,
            MSOP_10 = 1,
        }
    }
}
