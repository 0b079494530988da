/*
 * Holds per-design defaults that decide which estimated-power features are offered and which
 * theta-JA modes apply. The base class turns every feature flag on but returns NaN for every
 * theta-JA value, so EVB and JEDEC modes are off until a subclass overrides the Theta_JA methods.
 * The JEDEC airflows are found by probing each airflow for a non-NaN theta-JA value, and mode
 * support is derived from those probes. Default preferences take the first supported mode, and
 * Fix_Power_Prefs repairs stored preferences against the current support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using LN = Com.ValmeRix.Timing.Misc.Localization.TimingDeviceStrings;

namespace Com.ValmeRix.Timing.Device.Misc {
  //
  //
  //
  public class EstimatedPowerHelper <TDesign> : IEstimatedPowerHelper where TDesign : ISingleDeviceDesignWithPlan {

    public readonly TDesign Design;
    ISingleDeviceDesignWithPlan IEstimatedPowerHelper.Design { get { return Design; } }

    //
    //
    //
    public EstimatedPowerHelper(TDesign design) {
      Design = design;
    }

    //
    //
    //
    public virtual bool                 Any           { get { return Any_Power || Tj; } }

    public virtual bool                 Any_Power     { get { return Total_Power || On_Chip_Power; } }
    public virtual bool                 Total_Power   { get { return true; } }
    public virtual bool                 On_Chip_Power { get { return true; } }

    public virtual bool                 Tj            { get { return true; } }

    public virtual bool                 Configurable_Ta      { get { return true;  } }
    /// <summary>
    /// Airflow is configurable only when the probe finds a real airflow choice. A single None entry
    /// counts as no choice, which only an overriding Supported_JEDEC_Airflows can produce.
    /// </summary>
    public virtual bool                 Configurable_Airflow { get { var Supported_JEDEC_Airflows = this.Supported_JEDEC_Airflows().ToList();
                                                                                  if (Supported_JEDEC_Airflows.Count == 0) return false;
                                                                                  if (Supported_JEDEC_Airflows.Count == 1 && Supported_JEDEC_Airflows[0] == EstimatedPowerAirflow.None) return false;
                                                                                  return true; } }
    public virtual EstimatedPowerConfigurability Configurable_VDD { get { return EstimatedPowerConfigurability.WithPassword; } }

    /// <summary>
    /// Configurable_VDD counts as configurable unless it is None, so WithPassword still makes the
    /// whole design configurable.
    /// </summary>
    public virtual bool                 Configurable { get { return Configurable_Ta || Configurable_Airflow || Configurable_VDD != EstimatedPowerConfigurability.None; } }

    //
    //
    //
    public virtual double Theta_JA_EVB() {
      // NaN means no EVB figure, and Supports_ThetaJA_EVB turns that into false.
      return double.NaN;
    } //Theta_JA_EVB

    //
    //
    //
    public virtual double Theta_JA_JEDEC(EstimatedPowerAirflow airflow) {
      return double.NaN;
    } //Theta_JA_JEDEC

    //
    //
    //
    public virtual IEnumerable <EstimatedPowerAirflow> Supported_JEDEC_Airflows() {
      foreach (var a in GlobalsCore.Enum_Values<EstimatedPowerAirflow>()) {
        // None is never a JEDEC airflow, whatever Theta_JA_JEDEC returns for it.
        if (a == EstimatedPowerAirflow.None) continue;
        var theta_ja = Theta_JA_JEDEC(a);
        if (double.IsNaN(theta_ja)) continue;
        yield return a;
      }
    } //Supported_JEDEC_Airflows

    //
    //
    //
    public virtual EstimatedPowerPrefs Create_Default_Prefs() {
      var prefs = new EstimatedPowerPrefs();
      // Takes the first supported mode in enum order. None is never supported, so it is skipped.
      // If no mode is supported, the mode stays at its new-object default.
      foreach (ThetaJAMode theta_ja_mode in GlobalsCore.Enum_Values<ThetaJAMode>()) {
        if (Supports_ThetaJA_Mode(theta_ja_mode)) {
          prefs.ThetaJA_Mode = theta_ja_mode;
          break;
        }
      }
      return prefs;
    } //Create_Default_Prefs

    //
    //
    //
    public virtual EstimatedPowerPrefs Fix_Power_Prefs(EstimatedPowerPrefs prefs) {

      // An unsupported mode throws away every stored setting in favour of fresh defaults.
      if (!Supports_ThetaJA_Mode(prefs.ThetaJA_Mode)) {
        return Create_Default_Prefs();
      }

      if (Supports_ThetaJA_JEDEC) {
        var supported_airflows = Supported_JEDEC_Airflows();
        // Supported_JEDEC_Airflows is re-probed for Any and again for Last. Supports_ThetaJA_JEDEC
        // has already proved the list non-empty, so Last has an element to return.
        if (!supported_airflows.Any(airflow => airflow == prefs.Airflow)) {
          prefs.Airflow = supported_airflows.Last();
        }
      }
      return prefs;
    } //Fix_Power_Prefs

    //
    //
    //
    public virtual bool                 Apply_Tj_Checks { get { return false; } }
    public virtual double               Max_Tj_Warn     { get { return 120; } }
    public virtual double               Max_Tj          { get { return 125; } }
    public virtual double               Max_Ta          { get { return 85; } }

    public virtual bool                 Supports_ThetaJA_Custom               { get { return false; } }
    public bool                         Supports_ThetaJA_JEDEC                { get { return Supported_JEDEC_Airflows().Any(); } }
    public bool                         Supports_ThetaJA_EVB                  { get { return !double.IsNaN(Theta_JA_EVB()); } }

    //
    //
    //
    public bool Supports_ThetaJA_Mode(ThetaJAMode mode) {
      // Any enum value not listed here throws, so new modes must be added to this switch.
      switch (mode) {
        case ThetaJAMode.None: return false;
        case ThetaJAMode.Custom: return Supports_ThetaJA_Custom;
        case ThetaJAMode.EVB: return Supports_ThetaJA_EVB;
        case ThetaJAMode.JEDEC: return Supports_ThetaJA_JEDEC;
        default: throw new NotImplementedException();
      }
    } //Supports_ThetaJA_Mode
  } //EstimatedPowerHelper
} //Com.ValmeRix.Timing.Device.Misc
