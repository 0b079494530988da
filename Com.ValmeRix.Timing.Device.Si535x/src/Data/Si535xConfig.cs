/*
 * Holds a timing-device design's user settings: the I2C address, which function each control pin
 * carries, spread-spectrum and VCXO settings, the inputs that feed each feature, and the package
 * type. Most values live in the base class's keyed property store, while pin functions sit in a
 * plain list indexed by pin number. Check runs the child checks for inputs, outputs and Misc, then
 * adds this class's pin and feature rules to a DesignCheckResult. Write pushes the settings into
 * an Si535xEasyDUT, and for an NVM target it also caches registers into FIXREGS fields.
 * OnPropertyChanged clears dependent settings after pin or package edits, and Post_Deserialize
 * relinks the feature sources after loading.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Free.Misc;
using NativeInterop;

#endregion

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    /// <summary>
    ///   The IC configuration data. This is used to configure and check the parameters of the IC.
    /// </summary>
    [Serializable]
    [DesignMarker]
    public class Si535xConfig : DesignConfig<Si535xDesign, Si535xClockInputConfigList, Si535xClockOutputConfigList>
    {
        #region Fields

        //Unified I2C Base Address and Pin Control
        public static string I2C_Address_Key;
        public static string Pin_Function_Template;

        //SpreadSpectrum
        public static string Spread_Spectrum_Mode_Key;
        public static string Spread_Spectrum_Amplitude_Key;
        public static string ReadOnly_Pin_Function_Key;
        public static string Pin0_Function_Key;
        public static string Pin1_Function_Key;
        public static string Pin2_Function_Key;
        public static string Pin3_Function_Key;
        public static string Pin4_Function_Key;
        public static string Spread_Spectrum_Source_Key;
        public static string Spread_Spectrum_Feature_Enabled_Key;

        //VCXO
        public static string Vcxo_Pull_Range_Key;
        public static string Vcxo_Source_Key;
        public static string Pdn_Source_Key;
        public static string Vcxo_Feature_Enabled_Key;

        //None Feature
        public static string None_Feature_Source_Key;

        public static string Package_Type_Key;

        //Pins
        public readonly List<PinControlledFunction> Pin_Function_List;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves the property store unset and the pin list empty. Until the list is filled, the
        /// pin getters return default(PinControlledFunction) through ElementAtOrDefault.
        /// </summary>
        public Si535xConfig()
        {
            Pin_Function_List = new List<PinControlledFunction>();
        }

        /// <summary>
        /// design.Config is assigned before the child lists are built, so any read of design.Config
        /// inside their constructors returns this object. Assign_Default_Inputs runs last because
        /// it reads Inputs[0], which must already exist and hold at least one item.
        /// </summary>
        public Si535xConfig(Si535xDesign design)
            : base(design)
        {
            // 0x60 is the lowest address the I2C_Address setter accepts.
            I2C_Address = 0x60;
            // One entry per control pin, all None. A pin's number is its list index, which the
            // private indexer and the Pin0..Pin4 properties rely on.
            Pin_Function_List = Enumerable.Repeat(PinControlledFunction.None, (int)Si535xGlobals.CONTROL_PIN_COUNT).ToList();
            Spread_Spectrum_Mode = SpreadSpectrumMode.Down;
            Spread_Spectrum_Amplitude = 0.001;
            Vcxo_Pull_Range        = 30d;
            design.Config          = this;
            Inputs                 = new Si535xClockInputConfigList(design);
            Outputs                = new Si535xClockOutputConfigList(design);
            Misc                   = new Si535xMiscConfig(design);
            Assign_Default_Inputs();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Unlike the other property keys, this one is looked up once and kept in a static field.
        /// The others call StringTable.GetString on every access.
        /// </summary>
        public static readonly string Misc_Key = StringTable.GetString(18032);
        public Si535xMiscConfig Misc
        {
            get
            {
                return GetPropertyValue<Si535xMiscConfig>(Misc_Key);
            }
            set
            {
                // The value returned by SetChildPropertyValue is discarded, so a failed or
                // unchanged set is not reported to the caller.
                _ = SetChildPropertyValue(Misc_Key, value);
            }
        }
        public byte I2C_Address
        {
            get { return GetPropertyValue<byte>(StringTable.GetString(15678)); }
            set
            {
                // The accepted range is 0x60 to 0x6F inclusive, which is sixteen addresses. For
                // example, 0x70 throws before anything is stored, so the previous address stays.
                if (value < 0x60 || value > 0x6F)
                    throw new ArgumentOutOfRangeException(StringTable.GetString(15701));
                SetPropertyValue(StringTable.GetString(15678), value);
            }
        }
        /// <summary>
        /// Pin0..Pin4 all go through the private indexer. The indexer raises its own pin-change
        /// notification only when the value differs, while this setter always raises its own
        /// property name afterwards.
        /// </summary>
        public PinControlledFunction Pin0_Function
        {
            get { return this[0]; }
            set
            {
                this[0] = value;
                OnPropertyChanged(StringTable.GetString(15752));
            }
        }

        public PinControlledFunction Pin1_Function
        {
            get { return this[1]; }
            set
            {
                this[1] = value;
                OnPropertyChanged(StringTable.GetString(15779));
            }
        }

        public PinControlledFunction Pin2_Function
        {
            get { return this[2]; }
            set
            {
                this[2] = value;
                OnPropertyChanged(StringTable.GetString(15806));
            }
        }

        public PinControlledFunction Pin3_Function
        {
            get { return this[3]; }
            set
            {
                this[3] = value;
                OnPropertyChanged(StringTable.GetString(15833));
            }
        }

        public PinControlledFunction Pin4_Function
        {
            get { return this[4]; }
            set
            {
                this[4] = value;
                OnPropertyChanged(StringTable.GetString(15860));
            }
        }

        /// <summary>
        /// Combines every pin from 0 to Design.Meta.Maximum_Pin_Index with bitwise OR. For example,
        /// pins [OE0, None, FS0] give OE0 | FS0, since None adds no bits when OR-ed with the
        /// others.
        /// </summary>
        public PinControlledFunction Pin_Controlled_Functions
        {
            get
            {
                int pin_count = Design.Meta.Maximum_Pin_Index + 1;
                return Pin_Controlled_Functions_By_Range(0, pin_count);
            }
        }

        /// <summary>
        /// GetRange throws if start_index + count runs past the list, and Aggregate throws on an
        /// empty range, so count must be at least 1.
        /// </summary>
        public PinControlledFunction Pin_Controlled_Functions_By_Range(int start_index, int count)
        {
            return Pin_Function_List.GetRange(start_index, count).Aggregate((x, y) => x | y);
        }

        public SpreadSpectrumMode Spread_Spectrum_Mode
        {
            get { return GetPropertyValue<SpreadSpectrumMode>(StringTable.GetString(15887)); }
            set { SetPropertyValue(StringTable.GetString(15887), value); }
        }

        public double Spread_Spectrum_Amplitude
        {
            get { return GetPropertyValue<double>(StringTable.GetString(15928)); }
            set { SetPropertyValue(StringTable.GetString(15928), value); }
        }

        /// <summary>
        /// Holds a reference to one of the objects in Inputs. After loading, Post_Deserialize swaps
        /// it for the list member with the same Name.
        /// </summary>
        public Si535xClockInputConfig Spread_Spectrum_Source
        {
            get { return GetPropertyValue<Si535xClockInputConfig>(StringTable.GetString(15979)); }
            set { SetPropertyValue(StringTable.GetString(15979), value); }
        }

        public bool Spread_Spectrum_Feature_Enabled
        {
            get { return GetPropertyValue<bool>(StringTable.GetString(16024)); }
            set { SetPropertyValue(StringTable.GetString(16024), value); }
        }

        public double Vcxo_Pull_Range
        {
            get { return GetPropertyValue<double>(StringTable.GetString(16087)); }
            set { SetPropertyValue(StringTable.GetString(16087), value); }
        }

        public Si535xClockInputConfig Vcxo_Source
        {
            get { return GetPropertyValue<Si535xClockInputConfig>(StringTable.GetString(16118)); }
            set { SetPropertyValue(StringTable.GetString(16118), value); }
        }

        public bool Vcxo_Feature_Enabled
        {
            get { return GetPropertyValue<bool>(StringTable.GetString(16141)); }
            set { SetPropertyValue(StringTable.GetString(16141), value); }
        }

        public Si535xClockInputConfig None_Feature_Source
        {
            get { return GetPropertyValue<Si535xClockInputConfig>(StringTable.GetString(16182)); }
            set { SetPropertyValue(StringTable.GetString(16182), value); }
        }

        public Si535xPackageType Package_Type
        {
            get { return GetPropertyValue<Si535xPackageType>(StringTable.GetString(16221)); }
            set { SetPropertyValue(StringTable.GetString(16221), value); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The loss-of-signal masks and PLL shutdown fields are written first, for every part and
        /// target. After that, Is_5350 parts get pin muxes and other parts get the I2C address, and
        /// both are skipped when the target is OFFLINE.
        /// </summary>
        public void Write(Si535xEasyDUT edut)
        {
            Set_XO_And_CMOS_REFOK_Reading_Mask(edut);
            if (Design.Is_5350)
            {
                if (Design.Target != DeviceTarget.OFFLINE)
                    Pin_Config_Write(edut);
            }
            if (!Design.Is_5350)
            {
                if (Design.Target != DeviceTarget.OFFLINE)
                    edut.Set_I2C_Address(I2C_Address);
            }
            // Runs for every non-5350 target, OFFLINE included. Inside, OEB_CTRL is cleared only
            // off NVM.
            if (!Design.Is_5350)
                FIXREGS_Cache_Output_Drivers(edut);
            // For NVM, the pin registers are cached before FIXREGS_EN is set. They are read after
            // Pin_Config_Write has already placed the mux values.
            if (Design.Target == DeviceTarget.NVM)
            {
                if (Design.Is_5350)
                    FIXREGS_Cache_Pin_Config(edut);

                edut.Set(Si535xField.FIXREGS_EN, 1);
            }
        }

        /// <summary>
        /// Copies current register values into FIXREGS address/data pairs. MSOP_10 stores registers
        /// 6 and 7 in slots 4 and 5, and any other package stores register 5 in slot 5 only.
        /// </summary>
        private void FIXREGS_Cache_Pin_Config(Si535xEasyDUT edut)
        {
            if (Package_Type == Si535xPackageType.MSOP_10)
            {
                edut.Set(Si535xField.FIXREGSA4, 6);
                edut.Set(Si535xField.FIXREGSD4, (ulong)edut.Register(6, true).Value);
                edut.Set(Si535xField.FIXREGSA5, 7);
                edut.Set(Si535xField.FIXREGSD5, (ulong)edut.Register(7, true).Value);
            }
            else
            {
                edut.Set(Si535xField.FIXREGSA5, 5);
                edut.Set(Si535xField.FIXREGSD5, (ulong)edut.Register(5, true).Value);
            }
        }

        /// <summary>
        /// Outputs in Manual mode get their bit set in OEB_CTRL through Set_Bit_With_Fixreg, one
        /// bit per Driver_Index. For example, Manual outputs on drivers 0 and 2 set bits 0 and 2.
        /// With no Manual output, only the optional clear below happens.
        /// </summary>
        private void FIXREGS_Cache_Output_Drivers(Si535xEasyDUT edut)
        {
            if (Design.Target != DeviceTarget.NVM)
            {
                edut.Set(Si535xField.OEB_CTRL, 0);
            }

            // Returns early when no output is in Manual mode; in that case OEB_CTRL keeps only the
            // clear above, if there was one.
            if (Outputs.Items.All(x => x.Mode != ClockConfigMode.Manual))
                return;

            var value = Si535xField.OEB_CTRL;
            foreach (Si535xClockOutputConfig output in Outputs.Items.Where(x => x.Mode == ClockConfigMode.Manual))
            {
                edut.Set_Bit_With_Fixreg(value, output.Driver_Index, 1);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The child checks come first, followed by the pin-list rules and the feature-source
        /// rules. The FSEL/OE driver checks run only for Is_5350 parts, and the VCXO/SS driver
        /// checks are skipped for one particular Part_Grade_Fixed value. Check_Pin_Config and
        /// Check_Feature_Sources run even when ignore_incomplete_data_entry is true, whereas the
        /// four driver checks return at once in that case.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            var result = new DesignCheckResult();
            result.Add(ignore_incomplete_data_entry, Inputs, Outputs, this.Misc);
            Check_Pin_Config(result, ignore_incomplete_data_entry);
            Check_Feature_Sources(result, ignore_incomplete_data_entry);
            if (Design.Is_5350)
            {
                Check_FSEL_Pin_Drivers(result, ignore_incomplete_data_entry);
                Check_OE_Pin_Drivers(result, ignore_incomplete_data_entry);
            }

            if (Design.Part_Grade_Fixed != StringTable.GetString(269) )
            {
                Check_VCXO_Pins_Drivers(result, ignore_incomplete_data_entry);
                Check_SS_Pin_Drivers(result, ignore_incomplete_data_entry);
            }

            return result;
        }

        /// <summary>
        /// Must run after deserialization and before the three source properties are used. Each
        /// deserialized source is replaced by the Inputs member with the same Name, so the sources
        /// are the very objects held in the list. The lookup reads each old source's Name, so a
        /// null source is not handled here.
        /// </summary>
        public void Post_Deserialize(Si535xDesign design)
        {
            None_Feature_Source = Inputs[None_Feature_Source.Name];
            Vcxo_Source = Inputs[Vcxo_Source.Name];
            Spread_Spectrum_Source = Inputs[Spread_Spectrum_Source.Name];

            // The grade that skips the VCXO/SS driver checks in Check also has its output feature
            // flags rewritten here.
            if(design.Part_Grade_Fixed == StringTable.GetString(269) )
            {
                RenameOldFeatureNames(design);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Reports an error when the design meta enables spread spectrum but no supported output
        /// carries the SpreadSpectrum feature.
        /// </summary>
        private void Check_SS_Pin_Drivers(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            if (ignore_incomplete_data_entry)
                return;
            var has_ss_driver = Outputs.Items.Any(x => x.Is_Supported && x.Features.HasFlag(ClockOutputFeature.SpreadSpectrum));
            if (Design.Meta.Is_SS_Enabled && !has_ss_driver)
                result.Add_Error(PlanCalc.None, StringTable.GetString(16246));
        }

        /// <summary>
        /// Uses this config's own Vcxo_Feature_Enabled flag, whereas the SS check reads
        /// Design.Meta.
        /// </summary>
        private void Check_VCXO_Pins_Drivers(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            if (ignore_incomplete_data_entry)
                return;
            var has_vcxo_driver = Outputs.Items.Any(x => x.Is_Supported && x.Features.HasFlag(ClockOutputFeature.VCXO));
            if (Vcxo_Feature_Enabled && !has_vcxo_driver)
                result.Add_Error(PlanCalc.None, StringTable.GetString(16361));
        }

        /// <summary>
        /// Adds one warning for each enabled OE pin that no supported output lists among its
        /// Pin_Controlled_Functions. Up to three warnings can be added.
        /// </summary>
        private void Check_OE_Pin_Drivers(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            if (ignore_incomplete_data_entry)
                return;
            if (Design.Meta.Is_OE0_Enabled)
            {
                if (!Outputs.Items.Any(x => x.Is_Supported && x.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_0)))
                    result.Add_Warning(PlanCalc.Full, StringTable.GetString(16790)); //OE Pin does not have designated output driver(s)
            }
            if (Design.Meta.Is_OE1_Enabled)
            {
                if (!Outputs.Items.Any(x => x.Is_Supported && x.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_1)))
                    result.Add_Warning(PlanCalc.Full, StringTable.GetString(16954)); //OE Pin does not have designated output driver(s)
            }
            if (Design.Meta.Is_OE2_Enabled)
            {
                if (!Outputs.Items.Any(x => x.Is_Supported && x.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Output_Enable_2)))
                    result.Add_Warning(PlanCalc.Full, StringTable.GetString(17118)); //OE Pin does not have designated output driver(s)
            }
        }

        /// <summary>
        /// Works like the OE check, but for the two frequency-select pins.
        /// </summary>
        private void Check_FSEL_Pin_Drivers(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            if (ignore_incomplete_data_entry)
                return;
            if (Design.Meta.Is_FSel0_Enabled)
            {
                if (!Outputs.Items.Any(x => x.Is_Supported && x.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_0)))
                    result.Add_Warning(PlanCalc.Full, StringTable.GetString(16454));
            }
            if (Design.Meta.Is_FSel1_Enabled)
            {
                if (!Outputs.Items.Any(x => x.Is_Supported && x.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_1)))
                    result.Add_Warning(PlanCalc.Full, StringTable.GetString(16622));
            }
        }

        /// <summary>
        /// Moves each output's SpreadSpectrum flag to PLLA and its VCXO flag to PLLB, keeping all
        /// other bits. For example, SpreadSpectrum | VCXO becomes PLLA | PLLB, because the second
        /// test reads Features again after the first assignment.
        /// </summary>
        private void RenameOldFeatureNames(Si535xDesign design)
        {
            foreach (Si535xClockOutputConfig clockOutputConfig in this.Outputs)
            {
                if (clockOutputConfig.Features.HasFlag(ClockOutputFeature.SpreadSpectrum))
                {
                    ClockOutputFeature removeSpreadSpectrum = clockOutputConfig.Features;
                    removeSpreadSpectrum = removeSpreadSpectrum.UNSET(ClockOutputFeature.SpreadSpectrum);
                    removeSpreadSpectrum = removeSpreadSpectrum.SET(ClockOutputFeature.PLLA);
                    clockOutputConfig.Features = removeSpreadSpectrum;
                }
                if (clockOutputConfig.Features.HasFlag(ClockOutputFeature.VCXO))
                {
                    ClockOutputFeature removeVCXO = clockOutputConfig.Features;
                    removeVCXO = removeVCXO.UNSET(ClockOutputFeature.VCXO);
                    removeVCXO = removeVCXO.SET(ClockOutputFeature.PLLB);
                    clockOutputConfig.Features = removeVCXO;
                }
            }
        }

        #region Conditional Change Property Handling
        //-Cascade changed by method or Conditional Property changed by UI only 
        //-Clear up for unsupported hardware inputs only happen when changing parts
        public override void OnPropertyChanged(string property)
        {
            // The base notification always fires. The null-conditional compare returns early both
            // when Design is null (null != false is true) and while the design is still
            // constructing or deserializing.
            base.OnPropertyChanged(property);
            if (Design?.Is_Constructing_Or_Deserializing != false)
                return;
            // This key is raised by the pin indexer whenever a pin's function changes. Misc flags
            // for FSEL0, FSEL1 and SSEN are cleared once the meta no longer enables that pin
            // function.
            if (property == StringTable.GetString(17282))
            {
                if (Design?.Meta != null)
                {
                    if (!Design.Meta.Is_FSel0_Enabled)
                        this.Misc.FSEL0_Asserted = false;
                    if (!Design.Meta.Is_FSel1_Enabled)
                        this.Misc.FSEL1_Asserted = false;
                    if (!Design.Meta.Is_SS_Pin_Enabled)
                        this.Misc.SSEN_Asserted = false;
                }
            }

            // This key is also the one the Package_Type property stores under, so it fires on
            // package changes. Outputs with Is_Fsel set on drivers above 2 lose their FS0/FS1
            // functions only for QFN_16, but PDN pin assignments are reset for every package.
            if (property == StringTable.GetString(16221))
            {
                if (Package_Type == Si535xPackageType.QFN_16)
                {
                    foreach (var outputConfig in Outputs.Items.Where(x => x.Driver_Index > 2 && x.Is_Fsel))
                    {
                        outputConfig.Pin_Controlled_Functions           = outputConfig.Pin_Controlled_Functions.UNSET(PinControlledFunction.Frequency_Select_0);
                        outputConfig.Pin_Controlled_Functions           = outputConfig.Pin_Controlled_Functions.UNSET(PinControlledFunction.Frequency_Select_1);
                    }
                }

                // Writes straight into the list, bypassing the indexer, so no pin-change
                // notification is raised and the Misc flags above are not re-evaluated.
                for (int i = 0; i < Pin_Function_List.Count; i++)
                {
                    if (Pin_Function_List[i] == PinControlledFunction.PDN)
                        Pin_Function_List[i] = PinControlledFunction.None;
                }
            }
        }
        /// <summary>
        /// realPinCount is 4 by default, 1 or 0 for MSOP_10, and 3 or 2 for QFN_16, depending on
        /// whether the part is Part_5350. The checks look at realPinCount + 1 entries. For example,
        /// QFN_16 on a non-5350 part examines pins 0 to 2.
        /// </summary>
        private void Check_Pin_Config(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            int realPinCount = 4;
            if (Package_Type == Si535xPackageType.MSOP_10)
                realPinCount = Design.Part_ID == PartID.Part_5350 ? 1 : 0;
            else if(Package_Type == Si535xPackageType.QFN_16)
                realPinCount = Design.Part_ID == PartID.Part_5350 ? 3 : 2;

            var selectedFunctions = new HashSet<PinControlledFunction>();
            var duplicatedFunctions = new HashSet<PinControlledFunction>();

            // None entries are skipped. A function found on two or more pins is reported once,
            // because duplicatedFunctions records that it has already been warned.
            foreach (PinControlledFunction function in Pin_Function_List.GetRange(0, realPinCount + 1))
            {
                if (function == PinControlledFunction.None)
                    continue;
                if (selectedFunctions.Contains(function) && !duplicatedFunctions.Contains(function))
                {
                    result.Add_Warning(PlanCalc.Partial, StringTable.GetString(17325), Si535xUIStrings.Get_Pin_Function_Name(function));
                    duplicatedFunctions.Add(function);
                }
                selectedFunctions.Add(function);
            }

            var testrange = Pin_Function_List.GetRange(0, realPinCount + 1);
            // OE2 on any checked pin requires both OE0 and OE1 within the same range; otherwise an
            // error is added.
            if (testrange.Any(x => x == PinControlledFunction.Output_Enable_2))
            {
                if (!testrange.Any(x => x == PinControlledFunction.Output_Enable_0) || !testrange.Any(x => x == PinControlledFunction.Output_Enable_1))
                    result.Add_Error(PlanCalc.None, StringTable.GetString(17412));
            }

            // Frequency select 1 enabled without frequency select 0 is an error, whatever the
            // package.
            if (Design.Meta.Is_FSel1_Enabled)
            {
                if (!Design.Meta.Is_FSel0_Enabled)
                    result.Add_Error(PlanCalc.None, StringTable.GetString(17533));
            }
        }

        /// <summary>
        /// Applies only to Si5355 and Si5356, and only when at least two inputs are Automatic. With
        /// fewer, there is no choice of source to check.
        /// </summary>
        private void Check_Feature_Sources(DesignCheckResult result, bool ignore_incomplete_data_entry)
        {
            if (Design.Part_ID != PartID.Si5355 && Design.Part_ID != PartID.Si5356)
                return;
            if (Design.Config.Inputs.Items.Count(x => x.Mode == ClockConfigMode.Automatic) < 2)
                return;
            // The spread-spectrum source is needed when the feature is on by configuration or by
            // pin.
            if (Design.Config.Spread_Spectrum_Feature_Enabled || Design.Meta.Is_SS_Pin_Enabled)
            {
                if (Design.Config.Spread_Spectrum_Source.Mode == ClockConfigMode.None)
                    result.Add_Error(PlanCalc.None, StringTable.GetString(17574));
            }
            // An active output with no features at all needs None_Feature_Source to point at an
            // input whose mode is not None.
            if (Design.Config.Outputs.Items.Any(x => x.Mode != ClockConfigMode.None && x.Features == ClockOutputFeature.None))
            {
                if (Design.Config.None_Feature_Source.Mode == ClockConfigMode.None)
                    result.Add_Error(PlanCalc.None, StringTable.GetString(17712));
            }
        }
        #endregion


        #region Handle Conditional Change Property Side Effects (Primarily by PartID)
        /// <summary>
        /// All three feature sources start as the first input. Inputs must hold at least one item
        /// here.
        /// </summary>
        private void Assign_Default_Inputs()
        {
            None_Feature_Source = Inputs[0];
            Vcxo_Source = Inputs[0];
            Spread_Spectrum_Source = Inputs[0];
        }

        /// <summary>
        /// The getter returns default(PinControlledFunction) for any index outside the list. The
        /// setter rejects an index of CONTROL_PIN_COUNT or more, and a negative index fails in the
        /// list indexer.
        /// </summary>
        private PinControlledFunction this[int index]
        {
            get { return Pin_Function_List.ElementAtOrDefault(index); }
            set
            {
                if (index >= Si535xGlobals.CONTROL_PIN_COUNT)
                    throw new ArgumentOutOfRangeException(MessageText.Format(StringTable.GetString(17827)));
                // The change is computed before the write, so the pin-change notification fires
                // only for a real change.
                var changed = Pin_Function_List[index] != value;
                Pin_Function_List[index] = value;
                if (changed)
                {
                    OnPropertyChanged(StringTable.GetString(17282));
                }
            }
        }
        /// <summary>
        /// All four masks start at 1. XO_REFLOS_MASK is cleared if any crystal input is active, and
        /// CMOS_REFLOS_MASK if any CLKIN input is active. The LOL masks stay at 1.
        /// </summary>
        private void Set_XO_And_CMOS_REFOK_Reading_Mask(Si535xEasyDUT edut)
        {
            edut.Set(Si535xField.XO_REFLOS_MASK, 1);
            edut.Set(Si535xField.CMOS_REFLOS_MASK, 1);
            edut.Set(Si535xField.LOLA_MASK, 1);
            edut.Set(Si535xField.LOLB_MASK, 1);
            foreach (Si535xClockInputConfig input in Inputs)
            {
                if (input.Input_Clock_Type == InputClockType.Crystal)
                {
                    if (input.Mode != ClockConfigMode.None)
                    {
                        edut.Set(Si535xField.XO_REFLOS_MASK, 0);
                    }
                }

                if (input.Input_Clock_Type == InputClockType.CLKIN)
                {
                    if (input.Mode != ClockConfigMode.None)
                    {
                        edut.Set(Si535xField.CMOS_REFLOS_MASK, 0);
                    }
                }
            }

            // If Design is not this generic design type, or has no plan, the method returns here
            // and the PLL shutdown fields are left untouched.
            if ((Design as SingleDeviceDesignWithPlan<Si535xPartFamilyService, Si535xDesign, Si535xConfig, Si535xDesignMeta, Si535xRegisterMap, Si535xRegmapRevision,
                Si535xDeviceRevision, Si535xField, SimpleEstimatedPowerHelper, EstimatedPowerSet, Si535xFreqPlan, Si535xEasyDUT, Si535xPart, SingleDeviceDesignWithPlanAndNoPlannerOverrides.PlannerPropertyID,
                SingleDeviceDesignWithPlanAndNoPlannerOverrides.PlannerOverride, SingleDeviceDesignWithPlanAndNoPlannerOverrides.PlannerConfig<Si535xDesign>,
                Si535xRegmapSetting, Si535xRegmapRegister>)?.Plan == null)
                return;

            foreach (Si535xFreqPlanPLL pll in (Design as SingleDeviceDesignWithPlan<Si535xPartFamilyService, Si535xDesign, Si535xConfig, Si535xDesignMeta, Si535xRegisterMap, Si535xRegmapRevision,
                Si535xDeviceRevision, Si535xField, SimpleEstimatedPowerHelper, EstimatedPowerSet, Si535xFreqPlan, Si535xEasyDUT, Si535xPart, SingleDeviceDesignWithPlanAndNoPlannerOverrides.PlannerPropertyID,
                SingleDeviceDesignWithPlanAndNoPlannerOverrides.PlannerOverride, SingleDeviceDesignWithPlanAndNoPlannerOverrides.PlannerConfig<Si535xDesign>, Si535xRegmapSetting, Si535xRegmapRegister>).Plan.PLLs)
            {
                if (pll.Outputs.Any())
                {
                    // A PLL whose Identifier matches the looked-up string maps to PLLA_SHUTDOWN;
                    // any other identifier maps to PLLB. Only PLLs driving at least one output are
                    // powered up; the others are not written.
                    Si535xField pllPowerDownField = pll.Identifier == StringTable.GetString(263) ? Si535xField.PLLA_SHUTDOWN : Si535xField.PLLB_SHUTDOWN;
                    edut.Set(pllPowerDownField, 0);
                }
            }
        }

        /// <summary>
        /// Dispatches on package type. Any package other than MSOP_10, QFN_16 or QFN_24 throws.
        /// </summary>
        private void Pin_Config_Write(Si535xEasyDUT edut)
        {
            if (Package_Type == Si535xPackageType.MSOP_10)
            {
                Pin_Config_Write_MSOP_10(edut);
                return;
            }

            if (Package_Type == Si535xPackageType.QFN_16)
            {
                Pin_Config_Write_QFN_16(edut);
                return;
            }

            if (Package_Type == Si535xPackageType.QFN_24)
            {
                Pin_Config_Write_QFN_24(edut);
                return;
            }

            throw new Exception(string.Format(StringTable.GetString(17846), Package_Type));
        }

        /// <summary>
        /// isTarget is true only when the target is OFFLINE. Part_5352 skips pin 2, and pins 3 and
        /// 4 are then set through Configure_Pin3.
        /// </summary>
        private void Pin_Config_Write_QFN_16(Si535xEasyDUT edut)
        {
            var isTarget = Design.Target == DeviceTarget.OFFLINE;
            edut.Set_Pin_Mux_From_Pin_Index(0, Package_Type, Convert_Pin_Function(Pin0_Function), isTarget);
            edut.Set_Pin_Mux_From_Pin_Index(1, Package_Type, Convert_Pin_Function(Pin1_Function), isTarget);
            if (Design.Part_ID != PartID.Part_5352) //5352 has no user control of QFN16 pin2
            {
                edut.Set_Pin_Mux_From_Pin_Index(2, Package_Type, Convert_Pin_Function(Pin2_Function), isTarget);
            }
            Configure_Pin3(edut);
        }

        /// <summary>
        /// Pins 0 to 3 are always written. Pin 4 is written only for Part_5350.
        /// </summary>
        private void Pin_Config_Write_QFN_24(Si535xEasyDUT edut)
        {
            var isTarget = Design.Target == DeviceTarget.OFFLINE;
            edut.Set_Pin_Mux_From_Pin_Index(0, Package_Type, Convert_Pin_Function(Pin0_Function), isTarget);
            edut.Set_Pin_Mux_From_Pin_Index(1, Package_Type, Convert_Pin_Function(Pin1_Function), isTarget);
            edut.Set_Pin_Mux_From_Pin_Index(2, Package_Type, Convert_Pin_Function(Pin2_Function), isTarget);
            edut.Set_Pin_Mux_From_Pin_Index(3, Package_Type, Convert_Pin_Function(Pin3_Function), isTarget);
            if (Design.Part_ID == PartID.Part_5350)
            {
                if (Design.Config.Package_Type == Si535xPackageType.QFN_24) 
                {
                    edut.Set_Pin_Mux_From_Pin_Index(4, Package_Type, Convert_Pin_Function(Pin4_Function), isTarget);
                    return;
                }
            }
        }

        /// <summary>
        /// On Si5355 with output 1 active, C3_MUX is set to 8 and C4_MUX to 4 or 5, depending on
        /// whether FSel1 is enabled. Pin 0 is then written. For every part except Part_5350 the
        /// method stops after pin 0, and Part_5350 goes on to pin 1.
        /// </summary>
        private void Pin_Config_Write_MSOP_10(Si535xEasyDUT edut)
        {
            if (Design.Part_ID == PartID.Si5355)
            {
                if (Package_Type == Si535xPackageType.MSOP_10)
                {
                    if (Outputs[1].Mode != ClockConfigMode.None)
                    {
                        edut.Set(Si535xField.C3_MUX, 8);
                        uint uprightValue = 0;
                        if (!Design.Meta.Is_FSel1_Enabled)
                            uprightValue = 5;
                        else
                            uprightValue = 4;
                        edut.Set(Si535xField.C4_MUX, uprightValue);
                    }
                }
            }

            bool isTarget = Design.Target == DeviceTarget.OFFLINE;
            edut.Set_Pin_Mux_From_Pin_Index(0, Package_Type, Convert_Pin_Function(Pin0_Function), isTarget);
            if (Design.Part_ID == PartID.Part_5352)
            {
                if (Design.Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    if (Design.Config.Pin0_Function == PinControlledFunction.PDN)
                    {
                        // A PDN pin is given the spare function from Get_PDN_Function, and mux 4
                        // becomes PDN.
                        edut.Set_Pin_Mux_From_Pin_Index(0, Package_Type, Get_PDN_Function(), true);
                        edut.Set_Pin_Mux(4, Si535xEasyDUT.PinFunction.PDN);
                    }
                    else if(Design.Config.Pin0_Function != PinControlledFunction.None)
                    {
                        // Copies C3_MUX's current setting into C4_MUX so that both muxes carry the
                        // same function.
                        edut.Set(Si535xField.C4_MUX, edut.Settings[Si535xField.C3_MUX].Value);
                    }
                }
            }

            if (Design.Part_ID != PartID.Part_5350)
            {
                if (Design.Config.Package_Type == Si535xPackageType.MSOP_10)
                {
                    return;
                }
            }
            edut.Set_Pin_Mux_From_Pin_Index(1, Package_Type, Convert_Pin_Function(Pin1_Function), isTarget);
            if (Design.Config.Package_Type == Si535xPackageType.MSOP_10)
            {
                if (Design.Config.Pin1_Function == PinControlledFunction.PDN)
                {
                    edut.Set_Pin_Mux_From_Pin_Index(1, Package_Type, Get_PDN_Function(), true);
                    edut.Set_Pin_Mux(4, Si535xEasyDUT.PinFunction.PDN);
                }
                else if (Design.Config.Pin1_Function != PinControlledFunction.LOL)
                {
                    if (Design.Config.Pin1_Function != PinControlledFunction.None)
                    {
                        edut.Set(Si535xField.C4_MUX, edut.Settings[Si535xField.C3_MUX].Value);

                    }
                }
            }
        }

        /// <summary>
        /// Part_5350 takes pin 3's function, and Part_5352 takes pin 2's function, since its QFN_16
        /// pin 2 is not written directly. Si5355 only sets mux 4, and other parts write nothing.
        /// </summary>
        private void Configure_Pin3(Si535xEasyDUT edut)
        {
            if (Design.Part_ID == PartID.Part_5350 || Design.Part_ID == PartID.Part_5352)
            {
                switch (Design.Part_ID)
                {
                    case PartID.Part_5350:
                        Configure_Pin3(edut, Pin3_Function);
                        return;
                    case PartID.Part_5352:
                        Configure_Pin3(edut, Pin2_Function);
                        return;
                }
                return;
            }

            if (Design.Part_ID == PartID.Si5355)
            {
                edut.Set_Pin_Mux(4, Get_PDN_Function());
            }
        }

        /// <summary>
        /// Returns the first of FS0, FS1, OE0 and OE1 whose pin function the meta leaves disabled.
        /// For example, with FSel0 enabled and FSel1 disabled the result is FS1. If all four are
        /// enabled, it throws.
        /// </summary>
        private Si535xEasyDUT.PinFunction Get_PDN_Function()
        {
            if (!Design.Meta.Is_FSel0_Enabled)
                return Si535xEasyDUT.PinFunction.FS0;

            if (!Design.Meta.Is_FSel1_Enabled)
                return Si535xEasyDUT.PinFunction.FS1;

            if (!Design.Meta.Is_OE0_Enabled)
                return Si535xEasyDUT.PinFunction.OE0;

            if (!Design.Meta.Is_OE1_Enabled)
                return Si535xEasyDUT.PinFunction.OE1;

            throw new Exception(StringTable.GetString(17921));
        }

        /// <summary>
        /// With PDN enabled, mux 3 takes the spare function and mux 4 takes PDN. Otherwise both
        /// muxes get the same converted function.
        /// </summary>
        private void Configure_Pin3(Si535xEasyDUT edut, PinControlledFunction function)
        {
            if (Design.Meta.Is_PDN_Enabled)
            {
                Si535xEasyDUT.PinFunction palyasFunction = Get_PDN_Function();
                edut.Set_Pin_Mux(3, palyasFunction);
                edut.Set_Pin_Mux(4, Si535xEasyDUT.PinFunction.PDN);
            }
            else
            {
                edut.Set_Pin_Mux(3, Convert_Pin_Function(function));
                edut.Set_Pin_Mux(4, Convert_Pin_Function(function));
            }
        }

        /// <summary>
        /// Maps one pin function to the mux value. LOL, combined flag values and anything else not
        /// listed fall to the default and map to None.
        /// </summary>
        private Si535xEasyDUT.PinFunction Convert_Pin_Function(PinControlledFunction function)
        {
            switch (function)
            {
                case PinControlledFunction.None:
                    return Si535xEasyDUT.PinFunction.None;
                case PinControlledFunction.Output_Enable_0:
                    return Si535xEasyDUT.PinFunction.OE0;
                case PinControlledFunction.Output_Enable_1:
                    return Si535xEasyDUT.PinFunction.OE1;
                case PinControlledFunction.Output_Enable_2:
                    return Si535xEasyDUT.PinFunction.OE2;
                case PinControlledFunction.Frequency_Select_0:
                    return Si535xEasyDUT.PinFunction.FS0;
                case PinControlledFunction.Frequency_Select_1:
                    return Si535xEasyDUT.PinFunction.FS1;
                case PinControlledFunction.Enable_Spread_Spectrum:
                    return Si535xEasyDUT.PinFunction.SS;
                case PinControlledFunction.PDN:
                    return Si535xEasyDUT.PinFunction.PDN;
                default:
                    return Si535xEasyDUT.PinFunction.None;
            }
        }
        #endregion

        #endregion

        /// <summary>The key the clock configuration view rebuilds its outputs on: the register settings as a whole.</summary>
        public static readonly string REGISTERS_KEY = "Registers";
        /// <summary>The spread-spectrum panel's names: the amplitude (a fraction; the panel's spin runs 0.001 to 0.025), the design's meta data and the grade-B spread setting.</summary>
        public static string Spread_Spectrum_Deviation_Ppm_Key { get { return Spread_Spectrum_Amplitude_Key; } }
        /// <summary>
        /// Plain string literals, unlike the keys above that are looked up in StringTable.
        /// </summary>
        public static readonly string Meta_Design_Key = "Meta_Design";
        public static readonly string Spread_Spectrum_B_Key = "Spread_Spectrum_B";
    }
}
