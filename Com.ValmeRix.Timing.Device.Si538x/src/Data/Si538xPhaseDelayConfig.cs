/*
 * Keeps one phase-delay entry per assignable N divider of a design, writes each entry's encoded
 * register to the device, and warns when zero delay buffer mode is enabled while divider 0 has a
 * nonzero delay goal. The design constructor sizes the list, then Assign_Design binds each entry
 * to the design and a divider index.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Com.ValmeRix.Timing.Device.Data;
  using Misc;
  using IO;
  using Com.ValmeRix.Timing.Misc;
  using global::A;


  [Serializable]
  public class Si538xPhaseDelayConfig: Si538xNotifyPropertyChanged, IDesignCheck {
    public Si538xPhaseDelayConfig() {
    }

    public Si538xPhaseDelayConfig(Si538xDesign design) : base(design) {

      this.Delays = new HGL<Si538xPhaseDelayForDivider>();

      // Only the count of dividers matters here; entries get their indexes later.
      foreach (var i in this.Design.Meta.Assignable_N_Dividers()) {
        this.Delays.Add(new Si538xPhaseDelayForDivider());
      }
      // Must follow filling the list, because Assign_Design matches entries to dividers by
      // position.
      this.Assign_Design(design);
    }


    // Public properties
    public static readonly string Delays_Key = "Delays";
    public HGL<Si538xPhaseDelayForDivider> Delays {
      get { return GetValue<HGL<Si538xPhaseDelayForDivider>>(Delays_Key);  }
      set { bool ch = SetValue(Delays_Key, value); }
    }

    // Methods
    public void Write(Si538xEasyDUT edut) {
      // Without a frequency plan, nothing is written to the device.
      if (this.Design.Plan == null) {
        return;
      }
      foreach (Si538xPhaseDelayForDivider d in this.Delays) {
        edut.Set_N_Delay(d.Index, d.Encode().Register);
      }
    }

    public DesignCheckResult Check(bool ignore_incomplete_data_entry) {
      var result = new DesignCheckResult();
      // An empty Delays list makes First() throw here.
      if (!this.Delays.First().Design.Has_Plan) {
        return result;
      }

      Si538xPhaseDelayForDivider p = this.Delays.FirstOrDefault(d => d.Index == 0);
      if (p != null) {
        if ((p.Delay_Time_Goal != 0) && (this.Design.Meta.Is_ZDB_Enabled)) {
          DesignCheckIssue issue = result.Add_Warning(PlanCalc.None, "Input to output delay is determined by skew configuration when enabling zero delay buffer");
        };
      }
      return result;
    }
    internal void Assign_Design (Si538xDesign design) {
      this.Design = design;

      List<int> divs = this.Design.Meta.Assignable_N_Dividers().ToList();
      // Entry i gets the i-th divider number, so dividers {0, 2, 3} give indexes 0, 2 and 3.
      for (int i = 0; i < this.Delays.Count; ++i) {
        var itm = this.Delays[i];
        itm.Design = design;
        itm.Index = divs[i];
      }

    }
  }
}
