/*
 * Builds and maintains, for one PLL, a list of per-input assignment records: one per part input in
 * input order, then an optional trailing entry for the reference clock. The constructor sets each
 * entry's Assigned flag from the architecture and input rules, and gives priorities 1 to N, with
 * N+1 for the reference. VY later rebinds an existing list to the design's current inputs and adds
 * or rebinds the reference entry. The query members keep entries that are assigned and whose clock
 * is enabled, optionally ordered by Priority.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
  [Serializable]
  [VT]
  public class Si538xClockInputPLLConfigList : HGL<Si538xClockInputPLLConfig>
  {
    public Si538xClockInputPLLConfigList()
    {
    }

    public Si538xClockInputPLLConfigList(Si538xDesign design, int pll_i)
    {
      int num = 1;
      while (num <= design.Part.Num_Inputs)
      {
        Si538xClockInputConfig config1 = design.Config.Inputs[num - 1];
        Si538xClockInputPLLConfig clockInputPllConfig = new Si538xClockInputPLLConfig((ISi538xRefOrInputConfig) config1);
        // On Si5381 an input goes only to the PLL whose number equals the input's Index; for
        // example, pll_i 2 with Index 2 gives true. PLL 1 with input 1 also changes that input's
        // Mode on the shared design config. On other architectures, when a reference exists, PLL 1
        // gets its inputs forced unassigned.
        if (design.Arch_ID == Si538xArchID.Si5381)
        {
          clockInputPllConfig.Assigned = pll_i == config1.Index;
          if (pll_i == 1 && config1.Index == 1)
            config1.Mode = ClockConfigMode.OscDividerInput;
        }
        else if (design.Config.Ref != null && pll_i == 1)
          clockInputPllConfig.Assigned = false;
        // These checks only ever clear Assigned, so they override the rules above: an unavailable
        // PLL takes no inputs, and a CMOS-only input may stay assigned only on PLL 3.
        if (!design.Meta.Is_PLL_Available(pll_i))
          clockInputPllConfig.Assigned = false;
        if (pll_i != 3 && config1.Is_CMOS_Only)
          clockInputPllConfig.Assigned = false;
        // Priority is the 1-based input position, so the third input gets 3.
        clockInputPllConfig.Priority = num;
        this.Add(clockInputPllConfig);
        checked { ++num; }
      }
      if (design.Config.Ref == null)
        return;
      Si538xClockInputPLLConfig clockInputPllConfig1 = new Si538xClockInputPLLConfig((ISi538xRefOrInputConfig) design.Config.Ref);
      clockInputPllConfig1.Assigned = pll_i == 1;
      // With 4 inputs the reference gets priority 5 and sorts after every input; it is assigned
      // only to PLL 1.
      clockInputPllConfig1.Priority = checked (design.Part.Num_Inputs + 1);
      this.Add(clockInputPllConfig1);
    }

    /// <summary>
    /// First throws InvalidOperationException when no entry has that name.
    /// </summary>
    public Si538xClockInputPLLConfig this[string clock_name] => this.First<Si538xClockInputPLLConfig>((Func<Si538xClockInputPLLConfig, bool>) (c => c.Name == clock_name));

    public int Num_Assigned => this.Enabled_Configs_Sorted_By_Priority().Count<Si538xClockInputPLLConfig>();

    public IEnumerable<ISi538xRefOrInputConfig> Enabled_Clocks_Sorted_By_Priority() => this.Enabled_Configs_Sorted_By_Priority().Select<Si538xClockInputPLLConfig, ISi538xRefOrInputConfig>((Func<Si538xClockInputPLLConfig, ISi538xRefOrInputConfig>) (p => p.Clock));

    public IEnumerable<ISi538xRefOrInputConfig> Enabled_Clocks() => ((IEnumerable<Si538xClockInputPLLConfig>) this.Items).Where<Si538xClockInputPLLConfig>((Func<Si538xClockInputPLLConfig, bool>) (i => i.Assigned && i.Clock != null && i.Clock.Is_Enabled)).Select<Si538xClockInputPLLConfig, ISi538xRefOrInputConfig>((Func<Si538xClockInputPLLConfig, ISi538xRefOrInputConfig>) (i => i.Clock));

    public string Enabled_Clock_Names() => HYL.ZA("CLK", (IEnumerable) this.Enabled_Clocks().Select<ISi538xRefOrInputConfig, string>((Func<ISi538xRefOrInputConfig, string>) (c => c.Name)));

    /// <summary>
    /// OrderBy is a stable sort, so entries with equal Priority keep their list order.
    /// </summary>
    public IEnumerable<Si538xClockInputPLLConfig> Enabled_Configs_Sorted_By_Priority() => ((IEnumerable<Si538xClockInputPLLConfig>) ((IEnumerable<Si538xClockInputPLLConfig>) this.Items).Where<Si538xClockInputPLLConfig>((Func<Si538xClockInputPLLConfig, bool>) (p => p.Assigned && p.Clock.Is_Enabled)).ToList<Si538xClockInputPLLConfig>()).OrderBy<Si538xClockInputPLLConfig, int>((Func<Si538xClockInputPLLConfig, int>) (p => p.Priority));

    /// <summary>
    /// Indexes entries by position against design.Config.Inputs, so the first Num_Inputs entries
    /// must line up with the design's inputs.
    /// </summary>
    internal virtual void VY(Si538xDesign design, int pll_i)
    {
      Si538xUtils.Purge_Extra_Inputs(design.Part, this);
      int input_i = 0;
      checked
      {
        while (input_i < design.Part.Num_Inputs)
        {
          this[input_i].VY(design.Config.Inputs[input_i]);
          ++input_i;
        }
        if (design.Config.Ref == null)
          return;
        // A count equal to Num_Inputs means no reference entry exists yet, so one is appended
        // using the constructor's priority and assignment rule. Otherwise the last entry is taken
        // as the reference entry and only its Clock is rebound, which keeps its Assigned and
        // Priority.
        if (this.Count == design.Part.Num_Inputs)
          this.Add(new Si538xClockInputPLLConfig((ISi538xRefOrInputConfig) design.Config.Ref)
          {
            Priority = design.Part.Num_Inputs + 1,
            Assigned = pll_i == 1
          });
        else
          this.Last<Si538xClockInputPLLConfig>().Clock = (ISi538xRefOrInputConfig) design.Config.Ref;
      }
    }

    /// <summary>
    /// Raised when the frequency of one of the PLL's inputs changes.
    /// </summary>
    public event EventHandler Frequency_Changed;

    /// <summary>
    /// Forwards to VY, which is virtual, so any override also changes this call.
    /// </summary>
    internal void Assign_Design_To_Config(Si538xDesign design, int pll_i) => this.VY(design, pll_i);

    /// <summary>
    /// The reference clock when it is assigned to this PLL, else null.
    /// </summary>
    public ISi538xRefOrInputConfig Reference => this.Enabled_Clocks().FirstOrDefault((Func<ISi538xRefOrInputConfig, bool>) (c => c.Port_Type == Si538xInputPortType.REF));

    /// <summary>
    /// A test input: the code states none.
    /// </summary>
    public ISi538xRefOrInputConfig For_Test => (ISi538xRefOrInputConfig) null;

    /// <summary>
    /// Whether the PLL also takes the XA/XB crystal: the code does not state it.
    /// </summary>
    public bool Union_With_A_XO => false;

    /// <summary>
    /// Whether the input at this position is assigned to the PLL and enabled.
    /// </summary>
    public bool Is_Clock_Enabled(int index) => index < this.Count && this[index].Assigned && this[index].Clock != null && this[index].Clock.Is_Enabled;
  }
}
