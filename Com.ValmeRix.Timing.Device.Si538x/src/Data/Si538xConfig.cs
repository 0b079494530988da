/*
 * Holds the full configuration of one Si538x-family design as a set of optional sections: crystal,
 * reference, inputs, outputs, PLLs, monitor, ZDB, phase delay, DCO, MCU firmware, planner priority
 * and hitless-switching helper. The design-based constructor decides which sections exist from the
 * design's architecture, part and meta flags. Every section property goes through SLZ and OLZ with
 * a string key. Write pushes each present section to an Si538xEasyDUT in a fixed order. Check
 * gathers section checks and whole-design rules into one DesignCheckResult. Three mode setters
 * re-run frequency planning through the design after they adjust related outputs or PLLs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using A;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
  /// <summary>
  /// Exposes the design's sections by keyed properties; XML names come from the attributes on the
  /// properties, and members marked XmlIgnore are computed and not serialized.
  /// </summary>
  [Serializable]
  [VT]
  public class Si538xConfig : DesignConfig<Si538xDesign, Si538xDesignClockInputConfigList, Si538xDesignClockOutputConfigList>
  {
    /// <summary>
    /// Keys passed to SLZ and OLZ by the section properties; the readonly ones are computed through
    /// XDF.ZZ once, when the type is first used.
    /// </summary>
    public static readonly string XA_XB_Key = XDF.ZZ(151080);
    public static readonly string Ref_Key = XDF.ZZ(274343);
    public static readonly string PLLs_Key = XDF.ZZ(164109);
    public static readonly string Monitor_Key = XDF.ZZ(274350);
    public static readonly string ZDB_Key = XDF.ZZ(274365);
    public static readonly string Phase_Delay_Key = XDF.ZZ(274372);
    /// <summary>
    /// This field and the other non-readonly key fields get no value in this class.
    /// </summary>
    public static string Enhanced_Phase_Delay_Key;
    public static readonly string DCO_Key = XDF.ZZ(274395);
    public static string Si5383_Key;
    public static readonly string Misc_Key = XDF.ZZ(274402);
    public static string Planner_Priority_Key;
    public static string Si5388_Key;
    public static string Application_ID_Key;
    public static string HSW_Helper_Key;
    public static string Si539xP_Unlock_Mode_Key;
    public static string Wireless_Unlock_Mode_Key;

    /// <summary>
    /// Parameterless constructor, as XML deserialization needs; it builds no sections and only sets
    /// the wireless unlock mode, whose setter does its follow-up work only when Design is non-null
    /// and not constructing or deserializing.
    /// </summary>
    public Si538xConfig()
    {
      this.Wireless_Unlock_Mode = Si538xWirelessUnlockMode.Off;
    }

    /// <summary>
    /// Links itself as the design's Config before any section is built, then creates sections only
    /// where the design supports them, so optional sections (Ref, ZDB, phase delay, DCO, MCU,
    /// planner priority, HSW helper) stay null otherwise.
    /// </summary>
    public Si538xConfig(Si538xDesign design)
      : base(design)
    {
      ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) design).Config = this;
      this.XA_XB = new Si538xXAXBConfig(design);
      // Set_Defaults is called right after XA_XB is built and before the inputs, outputs and PLLs exist.
      this.XA_XB.Set_Defaults();
      // Ref exists only on the Si5348 architecture; Write and Check both treat a null Ref as
      // absent.
      if (this.Design.Arch_ID == Si538xArchID.Si5348)
        this.Ref = new Si538xRefConfig(design);
      this.Inputs = new Si538xDesignClockInputConfigList(design);
      this.Outputs = new Si538xDesignClockOutputConfigList(design);
      this.PLLs = new Si538xPLLConfigList(design);
      this.Misc = new Si538xMiscConfig(design);
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Part.Supports_ZDB)
        this.ZDB = new Si538xZDBConfig(design);
      // Every architecture except Si5347 gets both phase-delay sections; which one is written is
      // chosen later in Write from the meta flags.
      if (this.Design.Arch_ID != Si538xArchID.Si5347)
      {
        this.Phase_Delay = new Si538xPhaseDelayConfig(design);
        this.Enhanced_Phase_Delay = new Si538xEnhancedPhaseDelayConfig(design);
      }
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_DCO)
        this.DCO = new Si538xDCOConfig(design);
      // At most one of the two MCU sections is normally relevant; FW1pps prefers Si5383 when both
      // are set.
      if (this.Design.Si5383 != null)
        this.Si5383 = new Si5383MCUConfig(design);
      if (this.Design.Si5388 != null)
        this.Si5388 = new Si5388MCUConfig(design);
      this.Monitor = new Si538xMonitorConfig(design);
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_Planner_Priority)
        this.Planner_Priority = new Si538xPlannerPriority(this.Design);
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_HSW())
        this.HSW_Helper = new Si538xHitlessSwitchingHelper(design);
      // Default modes are set last, after all sections exist.
      this.Application_ID = Si538xApplicationID.None;
      this.Wireless_Unlock_Mode = Si538xWirelessUnlockMode.Off;
    }

    /// <summary>
    /// Serialized under the element name XAXB rather than the property name.
    /// </summary>
    [XmlElement(ElementName = "XAXB")]
    public Si538xXAXBConfig XA_XB
    {
      get
      {
        return this.SLZ<Si538xXAXBConfig>(Si538xConfig.XA_XB_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.XA_XB_Key, (object) value);
      }
    }

    public Si538xRefConfig Ref
    {
      get
      {
        return this.SLZ<Si538xRefConfig>(Si538xConfig.Ref_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.Ref_Key, (object) value);
      }
    }

    /// <summary>Whether a PLL of the design uses fine hitless switching (the PLL view watches it on the design's config).</summary>
    [XmlIgnore]
    public bool Fine_Hitless_Switching => PLLs.Any(pll => pll.Fine_Hitless_Switching);

    /// <summary>
    /// Each list entry is written as a PLL element, and null entries are kept in the XML.
    /// </summary>
    [XmlArrayItem(ElementName = "PLL", IsNullable = true)]
    public Si538xPLLConfigList PLLs
    {
      get
      {
        return this.SLZ<Si538xPLLConfigList>(Si538xConfig.PLLs_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.PLLs_Key, (object) value);
      }
    }

    public Si538xMonitorConfig Monitor
    {
      get
      {
        return this.SLZ<Si538xMonitorConfig>(Si538xConfig.Monitor_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.Monitor_Key, (object) value);
      }
    }

    public Si538xZDBConfig ZDB
    {
      get
      {
        return this.SLZ<Si538xZDBConfig>(Si538xConfig.ZDB_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.ZDB_Key, (object) value);
      }
    }

    public Si538xPhaseDelayConfig Phase_Delay
    {
      get
      {
        return this.SLZ<Si538xPhaseDelayConfig>(Si538xConfig.Phase_Delay_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.Phase_Delay_Key, (object) value);
      }
    }

    public Si538xEnhancedPhaseDelayConfig Enhanced_Phase_Delay
    {
      get
      {
        // Uses its own XDF.ZZ key rather than a static key field.
        return this.SLZ<Si538xEnhancedPhaseDelayConfig>(XDF.ZZ(273073));
      }
      set
      {
        this.OLZ(XDF.ZZ(273073), (object) value);
      }
    }

    public Si538xDCOConfig DCO
    {
      get
      {
        return this.SLZ<Si538xDCOConfig>(Si538xConfig.DCO_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.DCO_Key, (object) value);
      }
    }

    public Si538xMiscConfig Misc
    {
      get
      {
        return this.SLZ<Si538xMiscConfig>(Si538xConfig.Misc_Key);
      }
      set
      {
        this.OLZ(Si538xConfig.Misc_Key, (object) value);
      }
    }

    public Si5383MCUConfig Si5383
    {
      get
      {
        return this.SLZ<Si5383MCUConfig>(XDF.ZZ(132420));
      }
      set
      {
        bool flag = this.OLZ(XDF.ZZ(132420), (object) value);
      }
    }

    /// <summary>
    /// When the design's meta does not support planner priority, each read builds a new default
    /// instance that is not passed to OLZ.
    /// </summary>
    public Si538xPlannerPriority Planner_Priority
    {
      get
      {
        if (!this.Design.Meta.Supports_Planner_Priority)
          return new Si538xPlannerPriority(this.Design);
        return this.SLZ<Si538xPlannerPriority>(XDF.ZZ(273114));
      }
      set
      {
        bool flag = this.OLZ(XDF.ZZ(273114), (object) value);
      }
    }

    public Si5388MCUConfig Si5388
    {
      get
      {
        return this.SLZ<Si5388MCUConfig>(XDF.ZZ(132489));
      }
      set
      {
        this.OLZ(XDF.ZZ(132489), (object) value);
      }
    }

    /// <summary>
    /// Same object as FW1pps, cast to the firmware base type; null when neither MCU section is set.
    /// </summary>
    public Si538xFirmwareMCUConfig FW
    {
      get
      {
        return (Si538xFirmwareMCUConfig) this.FW1pps;
      }
    }

    /// <summary>
    /// Picks the Si5383 section first, then Si5388, else null; Check passes this value as the FW
    /// section.
    /// </summary>
    public Si538xFirmware1ppsMCUConfig FW1pps
    {
      get
      {
        if (this.Si5383 != null)
          return (Si538xFirmware1ppsMCUConfig) this.Si5383;
        if (this.Si5388 != null)
          return (Si538xFirmware1ppsMCUConfig) this.Si5388;
        return (Si538xFirmware1ppsMCUConfig) null;
      }
    }

    public Si538xApplicationID Application_ID
    {
      get
      {
        return this.SLZ<Si538xApplicationID>(XDF.ZZ(273147));
      }
      set
      {
        // Same guard as the other mode setters. Unless TLZ returns true and the design exists and
        // is not being built or loaded, TN and OnFreqPlanNeedsCalc are skipped.
        if (!this.TLZ(XDF.ZZ(273147), (object) value))
          return;
        // Follow-up runs only for an existing design that is not being built or loaded, so
        // constructors and XML loading can set the value without triggering recalculation.
        Si538xDesign design = this.Design;
        bool flag;
        if (design == null)
          flag = false;
        else
          flag = !design.Is_Constructing_Or_Deserializing;
        if (!flag)
          return;
        // TN runs before OnFreqPlanNeedsCalc, so the grade-fixed frequencies, inputs and reference mode are already
        // updated when OnFreqPlanNeedsCalc is called.
        this.TN();
        this.Design.OnFreqPlanNeedsCalc(XDF.ZZ(273176));
      }
    }

    public Si538xHitlessSwitchingHelper HSW_Helper
    {
      get
      {
        return this.SLZ<Si538xHitlessSwitchingHelper>(XDF.ZZ(273227));
      }
      set
      {
        bool flag = this.OLZ(XDF.ZZ(273227), (object) value);
      }
    }

    public Si539xPUnlockMode Si539xP_Unlock_Mode
    {
      get
      {
        return this.SLZ<Si539xPUnlockMode>(XDF.ZZ(273248));
      }
      set
      {
        // When TLZ returns false, none of the follow-up work below runs. Nothing is propagated and
        // OnFreqPlanNeedsCalc is not called.
        if (!this.TLZ(XDF.ZZ(273248), (object) value))
          return;
        Si538xDesign design = this.Design;
        bool flag;
        if (design == null)
          flag = false;
        else
          flag = !design.Is_Constructing_Or_Deserializing;
        if (!flag)
          return;
        // In Everything mode every output's N_Divider is reset to its Fixed_N_Divider before the
        // frequency plan is recalculated; other modes leave dividers as they are.
        if (value == Si539xPUnlockMode.Everything)
        {
          foreach (Si538xClockOutputConfig clockOutputConfig in (Collection<Si538xClockOutputConfig>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Outputs)
            clockOutputConfig.N_Divider = clockOutputConfig.Fixed_N_Divider;
        }
        this.Design.OnFreqPlanNeedsCalc(XDF.ZZ(273287));
      }
    }

    public Si538xWirelessUnlockMode Wireless_Unlock_Mode
    {
      get
      {
        return this.SLZ<Si538xWirelessUnlockMode>(XDF.ZZ(273350));
      }
      set
      {
        // Same guard pattern as the other mode setters: no follow-up unless TLZ returns true and
        // the design is live.
        if (!this.TLZ(XDF.ZZ(273350), (object) value))
          return;
        Si538xDesign design = this.Design;
        bool flag;
        if (design == null)
          flag = false;
        else
          flag = !design.Is_Constructing_Or_Deserializing;
        if (!flag)
          return;
        // Turning the mode Off restores PLL B's loop settings, clearing OLPD_Gain and setting
        // Fzero_Scale back to 1; First throws InvalidOperationException if no PLL has ID B.
        if (value == Si538xWirelessUnlockMode.Off)
        {
          Si538xPLLConfig si538xPllConfig = ((IEnumerable<Si538xPLLConfig>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.PLLs).First<Si538xPLLConfig>(pll => pll.ID == Si538xPLLID.B);
          si538xPllConfig.OLPD_Gain = new int?();
          si538xPllConfig.Fzero_Scale = 1;
        }
        this.Design.OnFreqPlanNeedsCalc(XDF.ZZ(273391));
      }
    }

    /// <summary>
    /// Looks up the global entry whose Mode equals the current unlock mode, giving the default
    /// value when no entry matches.
    /// </summary>
    public Si539xPUnlockModeInfo Si539xP_Unlock_Info
    {
      get
      {
        return Si538xGlobals.Si539xP_Unlock_Info.FirstOrDefault<Si539xPUnlockModeInfo>(new Func<Si539xPUnlockModeInfo, bool>(this.IsCurrentUnlockMode));
      }
    }

    /// <summary>
    /// Pushes every present section to the device object in a fixed order.
    /// </summary>
    public void Write(Si538xEasyDUT edut)
    {
      // Apply runs before any section is written.
      if (this.Design.Meta.Supports_HSW_Helper)
        this.HSW_Helper.Apply();
      this.XA_XB.Write(edut);
      this.Inputs.Write(edut);
      this.Outputs.Write(edut);
      // PLLs are skipped for designs without a frequency plan on inputs and outputs.
      if (!this.Design.Has_No_Freq_Plan_Inputs_And_Outputs)
        this.PLLs.Write(edut);
      this.Monitor.Write(edut);
      if (this.ZDB != null)
        this.ZDB.Write(edut);
      this.Misc.Write(edut);
      if (this.Ref != null)
        this.Ref.Write(edut);
      // Only one phase-delay section is written: the enhanced one when the meta supports it,
      // otherwise the plain one.
      if (this.Design.Meta.Supports_Phase_Delay)
      {
        if (this.Design.Meta.Supports_Enhanced_Phase_Delay)
          this.Enhanced_Phase_Delay.Write(edut);
        else
          this.Phase_Delay.Write(edut);
      }
      if (this.Design.Meta.Supports_DCO && this.DCO != null)
        this.DCO.Write(edut);
      if (this.Si5383 != null)
        this.Si5383.Write(edut);
      if (this.Si5388 != null)
        this.Si5388.Write(edut);
      // Runs after all sections are written, so for B1 dies PADPIO_PWR_SEL ends as 0 whatever an
      // earlier section set.
      if (edut.Die_Revision == Si538xDieRevision.B1)
        edut.Set(Si5380Field.PADPIO_PWR_SEL, 0UL);
      // ID registers are written only for the EasyBuildHardware and Autoprogrammer targets.
      if (this.Design.Target == DeviceTarget.EasyBuildHardware || this.Design.Target == DeviceTarget.Autoprogrammer)
        edut.Set_ID_Registers(this.Design);
    }

    /// <summary>
    /// Builds one result from section checks plus design-wide rules; ignore_incomplete_data_entry
    /// suppresses the rules about missing inputs, outputs and ZDB assignments.
    /// </summary>
    public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
    {
      DesignCheckResult result = new DesignCheckResult();
      // Designs flagged Is_FOTF_Franken_Design skip every check and get an empty result.
      if (this.Design.Is_FOTF_Franken_Design)
        return result;
      // Sections are passed even when null, for example Ref on non-Si5348 designs or DCO when
      // unsupported.
      result.Add(ignore_incomplete_data_entry, (IDesignCheck) this.FW, (IDesignCheck) this.XA_XB, (IDesignCheck) this.Ref, (IDesignCheck) this.Inputs, (IDesignCheck) this.Outputs, (IDesignCheck) this.DCO, (IDesignCheck) this.HSW_Helper, (IDesignCheck) this.PLLs, (IDesignCheck) this.Monitor, (IDesignCheck) this.ZDB, (IDesignCheck) this.Misc);
      // P-like grades need grade-fixed info; with availability None a single error naming
      // Part_Grade_Fixed is added and the gap and N-divider rules are skipped.
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Is_P_Like_Grade)
      {
        if (this.Design.Part_Grade_Fixed_Info.Availability == Si538xGradeAvailability.None)
        {
          DesignCheckIssue designCheckIssue = result.Add_Error((PlanCalc) 1, XDF.ZZ(273446) + ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Part_Grade_Fixed + XDF.ZZ(273459), new object[0]);
        }
        else
        {
          if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Enforce_P_Like_Rule_Restrictions)
          {
            DesignCheckResult collection = Si538xUtils.Check_For_PICAL_Output_Gap_Violation(this.Design, this.Design.Part_Grade_Fixed_Info);
            result.Issues.AddRange((IEnumerable<DesignCheckIssue>) collection.Issues);
          }
          // Two output pairs, looked up by name, must share the same fixed N divider; see
          // CheckOutputPairNDividers.
          if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Enforce_P_Like_N_Divider_Restrictions)
          {
            Si538xClockOutputConfig firstOutput = ((DesignClockConfigList<Si538xClockOutputConfig, Si538xDesign>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Outputs)[XDF.ZZ(117151)];
            this.CheckOutputPairNDividers(result, firstOutput, ((DesignClockConfigList<Si538xClockOutputConfig, Si538xDesign>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Outputs)[XDF.ZZ(118314)]);
            this.CheckOutputPairNDividers(result, ((DesignClockConfigList<Si538xClockOutputConfig, Si538xDesign>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Outputs)[XDF.ZZ(118325)], ((DesignClockConfigList<Si538xClockOutputConfig, Si538xDesign>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Outputs)[XDF.ZZ(118334)]);
          }
        }
      }
      if (!ignore_incomplete_data_entry)
      {
        // With no free-run-only PLL and zero inputs used, a Ref feeding two or more PLLs is
        // accepted; otherwise missing inputs is an error if any output is used and a warning if
        // none is.
        if (!((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Has_Free_Run_Only_PLL() && ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Num_Inputs_Used == 0)
        {
          Si538xRefConfig si538xRefConfig = ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Ref;
          if (si538xRefConfig == null || si538xRefConfig.PLLs_Assigned_To().Count <= 1)
          {
            if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Num_Outputs_Used > 0)
              result.Add_Error((PlanCalc) 1, TimingDeviceGlobals.No_Inputs_Has_Outputs_Error, new object[0]);
            else
              result.Add_Warning((PlanCalc) 1, TimingDeviceGlobals.No_Inputs_Warning, new object[0]);
          }
        }
        // No outputs used gives only a warning; otherwise any PLL still needing an output
        // assignment gives an error listing those PLL names, joined through AZ.
        if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Num_Outputs_Used == 0)
          result.Add_Warning((PlanCalc) 1, TimingDeviceGlobals.No_Outputs_Warning, new object[0]);
        else if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.PLL_Names_Needing_Assignment_To_Output().Count > 0)
          result.Add_Error((PlanCalc) 1, XDF.ZZ(273506), new object[1]{ (object) ((PelsaRel<string>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.PLL_Names_Needing_Assignment_To_Output()).AZ(XDF.ZZ(105962)) });
      }
      // An enabled, valid ZDB whose PLL uses hitless switching is an error; the message gains a
      // middle part only when the meta reports more than one available PLL.
      if (this.ZDB != null && this.ZDB.Enable && this.ZDB.Is_Valid && this.ZDB.PLL.Is_Hitless_Switching_Used)
      {
        string str = XDF.ZZ(273589);
        if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Num_PLLs_Avail > 1)
          str = str + XDF.ZZ(273664);
        string str2 = str + XDF.ZZ(273687);
        result.Add_Error((PlanCalc) 1, str2, new object[0]);
      }
      // Phase-delay sections are checked here, outside the main list, and only when non-null and
      // supported by the meta.
      if (this.Enhanced_Phase_Delay != null && ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_Enhanced_Phase_Delay)
        result.Add(ignore_incomplete_data_entry, (IDesignCheck) this.Enhanced_Phase_Delay);
      if (this.Phase_Delay != null && ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_Phase_Delay)
        result.Add(ignore_incomplete_data_entry, (IDesignCheck) this.Phase_Delay);
      // Warns when a static phase delay is in use, either a non-zero static delay or the enhanced
      // section's Static_Enable true, and only when support is FactoryWithWarning; the extra text
      // is added only if dynamic phase delay is supported.
      if ((((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Has_Non_Zero_Static_Phase_Delay_Configured || ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_Enhanced_Phase_Delay && ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Enhanced_Phase_Delay != null && ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Enhanced_Phase_Delay.Static_Enable == true) && ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Static_Phase_Delay_Support == Si538xStaticPhaseDelaySupport.FactoryWithWarning)
      {
        string str = !((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Supports_Dynamic_Phase_Delay ? "" : XDF.ZZ(273736);
        result.Add_Warning((PlanCalc) 0, XDF.ZZ(273751) + str + ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.IO_Delay_Label_Short + XDF.ZZ(273800), new object[0]);
      }
      if (this.ZDB != null && this.ZDB.Enable && !ignore_incomplete_data_entry)
      {
        // Exactly one output on the ZDB PLL is an error; zero or two or more outputs pass this
        // rule.
        int num1 = this.ZDB.PLL.Assigned_Outputs.Count<Si538xClockOutputConfig>();
        if (num1 == 1)
        {
          DesignCheckResult collection = result;
          PlanCalc plan_num = (PlanCalc) 1;
          string format = XDF.ZZ(273960);
          object[] objArray = new object[1];
          int index = 0;
          Si538xPLLConfig pll = this.ZDB.PLL;
          string user_Name = pll.User_Name;
          objArray[index] = (object) user_Name;
          DesignCheckIssue designCheckIssue = collection.Add_Error(plan_num, format, objArray);
        }
        // Errors when the ZDB PLL has no input outside ZDB; with no assigned inputs Any is false,
        // so that case errors too. Si5341 gets a message without the PLL name.
        if (!this.ZDB.PLL.Assigned_Inputs.Any<ISi538xRefOrInputConfig>(input => !input.Is_Assigned_To_ZDB))
        {
          Si538xArchID archId = this.Design.Arch_ID;
          if (archId != Si538xArchID.Si5341)
          {
            DesignCheckResult collection = result;
            PlanCalc plan_num = (PlanCalc) 1;
            string format = XDF.ZZ(274132);
            object[] objArray = new object[1];
            int index = 0;
            Si538xPLLConfig pll = this.ZDB.PLL;
            string user_Name = pll.User_Name;
            objArray[index] = (object) user_Name;
            DesignCheckIssue designCheckIssue = collection.Add_Error(plan_num, format, objArray);
          }
          else
          {
            DesignCheckIssue designCheckIssue = result.Add_Error((PlanCalc) 1, XDF.ZZ(274053), new object[0]);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Adds an error when two outputs in the plan have different fixed N dividers; it does nothing
    /// if either output is null or excluded from the plan.
    /// </summary>
    private void CheckOutputPairNDividers(DesignCheckResult result, Si538xClockOutputConfig first, Si538xClockOutputConfig second)
    {
      if (first == null || !((ClockConfig) first).Include_In_Freq_Plan || (second == null || !((ClockConfig) second).Include_In_Freq_Plan))
        return;
      int? fixedNDivider1 = first.Fixed_N_Divider;
      int? fixedNDivider2 = second.Fixed_N_Divider;
      // Equal only when both values match or both are null: 5 and 5 pass, null and null pass, 5
      // and null add an error.
      if ((fixedNDivider1.GetValueOrDefault() == fixedNDivider2.GetValueOrDefault() ? (fixedNDivider1.HasValue == fixedNDivider2.HasValue ? 1 : 0) : 0) != 0)
        return;
      // The message names both outputs and shows their frequencies at finest precision.
      DesignCheckIssue designCheckIssue = result.Add_Error((PlanCalc) 1, ((ClockFrequency) first).Frequency.ToFreqString(RationalFraction.FormatMode.Finest, RationalFraction.HOL.One, 16) + XDF.ZZ(143725) + ((ClockFrequency) second).Frequency.ToFreqString(RationalFraction.FormatMode.Finest, RationalFraction.HOL.One, 16) + XDF.ZZ(274223) + ((ClockConfig) first).Name + XDF.ZZ(105300) + ((ClockConfig) second).Name + XDF.ZZ(274266), new object[0]);
    }

    /// <summary>
    /// Brings the config in line with the part's grade after an Application_ID change, before the
    /// plan is recalculated.
    /// </summary>
    internal void TN()
    {
      foreach (Si538xClockOutputConfig clockOutputConfig in (Collection<Si538xClockOutputConfig>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Outputs)
      {
        // The condition is tested per output; for a P-like grade with grade info, every output
        // takes the first frequency from Output_Frequencies_PICAL(1).
        if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Is_P_Like_Grade && this.Design.Part_Grade_Fixed_Info != null)
          clockOutputConfig.Frequency = ((IEnumerable<RationalFraction>) this.Design.Part_Grade_Fixed_Info.Output_Frequencies_PICAL(1)).First<RationalFraction>();
      }
      // P-like grades do not keep ZDB: an enabled ZDB is turned off through the meta.
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Is_P_Like_Grade && (this.ZDB?.Enable ?? false))
        ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Disable_ZDB();
      if (((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Meta.Is_P_Like_Grade)
      {
        // P-like grades clear Gapped_Clock on every input, and on the Si5341 variant also reset
        // every input's Mode to its default value.
        foreach (Si538xClockInputConfig siG538xClockInputConfig in (Collection<Si538xClockInputConfig>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Inputs)
          siG538xClockInputConfig.Gapped_Clock = false;
        if (this.Design.Variant_ID == Si538xVariantID.Si5341)
          ((DesignClockConfigList<Si538xClockInputConfig, Si538xDesign>) ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.Inputs).ForEach(input => ((ClockConfig) input).Mode = default(ClockConfigMode));
      }
      // Runs for every grade: if the crystal section has a fixed reference with a mode, XA_XB
      // takes that mode; otherwise it is left unchanged.
      Si538xXAXBConfig.FixedReference fixedReference = ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.XA_XB.Fixed_Reference;
      if (fixedReference == null || !fixedReference.Mode.HasValue)
        return;
      ((SingleDeviceDesign<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xPart, Si538xRegmapSetting, Si538xRegmapRegister>) this.Design).Config.XA_XB.Mode = fixedReference.Mode.Value;
    }

    /// <summary>
    /// Predicate for Si539xP_Unlock_Info, comparing each entry's Mode with the current unlock mode.
    /// </summary>
    private bool IsCurrentUnlockMode(Si539xPUnlockModeInfo info)
    {
      return info.Mode == this.Si539xP_Unlock_Mode;
    }

    /// <summary>
    /// The design's N dividers, all available to the PLLs.
    /// </summary>
    [XmlIgnore]
    public List<Si538xNDividerSelection> N_Dividers => Enumerable.Range(0, this.Design.Meta.Max_Num_N_Dividers).Select(i => new Si538xNDividerSelection { Enabled = true }).ToList();

    /// <summary>
    /// The design's name, its design ID.
    /// </summary>
    [XmlIgnore]
    public string Design_Name => this.Design?.Design_ID;

    /// <summary>
    /// The external reference, the name the reference selector page watches: the REF input's config.
    /// </summary>
    [XmlIgnore]
    public Si538xRefConfig External_Reference => this.Ref;
  }
}
