/*
 * Holds a computed clock frequency plan for a design: the phase-detector and VCO frequencies, the
 * ratio M, and lists of input (P), intermediate (N) and output (R) dividers, plus the frequency
 * each output actually reaches. The plan can be rendered as comment text and grade strings, and
 * checked for output frequency errors. Write pushes it through a legacy helper in a fixed order of
 * steps, then copies the helper's in-memory registers into the target device object. Design and
 * Meta are not restored from XML, so Post_Deserialize must run after loading and before other
 * members are used.
 */
using IncludeProtected = A.WXK;
using TextBuilder = A.TextBuilder;
using DesignSerializableAttribute = Com.ValmeRix.Timing.Device.VersionTolerantAttribute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan {
    [Serializable]
    [DesignSerializable]
    public class Si533xFreqPlan:FreqPlan<Si533xDesign,EstimatedPowerSet,Si533xEasyDUT>{
public static bool Detailed_Tone_Logging=false;
        /// <summary>
        /// Leaves Design, the divider lists and Meta unset, so Post_Deserialize has to supply them
        /// before the plan is used.
        /// </summary>
        protected Si533xFreqPlan() {
        }
        internal Si533xFreqPlan(Si533xDesign design) {
            Design=design;
            // P gets one slot per configured input, and ToString looks each one up by the input's
            // Index.
            P=new DividerList((IEnumerable<IClockIndexedConfig>)Design.Config.Inputs);
            N=new NDividerList(design,design.Meta.Max_Num_N_Dividers);
            R=new DividerList(design.Meta.Max_Num_R_Dividers);
            Output_Frequencies=new List<FreqPlanOutputFrequency>();
            // Meta is created last and receives this, so the dividers it may read already exist;
            // Post_Deserialize rebuilds it because it is XmlIgnore.
            Meta=new Si533xFreqPlanMeta(this);
            Legacy_Plan=new Si533xLegacyFreqPlan();
        }
        public virtual RationalFraction Fpfd{get;set;}
        public virtual RationalFraction Fvco{get;set;}
        public virtual RationalFraction M{get;set;}
        public virtual RationalFraction M_Desired{get;set;}
        [XmlArrayItem(ElementName="Div",IsNullable=true)]
        public virtual DividerList P{get;set;}
        [XmlArrayItem(ElementName="Div",IsNullable=true)]
        public virtual NDividerList N{get;set;}
        /// <summary>
        /// Cast is lazy, so an N element that is not an IOutputDivider throws InvalidCastException
        /// only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<IOutputDivider> N_O {
get {
    return N.Cast<IOutputDivider>();
}
        }
        [XmlArrayItem(ElementName="Div",IsNullable=true)]
        public virtual DividerList R{get;set;}
        [XmlIgnore]
        public Si533xFreqPlanMeta Meta{get;private set;}
        public virtual List<FreqPlanOutputFrequency> Output_Frequencies{get;set;}
        /// <summary>
        /// Reads the solver's static version rather than a stored value, so a loaded plan reports
        /// the current solver's version.
        /// </summary>
        public override int Planner_Version {
get {
    return Si533xFreqPlanSolver.Version;
}
        }
        public Si533xLegacyFreqPlan Legacy_Plan{get;set;}
        /// <summary>
        /// Only the two listed part IDs produce grade text; any other part gets an empty string,
        /// and for_base_part is not used here.
        /// </summary>
        public override string ToGradeString(bool for_base_part=false) {
switch(Design.Part_ID) {
default :
    return string.Empty;
case PartID.Si5338:
case PartID.Si5351:
    return ToGradeString_Si5338();
}
        }
        public string ToGradeString_Si5338() {
TextBuilder sb=new TextBuilder();
string grade=Meta.Grade_Letter;
// The note block below reads grades[0] through grades[2], so Grade_Letters must yield at least
// three entries or an IndexOutOfRangeException follows.
string[] grades=Si533xUtils.Grade_Letters(Design,true).ToArray();
sb.AppendLine("// Band Friendly Max Frequency=>{0}",new object[] {Design.Config.Outputs.Max_Frequency().ToFreqString(RationalFraction.FormatMode.Simple,RationalFraction.FreqUnit.Hz,16)});
// Without an OPN a plain grade line is written, and the PN line below uses the ungraded name; with
// an OPN, separate OPN and graded PN lines are written.
if(!Design.Has_OPN)sb.AppendLine("// Device Grade={0}",new object[] {grade});
if(Design.Has_OPN) {
sb.AppendLine("// OPN={0} , OPN_CONTENT_STATUS=Unmodified , OPN_EXT={1}",new object[] {Design.Part_Name_Ungraded,grade});
sb.AppendLine("// PN={0} , PN_CONTENT_STATUS=Modified , PN_EXT={1}",new object[] {Design.Part_Name_Graded,grade});
} else {
sb.AppendLine("// PN={0} , OPN_CONTENT_STATUS=Unmodified , PN_EXT={1}",new object[] {Design.Part_Name_Ungraded,grade});
}
sb.AppendLine();
sb.AppendLine("// NOTE: The compiler of your programmer software must parse the following file comments for proper regmap configuration:");
sb.AppendLine("//");
sb.AppendLine("//");
sb.AppendLine("//     line 15, \"OPN={0} , OPN_CONTENT_STATUS=Unmodified , OPN_EXT={1}\"",new object[] {Design.Part_Name_Ungraded,grades[0],(Meta.Grade != 0 ? "" : "None")});
sb.AppendLine("//     line 16, \"PN={0} , PN_CONTENT_STATUS=Modified , PN_EXT={1}\"",new object[] {Design.Part_Name_Ungraded,grades[1],(Meta.Grade == Si533xPlanGrade.MidFreq ? "None" : "")});
sb.AppendLine("//     line 17, \"PN={0} , PN_CONTENT_STATUS=Modified , PN_EXT={1}\"",new object[] {Design.Part_Name_Ungraded,grades[2],(Meta.Grade == Si533xPlanGrade.LowFreq ? "None" : "")});
if(!Design.Has_OPN) {
sb.AppendLine();
// Zero is the default plan grade, and each branch writes a different guidance paragraph wrapped as
// file comment lines.
if(Design.Plan.Meta.Grade != 0) {
string used="        ";
sb.AppendLine(FormatFileComment(TextFormatting.Format("Device Grade={0}  \"OPN={1}\" requires a {2} PN configuration file.\r\nSee line {3} to obtain the correct end of line device grade string.",new object[] {Design.Part_Name_Ungraded,grade,used,Design.Part_Name_Ungraded,grades[0]})));
} else {
sb.AppendLine(FormatFileComment(TextFormatting.Format("Device Grade={1}  Use of \"OPN={2}\" requires a no \"{3}\" PN configuration file.\r\nSee line {4} to obtain the correct end of line device grade string.",new object[] {Design.Part_Name_Ungraded,grade,Design.Part_Name_Ungraded,grade,grades[0]})));
}
}
// TrimEnd drops the trailing blank lines left by the last AppendLine calls, so the text ends with
// exactly one newline.
return sb.ToString().TrimEnd() + Environment.NewLine;
        }
        public override string ToString() {
return ToString(IncludeProtected.No);
        }
        /// <summary>
        /// include_protected is not read in this body. Fpfd and Fvco are dereferenced without
        /// checks, so a plan has to be solved before it is printed.
        /// </summary>
        public override string ToString(IncludeProtected include_protected) {
TextBuilder sb=new TextBuilder();
sb.AppendLine("// Fpfd  = {0}",new object[] {Fpfd.ToFreqString(RationalFraction.FormatMode.Default,RationalFraction.FreqUnit.Hz,16)});
sb.AppendLine("// Fvco  = {0}",new object[] {Fvco.ToFreqString(RationalFraction.FormatMode.Default,RationalFraction.FreqUnit.Hz,16)});
sb.AppendLine();
sb.AppendLine("//       Inputs");
foreach(Si533xClockInputConfig i in Design.Config.Inputs) {
RationalFraction div=P[i.Index];
// Inputs left out of the plan print "N/A ", and a null divider or one with a zero numerator prints
// "Bypass"; for example, a P entry with N=0 shows as Bypass.
sb.AppendLine("// FIN{0}   = {1}",new object[] {i.Suffix,(!i.Include_In_Freq_Plan ? "N/A " : (div != null && div.N != 0 ? div.ToDividerString(RationalFraction.FreqUnit.Hz,16) : "Bypass"))});
}
sb.AppendLine("// M      = {0}",new object[] {M == null ? "Bypass" : M.ToDividerString(RationalFraction.FreqUnit.Hz,16)});
sb.AppendLine("//       N Dividers");
foreach(NDivider ni in N) {
// Each N divider renders its own multi-line text, and every line of it gets the "// " prefix.
sb.Append(TextFormatting.Prefix_Lines(ni.ToString(),"// "));
}
sb.AppendLine();
sb.AppendLine("//       Outputs");
foreach(Si533xClockOutputConfig ndx in Design.Config.Outputs) {
// An output whose Index is past the end of R is treated as having a null divider and prints
// "Bypass" instead of throwing. Otherwise only the numerator N is printed.
RationalFraction div_freq=ndx.Index >= R.Count ? null : R[ndx.Index];
sb.AppendLine("// FOUT{0}  = {1}",new object[] {ndx.Suffix,(!ndx.Include_In_Freq_Plan ? "N/A " : (div_freq != null && div_freq.N != 0 ? div_freq.N.ToString() : "Bypass"))});
}
return sb.ToString();
        }
        public override void Plan_Calc_Successful() {
        }
        /// <summary>
        /// Each check builds a fresh solver from the current design and passes it to Do_Check so
        /// overrides can use it.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry) {
DesignCheckResult result=new DesignCheckResult();
Si533xFreqPlanSolver solver=Si533xFreqPlanSolver.Create_Solver(Design);
Do_Check(result,solver,ignore_incomplete_data_entry);
return result;
        }
        protected virtual void Do_Check(DesignCheckResult result,Si533xFreqPlanSolver solver,bool ignore_incomplete_data_entry) {
// Adds one warning per output frequency flagged with an error, then one more if the achieved M
// differs from the desired M.
foreach(FreqPlanOutputFrequency freq in Output_Frequencies) {
if(freq.Has_Error) {
DesignCheckIssue issue=result.Add_Warning(PlanCalc.Output_Frequency,"{0} has an error of {3}: {2} actual vs. {1} desired.",new object[] {freq.Name,freq.Desired.ToFreqString(RationalFraction.FormatMode.Default,RationalFraction.FreqUnit.Hz,16),freq.Actual.ToFreqString(RationalFraction.FormatMode.Default,RationalFraction.FreqUnit.Hz,16),freq.ToErrorString()});
}
}
if(M != M_Desired) {
DesignCheckIssue issue=result.Add_Warning(PlanCalc.Output_Frequency,"The desired fvco is {0}, but the closest possible is {1}",new object[] {M.ToDividerString(RationalFraction.FreqUnit.Hz,16),M_Desired.ToDividerString(RationalFraction.FreqUnit.Hz,16)});
}
        }
        public override void Write(Si533xEasyDUT edut) {
// A new legacy device object is opened for each write. It is stored in Legacy_Plan.DUT so the
// final NVM step can reach it without a parameter.
FlexClk dut=new FlexClk();
dut.Open(false,ChipTypeOption.Si533x,"",0);
Legacy_Plan.DUT=dut;
FlexClkHelper helper=new FlexClkHelper(dut);
// This is a static flag, so it applies to every helper in the process, and it keeps its value
// after this write ends.
FlexClkHelper.USE_SI5356A_NVM=Design.Part_ID == PartID.Si5356A && Design.Target == DeviceTarget.NVM;
Legacy_Apply_Frequency_Plan(helper);
Legacy_Configure_Ouput_Drivers(helper);
// Pin setup runs only for NVM targets, and I2C setup also runs there for every part except
// PartID.Si5338.
if(Design.Target == DeviceTarget.NVM) {
Legacy_Apply_Pin_Configuration(helper,dut);
if(Design.Part_ID != PartID.Si5338) {
Legacy_Apply_I2C_Configuration(helper);
}
}
bool spread_nvm=Design.Config.Outputs.Items.Any(a=>a.SS_NVM_Enabled);
// NVM spread spectrum and RAM/File spread spectrum follow separate paths. Only one of
// Legacy_Apply_NVM_Spread_Spectrum or Legacy_Apply_Spread_Spectrum runs for a given target.
if(Design.Target == DeviceTarget.NVM && spread_nvm) {
Legacy_Apply_NVM_Spread_Spectrum(helper,dut);
}
bool spread=Design.Config.Outputs.Items.Any(a=>a.SS_Enabled);
if(Design.Target != DeviceTarget.NVM && spread) {
Legacy_Apply_Spread_Spectrum(helper,dut);
}
// Legacy_Apply_Phase_And_Frequency_Adjust receives the NVM spread flag, not the general spread
// flag, so on NVM targets phase setup is suppressed only when NVM spread is on.
Legacy_Apply_Phase_And_Frequency_Adjust(helper,dut,spread_nvm);
// Runs after all other helper steps and before the copy loop, so the registers it writes are part
// of what the loop copies.
Legacy_Apply_Final_NVM_Step(edut);
ChipTypeOption t=ChipTypeOption.Si533x;
if(Design.Part_ID == PartID.Si5356A) {
t=ChipTypeOption.Si5356;
}
// Mask tables are chosen by chip type, and PartID.Si5356A has its own type.
Hashtable mod_mask=RegisterLists.GetModifyMasks(t);
int[] write_all_mask=RegisterLists.GetWriteAllMasks(t);
// Walks register addresses 0 to 350 inclusive and copies values from the legacy model into edut.
for(int reg=0;
reg <= 350;
reg++) {
// These two addresses are written only for RAM targets and skipped for NVM and File.
if(reg == 255 || reg == 242) {
if(Design.Target != DeviceTarget.RAM) {
continue;
}
}
bool has_mask=mod_mask.ContainsKey(reg);
bool must_write_all=write_all_mask.Contains(reg);
// On RAM and File targets, a register with neither a modify mask nor a write-all entry is skipped.
// On NVM it falls through to the plain write below.
if(!has_mask && !must_write_all) {
if(Design.Target == DeviceTarget.RAM) {
continue;
}
if(Design.Target == DeviceTarget.File) {
continue;
}
}
// The value comes from the legacy model's in-memory register image, not from hardware.
byte old=dut.ReadInMemoryRegister(reg);
List<Si533xRegmapSetting> reg_settings=edut.Reg_Map.Settings_For_Address((uint)reg);
if(has_mask) {
if(Design.Target == DeviceTarget.RAM || Design.Target == DeviceTarget.File) {
// Masked RAM/File writes merge only the bits in the mask and skip the plain write. Unboxing with
// (byte) requires the table to store its values as bytes.
edut.Set_Reg_With_Mask((uint)reg,old,(byte)mod_mask[reg]);
continue;
}
}
// A full write happens only when the register map has at least one setting at this address that is
// not read-only; addresses with no settings are never written.
if(reg_settings.Any()) {
if(reg_settings.Any(a=>!a.Is_Read_Only)) {
edut.Set_Reg((uint)reg,old);
}
}
}
        }
        /// <summary>
        /// Restores the links that serialization does not keep. The casts need R and P to be
        /// RationalFractionList instances at run time, and the subclass hook runs last so it sees
        /// the restored state.
        /// </summary>
        public override void Post_Deserialize(Si533xDesign design) {
Design=design;
Meta=new Si533xFreqPlanMeta(this);
((RationalFractionList)R).Post_Deserialize();
((RationalFractionList)P).Post_Deserialize();
N.Post_Deserialize(design);
Extra_Post_Deserialize(design);
        }
        private void Legacy_Apply_Final_NVM_Step(Si533xEasyDUT edut) {
if(Design.Target != DeviceTarget.NVM) {
return;
}
FlexClk dut=Legacy_Plan.DUT;
if(Design.Part_ID == PartID.Si5351 || Design.Part_ID == PartID.Si5356A) {
// Only on NVM targets for PartID.Si5351 and PartID.Si5356A: register 24 gets 230, and register 25
// gets the value read back from register 230.
dut.WriteRegister(24,230);
dut.WriteRegister(25,dut.ReadRegister(230));
}
        }
        private void Legacy_Apply_I2C_Configuration(FlexClkHelper helper) {
// Only the first profile is used, so an empty profile list throws.
Si533xProfile profile=Design.Config.Misc.Profiles[0];
int i2cAdd=profile.Base_I2C_Address;
helper.SetI2CConfig(i2cAdd,profile.I2C_Bus_Voltage == Si533xI2CBusVoltage.Voltage_1p8);
        }
        private void Legacy_Apply_Spread_Spectrum(FlexClkHelper helper,FlexClk dut) {
// The array has four slots indexed by Driver_Index, so each index must be 0–3. Slots for drivers
// with no output config stay null.
SSComponents[] spread_array=new SSComponents[4];
FreqPlanComponents plan_comp=Legacy_Plan.Components;
foreach(Si533xClockOutputConfig cfg in Design.Config.Outputs) {
SSComponents sc=new SSComponents();
OutputClockComponents out_comp=plan_comp.outClks[cfg.Driver_Index];
sc.multisynth=out_comp.dividerID;
// The multisynth frequency is the output frequency times the output divider OD; for example, 100
// MHz with OD 4 gives 400 MHz.
sc.multisynthFreqHz=LegacyRationalFraction.multiply(out_comp.freqFrac,new LegacyRationalFraction((long)out_comp.dividerOD));
if(cfg.SS_Enabled) {
sc.isSSOn=true;
// Only Center and Down directions are accepted; any other direction on an enabled output throws.
if(cfg.SS_Direction == Si533xSpreadSpectrumDirection.Center) {
sc.direction=FlexClk.SpreadDirection.Center;
} else if(cfg.SS_Direction == Si533xSpreadSpectrumDirection.Down) {
sc.direction=FlexClk.SpreadDirection.Down;
} else {
throw (new InvalidOperationException());
}
// Converts the modulation rate from kHz to Hz and the spread from percent to a fraction; for
// example, 0.5 becomes 0.005.
sc.modulationRateHz=cfg.SS_Modulation_Rate * 1000d;
sc.numClocks=1;
sc.spreadRate=cfg.SS_Spread_Percentage / 100d;
} else {
sc.isSSOn=false;
sc.direction=FlexClk.SpreadDirection.Off;
}
spread_array[cfg.Driver_Index]=sc;
}
Legacy_Plan.Spread_Spectrum=spread_array;
FlexClkHelper.SSC_CenterSpreadRevB ret=helper.SetSSProfile(spread_array,false);
        }
        /// <summary>
        /// The NVM variant always uses down spread and lets the helper compute each enabled
        /// channel's modulation rate by ref. It only records the array and does not call
        /// SetSSProfile.
        /// </summary>
        private void Legacy_Apply_NVM_Spread_Spectrum(FlexClkHelper helper,FlexClk dut) {
FreqPlanComponents plan_comp=Legacy_Plan.Components;
SSComponents[] spread_array=new SSComponents[4];
foreach(Si533xClockOutputConfig cfg in Design.Config.Outputs) {
SSComponents sc=new SSComponents();
sc.direction=FlexClk.SpreadDirection.Down;
double modRate=0;
if(cfg.SS_NVM_Enabled) {
helper.EnableSSCinNVMPerChannel(plan_comp.fvcoFrac,plan_comp.outClks,cfg.Driver_Index,cfg.SS_Spread_Percentage,ref modRate);
sc.isSSOn=true;
sc.spreadRate=cfg.SS_Spread_Percentage / 100d;
sc.modulationRateHz=modRate;
} else {
sc.direction=FlexClk.SpreadDirection.Off;
}
spread_array[cfg.Driver_Index]=sc;
}
Legacy_Plan.Spread_Spectrum=spread_array;
        }
        /// <summary>
        /// Builds one adjust record per driver (four slots, indexed by Driver_Index). The profile
        /// call is skipped on NVM with NVM spread, but pin control is applied in every case.
        /// </summary>
        private void Legacy_Apply_Phase_And_Frequency_Adjust(FlexClkHelper helper,FlexClk dut,bool spread) {
FreqPhaseAdjust[] phase_adjust=new FreqPhaseAdjust[4];
Si533xPinConfigList pins=Design.Config.Misc.Pins;
bool using_freq_adjust=pins.Any(a=>a.Control_Function == Si533xPinControlledFunction.Frequency_Increase || a.Control_Function == Si533xPinControlledFunction.Frequency_Decrease);
bool using_phase_adjust=Design.Config.Misc.Pins.Any(a=>a.Control_Function == Si533xPinControlledFunction.Phase_Increment || a.Control_Function == Si533xPinControlledFunction.Phase_Decrement);
foreach(Si533xClockOutputConfig cfg in Design.Config.Outputs) {
FreqPhaseAdjust f=new FreqPhaseAdjust();
phase_adjust[cfg.Driver_Index]=f;
// Phase offsets are set unless this is an NVM target with NVM spread enabled.
if(Design.Target != DeviceTarget.NVM || !spread) {
Set_PhaseOffSet(f,cfg);
f.usePhasePinCtrl=using_phase_adjust;
}
// On NVM targets only driver 0 gets frequency-offset settings; other targets get them on every
// driver.
if(Design.Target != DeviceTarget.NVM || cfg.Driver_Index == 0) {
Set_FreqOffSet(f,cfg);
f.useFreqAdjustPin=using_freq_adjust;
}
// Runs after Set_PhaseOffSet, so any output that is not powered down ends with isMSEnabled true
// whatever its phase offset.
if(cfg.Mode != ClockConfigMode.PowerDown) {
f.isMSEnabled=true;
}
}
Legacy_Plan.Phase=phase_adjust;
if(Design.Target != DeviceTarget.NVM || !spread) {
helper.SetFreqPhaseAdjustProfile(phase_adjust,false,spread);
}
helper.SetFreqPhaseAdjustPinControl(phase_adjust);
        }
        private void Set_PhaseOffSet(FreqPhaseAdjust phase,Si533xClockOutputConfig cfg) {
FreqPlanComponents plan_comp=Legacy_Plan.Components;
phase.fvcoHz=plan_comp.fvcoFrac;
phase.multsynth=plan_comp.GetOutputChannel((byte)cfg.Driver_Index).dividerID;
// This overwrites isMSEnabled to track whether the initial offset is non-zero.
// Legacy_Apply_Phase_And_Frequency_Adjust sets it back to true for any output that is not powered
// down.
phase.isMSEnabled=!(cfg.Initial_Phase_Offset == 0d);
// Both phase values are rounded to three decimals of a nanosecond; for example, 1.2345 becomes
// 1.235 (round-half-even can change ties).
phase.initialPhaseOffset_ns=Math.Round(cfg.Initial_Phase_Offset,3);
phase.isFreqAdjustOn=false;
phase.phaseStepSize_ns=Math.Round(cfg.Phase_Offset_Step_Size,3);
        }
        private void Set_FreqOffSet(FreqPhaseAdjust phase,Si533xClockOutputConfig cfg) {
OutputClockComponents o=Legacy_Plan.Components.GetOutputChannel((byte)cfg.Driver_Index);
byte od=o.dividerOD;
phase.foutHz=LegacyRationalFraction.multiply(new LegacyRationalFraction((long)od),o.freqFrac);
// The output frequency is OD times the divider frequency when OD is above 1; for example, 50 MHz
// with OD 2 gives 100 MHz.
if(od > 1) {
phase.foutHz=((int)od * o.freqFrac);
} else {
phase.foutHz=o.freqFrac;
}
phase.isFreqAdjustOn=cfg.Frequency_Offset_Step_Size > 0d;
double fout=phase.foutHz.ConvertToDouble();
// The step size is a percent of fout rounded to four decimals; for example, 0.01 at 100 MHz gives
// 100e6 × 0.0001 = 10,000 Hz.
phase.freqStepSize_Hz=fout * (Math.Round(cfg.Frequency_Offset_Step_Size,4) / 100d);
        }
        /// <summary>
        /// Empty by default; a subclass supplies pin setup for NVM targets.
        /// </summary>
        protected virtual void Legacy_Apply_Pin_Configuration(FlexClkHelper helper,FlexClk dut) {
        }
        protected virtual void Legacy_Apply_Frequency_Plan(FlexClkHelper helper) {
bool is_nvm=Design.Target == DeviceTarget.NVM;
helper.ApplyFrequencyPlan(Legacy_Plan.Components,Design.Part_ID == PartID.Si5356A,false,is_nvm);
        }
        protected virtual void Legacy_Configure_Ouput_Drivers(FlexClkHelper helper) {
// Counts outputs with Index below 4 but then reads Outputs by position. The order of steps assumes
// those outputs occupy positions 0 to cnt−1.
int cnt=Design.Config.Outputs.Items.Count(a=>a.Index < 4);
OutputDriverComponents[] outDrivers=new OutputDriverComponents[cnt];
bool is_zdm=Design.Config.Misc.Profiles[0].Enable_ZDM;
for(int i=0;
i < cnt;
i++) {
Si533xClockOutputConfig o=Design.Config.Outputs[i];
byte drvInversionCode=0;
// LVDS outputs get inversion code 2; every other format keeps 0.
if(o.Format.Mode == OutputModeID.LVDS) {
drvInversionCode=2;
}
outDrivers[i]=new OutputDriverComponents() {isEnabled=o.Mode == ClockConfigMode.Enabled,isPowered=o.Mode != ClockConfigMode.PowerDown,drvConfig=Si533xLegacyUtils.Get_Legacy_OutputType(o.Format.Mode,o.Format.IO_Voltage),drvStateCode=(byte)Si533xLegacyUtils.Get_Legacy_Driver_Disabled_State(o.Format.Disabled_State),drvInversionCode=drvInversionCode,};
// When ZDM is enabled in the first profile, the fourth driver's state code is forced to 3,
// overriding its disabled-state mapping.
if(is_zdm && i == 3) {
outDrivers[i].drvStateCode=3;
}
}
Legacy_Plan.Outputs=outDrivers;
helper.SetOutputDrivers(outDrivers);
        }
        protected virtual void Extra_Post_Deserialize(Si533xDesign design) {
        }
        private string FormatFileComment(string msg) {
return msg.FormatFileComment(76);
        }
        /// <summary>
        /// Messages go to the shared timing logger under the frequency-plan source.
        /// </summary>
        protected static void Log_Plan(string msg_fmt,params object[] msg_fmt_args) {
TimingLogger.OnMiscMessage(LogSource.FreqPlan,null,msg_fmt,msg_fmt_args);
        }
        /// <summary>
        /// The offline device is built from the design's part ID alone.
        /// </summary>
        protected override Si533xEasyDUT Create_Offline_DUT() {
return new Si533xEasyDUT(Design.Part_ID);
        }
    }
}
