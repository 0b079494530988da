using System;
using System.Collections.Generic;

using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
  public class Si538xFrequencyInputsExpressionEvaluator : FrequencyInputsExpressionEvaluator
  {
    private Si538xDesign _Design;

    /// <summary>
    /// Uses all outputs of the design configuration.
    /// </summary>
    public Si538xFrequencyInputsExpressionEvaluator(Si538xDesign design, Boolean auto_evaluate_on_frequency_change)
      : this(design, design.Config.Outputs, auto_evaluate_on_frequency_change)
    {
    }

    public Si538xFrequencyInputsExpressionEvaluator(Si538xDesign design, IEnumerable<ClockConfig> outputs, Boolean auto_evaluate_on_frequency_change)
      : base(auto_evaluate_on_frequency_change, true)
    {
      _Design = design;

      // The crystal is registered only when the design has one; inputs and outputs are always
      // added.
      if (design.Config.XA_XB != null)
        Add("XA_XB", design.Config.XA_XB);

      Add(design.Config.Inputs);
      Add(outputs);
    }

    /// <summary>
    /// Before each calculation, when the design has a crystal, every listed identifier is bound
    /// to the crystal frequency, so expressions naming any of them see that value.
    /// </summary>
    protected override void Before_Calculate()
    {
      if (_Design.Config.XA_XB != null)
      {
        foreach (String id in new String[] { "F2p2", "F2p1", "XA_XB", "XA", "XB", "PD", "Pdivf", "CKUIISELECT" })
        {
          Add_Constant(id, _Design.Config.XA_XB.Frequency);
        }
      }
    }
  }
}
