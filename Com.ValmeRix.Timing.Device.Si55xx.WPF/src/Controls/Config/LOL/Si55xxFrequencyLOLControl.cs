/*
 * Lays out a grid with one row per PLL in the design's configuration, for editing that PLL's
 * Frequency_LOL settings: clear and set thresholds, auto-set, STB enable and the STB entries. Bind
 * builds the grid once. Each PLLRow creates its own editors, binds them to Frequency_LOL, and
 * listens to both the PLL and its Frequency_LOL, so any property change reruns Update_State.
 * Update_State refreshes the range limits and hides the editors behind a not-available text when
 * the PLL lacks the FrequencyLOL feature. It also enables the threshold and STB editors from the
 * current flags.
 */
using A;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.LOL
{
  public partial class Si55xxFrequencyLOLControl : UserControl, ISi55xxDesignBind
  {
    private Si55xxDesign design;

    public Si55xxFrequencyLOLControl()
    {
      this.InitializeComponent();
    }

    public void Bind(Si55xxDesign design)
    {
      // Only the first design is taken, and later Bind calls leave the grid as it was built.
      if (this.design == null)
      {
        this.design = design;
        this.grid.Init<PLLRow>((GridFullyDynamicControl.GridMode) 1);
        IGridFullyDynamicControlHelper helper = this.grid.Helper;
        string spacer = YFK.ZZ(34024);
        string stbHeader = YFK.ZZ(34029);
        helper.Add_Sized_Cols(new string[]
        {
          "", YFK.ZZ(5947), "", YFK.ZZ(34034), spacer, YFK.ZZ(34073), YFK.ZZ(34469), spacer, YFK.ZZ(34504), YFK.ZZ(30632),
          YFK.ZZ(34908), "", YFK.ZZ(34913), YFK.ZZ(34936), YFK.ZZ(34941), YFK.ZZ(35405), stbHeader, "", YFK.ZZ(35414), stbHeader,
          "", YFK.ZZ(35423), stbHeader, "", YFK.ZZ(35432), stbHeader, ""
        });
        foreach (Si55xxPLLConfig pll in this.design.Config.PLLs.Values)
        {
          PLLRow row = new PLLRow(pll);
          // Cell order must match the column headers above. StbEntries go in from index 3 down to
          // 0, so each row needs at least four STB entries.
          helper.Add_Cells(new FrameworkElement[]
          {
            row.NameText, row.ClearThresholdEntry, row.SetThresholdEntry, row.AutoSetCheck, row.StbEnableCheck,
            row.StbEntries[3], row.StbEntries[2], row.StbEntries[1], row.StbEntries[0]
          });
          helper.Add_Row((object) row);
          // NotAvailableText shares the clear-threshold cell, and Update_State shows either it or
          // the editors, never both.
          helper.Add_To_Cell((FrameworkElement) row.NotAvailableText, (FrameworkElement) row.ClearThresholdEntry, 2);
        }
      }
    }

    /// <summary>
    /// Holds the editors for one PLL and keeps their limits, visibility and enabled state in step
    /// with that PLL.
    /// </summary>
    private class PLLRow : GridFullyDynamicControl.RowInfo
    {
      public Si55xxPLLConfig Pll;
      public TextBlock NameText;
      public PercentTextEntryControl ClearThresholdEntry;
      public PercentTextEntryControl SetThresholdEntry;
      public SiCheckEdit AutoSetCheck;
      public SiCheckEdit StbEnableCheck;
      public PercentTextEntryControl[] StbEntries;
      public TextBlock NotAvailableText;

      public PLLRow(Si55xxPLLConfig pll)
      {
        this.Pll = pll;
        this.NameText = new TextBlock();
        this.NameText.VerticalAlignment = VerticalAlignment.Center;
        this.ClearThresholdEntry = new PercentTextEntryControl();
        this.ClearThresholdEntry.Bind((object) pll.Frequency_LOL, YFK.ZZ(43306));
        this.SetThresholdEntry = new PercentTextEntryControl();
        this.SetThresholdEntry.Bind((object) pll.Frequency_LOL, YFK.ZZ(43337));
        this.AutoSetCheck = new SiCheckEdit();
        this.AutoSetCheck.Content = YFK.ZZ(14752);
        this.AutoSetCheck.Bind((object) pll.Frequency_LOL, YFK.ZZ(43364));
        this.StbEnableCheck = new SiCheckEdit();
        this.StbEnableCheck.Content = YFK.ZZ(43674);
        this.StbEnableCheck.Show_Unchecked_When_Disabled = true;
        this.StbEnableCheck.Bind((object) pll.Frequency_LOL, YFK.ZZ(43681));
        // One entry per STB, each limited to STB_Range and bound to a key made by appending its
        // index; for example, index 2 binds to the key followed by "2".
        this.StbEntries = new PercentTextEntryControl[pll.Frequency_LOL.Num_STB];
        for (int index = 0; index < pll.Frequency_LOL.Num_STB; ++index)
        {
          this.StbEntries[index] = new PercentTextEntryControl();
          this.StbEntries[index].Min_Value = RationalFraction.OA(pll.Frequency_LOL.STB_Range.Min);
          this.StbEntries[index].Max_Value = RationalFraction.OA(pll.Frequency_LOL.STB_Range.Max);
          this.StbEntries[index].Bind((object) pll.Frequency_LOL, YFK.ZZ(43674) + index.ToString());
        }
        this.NotAvailableText = new TextBlock();
        this.NotAvailableText.Text = YFK.ZZ(15394);
        // Runs once before the handlers are subscribed, so the row starts in a consistent state.
        // After that, a change to any property of the PLL or its Frequency_LOL reruns it.
        this.Update_State();
        ((NotifyPropertyChanged) pll).PropertyChanged += new PropertyChangedEventHandler(this.Pll_PropertyChanged);
        ((NotifyPropertyChanged) pll.Frequency_LOL).PropertyChanged += new PropertyChangedEventHandler(this.FrequencyLOL_PropertyChanged);
      }

      public override IEnumerable<FrameworkElement> Controls()
      {
        // StbEntries are appended so that the visibility pass in Update_State reaches them too.
        return base.Controls().Concat<FrameworkElement>((IEnumerable<FrameworkElement>) this.StbEntries);
      }

      private void Update_State()
      {
        this.NameText.Text = this.Pll.Name;
        // Limits are reread on every update, so a changed range is picked up.
        this.ClearThresholdEntry.Min_Value = RationalFraction.OA(this.Pll.Frequency_LOL.Clear_Threshold_Range.Min);
        this.ClearThresholdEntry.Max_Value = RationalFraction.OA(this.Pll.Frequency_LOL.Clear_Threshold_Range.Max);
        this.SetThresholdEntry.Min_Value = RationalFraction.OA(this.Pll.Frequency_LOL.Set_Threshold_Range.Min);
        this.SetThresholdEntry.Max_Value = RationalFraction.OA(this.Pll.Frequency_LOL.Set_Threshold_Range.Max);
        bool available = this.Pll.Is_Feature_Available(Si55xxPLLFeature.FrequencyLOL);
        // Shows or hides every control except the name and the not-available text, according to
        // the feature check.
        UFL.WZ<FrameworkElement>(
          this.Controls().Where(control => control != this.NotAvailableText && control != this.NameText),
          control => control.SetVisible(available));
        this.NotAvailableText.SetVisible(!available);
        if (available)
        {
          // Thresholds are editable only when auto-set is off, and STB entries only when STB is
          // enabled. When the feature is unavailable these flags are left as they were, because
          // the controls are hidden.
          this.ClearThresholdEntry.IsEnabled = this.SetThresholdEntry.IsEnabled = !this.Pll.Frequency_LOL.Auto_Set_Thresholds;
          UFL.WZ<PercentTextEntryControl>(
            (IEnumerable<PercentTextEntryControl>) this.StbEntries,
            entry => entry.IsEnabled = this.Pll.Frequency_LOL.STB_Enable);
        }
      }

      private void Pll_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        this.Update_State();
      }

      private void FrequencyLOL_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        this.Update_State();
      }
    }
  }
}
