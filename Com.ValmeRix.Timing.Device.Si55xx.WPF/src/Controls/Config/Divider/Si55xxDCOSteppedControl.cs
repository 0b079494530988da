/*
 * Shows and edits the stepped settings of one Si55xxDCOForDivider: an enable box, a step
 * percentage goal, a range error entry, and for each output its name, its frequency and its
 * frequency after one step. Bind attaches the control to a divider and that divider's design, and
 * wires both change events to Queue_Update_Display, which schedules Update_Display on the UI
 * thread. Update_Display recomputes every enabled flag and text from the current divider and plan
 * on each call, so the control keeps no state beyond the bound divider.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.ComponentModel;
using System.Numerics;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Divider
{
  internal partial class Si55xxDCOSteppedControl : UserControl
  {
    /// <summary>
    /// Null until the first Bind, and Design and both event handlers read through it.
    /// </summary>
    private Si55xxDCOForDivider divider;

    public Si55xxDCOSteppedControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Read through divider, so it always follows whichever divider is currently bound.
    /// </summary>
    private Si55xxDesign Design => this.divider.Design;

    public void Bind(Si55xxDCOForDivider divider, bool showIndent)
    {
      // Old handlers must come off before divider is replaced: Design is read through divider, so
      // after the assignment the old design could no longer be reached. Without this step,
      // rebinding would leave the control refreshing on another divider's changes.
      if (this.divider != null)
      {
        ((NotifyPropertyChanged) this.Design).PropertyChanged -= new PropertyChangedEventHandler(this.Design_PropertyChanged);
        ((NotifyPropertyChanged) this.divider).PropertyChanged -= new PropertyChangedEventHandler(this.Divider_PropertyChanged);
      }
      this.divider = divider;
      ((NotifyPropertyChanged) this.Design).PropertyChanged += new PropertyChangedEventHandler(this.Design_PropertyChanged);
      ((NotifyPropertyChanged) this.divider).PropertyChanged += new PropertyChangedEventHandler(this.Divider_PropertyChanged);
      this.indentRect.SetVisible(showIndent);
      this.enableCheck.Content = divider.Label_Short;
      this.enableCheck.Bind((object) divider, YFK.ZZ(28173));
      this.pllLabelText.Text = !string.IsNullOrEmpty(divider.Label_PLL) ? YFK.ZZ(9009) + divider.Label_PLL.Replace(YFK.ZZ(8909), "") + YFK.ZZ(9012) : "";
      this.stepPctGoalEntry.Bind((object) divider, Si55xxDCOForDivider.Step_Pct_Goal_Key);
      // The upper bound comes from the divider and is set before the entry is bound.
      this.rangePctErrorEntry.Max_Value = RationalFraction.OA(divider.Max_Range_Pct_Error);
      this.rangePctErrorEntry.Bind((object) divider, YFK.ZZ(35871));
      this.Update_Display();
    }

    private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only a change of plan matters here, and every other design change is ignored.
      if (!(e.PropertyName == Si55xxDesign.Plan_Key))
        return;
      EPK.BZ(YFK.ZZ(35890), new object[0]);
      this.Queue_Update_Display();
    }

    private void Divider_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!(e.PropertyName == YFK.ZZ(35919) || e.PropertyName == YFK.ZZ(28173)))
        return;
      this.Queue_Update_Display();
    }

    /// <summary>
    /// Handlers only queue the refresh, which runs later on the UI thread, so events raised on
    /// another thread never touch the controls directly.
    /// </summary>
    private void Queue_Update_Display() => UIUtils.Run_On_UI_Thread_Async(new Action(this.On_Update_Display));

    private void Update_Display()
    {
      bool hasValidPlan = this.Design.Plan != null && !this.Design.Plan.Has_Error;
      bool hasOutputs = System.Linq.Enumerable.Any<Si55xxOutputConfig>((System.Collections.Generic.IEnumerable<Si55xxOutputConfig>) this.divider.Outputs);
      // Step entries are editable only when outputs exist, the divider is enabled and
      // Use_MA_For_Step_Range is off.
      bool canStep = hasOutputs && this.divider.Enable && !this.divider.Use_MA_For_Step_Range;
      FixedValue<bool> enableFixedValue = this.divider.Enable_Fixed_Value;
      // The box is editable when no fixed value pins Enable and either outputs exist or the
      // divider is enabled without outputs, so that last case can still be switched off.
      this.enableCheck.IsEnabled = enableFixedValue == (object) null && (hasOutputs || this.divider.Enable && !hasOutputs);
      this.rangePctErrorEntry.IsEnabled = this.stepPctGoalEntry.IsEnabled = canStep;
      this.lockedImage.Set((INK) enableFixedValue);
      // Pushes the PLL label down by 7 while the lock image is shown for a fixed value.
      this.pllLabelPanel.SetMarginTop((double) (enableFixedValue != null ? 7 : 0));
      if (hasOutputs)
      {
        this.stepPctActualText.Text = hasValidPlan ? this.divider.Step_Pct_Actual.ToPctString(max_decimal_places: 5) : YFK.ZZ(5940);
        MultiLineText names = new MultiLineText();
        MultiLineText frequencies = new MultiLineText();
        MultiLineText stepFrequencies = new MultiLineText();
        foreach (Si55xxOutputConfig outputConfig in this.divider.Outputs)
        {
          ((PelsaRel<string>) names).Add(new string[1]{((ClockConfig) outputConfig).Name});
          ((PelsaRel<string>) frequencies).Add(new string[1]{this.Format_Frequency(((ClockFrequency) outputConfig).Frequency)});
          // Each output adds exactly one line to every list, which keeps the three texts aligned
          // row by row. This flag adds the placeholder line when no step frequency was produced.
          bool noStepFrequency = true;
          if (this.divider.Enable & hasValidPlan)
          {
            try
            {
              // Asks the divider for a step of one. A failure for one output goes to EPK.DZ with
              // that output's name, and the loop carries on with the next output.
              Si55xxDCOSteppedValue steppedValue = this.divider.Calc_To_Step(outputConfig, BigInteger.One);
              ((PelsaRel<string>) stepFrequencies).Add(new string[1]{this.Format_Frequency(steppedValue.Step_Frequency)});
              noStepFrequency = false;
            }
            catch (Exception ex)
            {
              EPK.DZ(ex, YFK.ZZ(35950), (object) ((ClockConfig) outputConfig).Name);
            }
          }
          if (noStepFrequency)
          {
            ((PelsaRel<string>) stepFrequencies).Add(new string[1]{YFK.ZZ(5940)});
          }
        }
        this.outputNamesText.Text = QGL.LZ((System.Collections.IEnumerable) names, YFK.ZZ(36027));
        this.outputFreqsText.Text = QGL.LZ((System.Collections.IEnumerable) frequencies, YFK.ZZ(36027));
        this.stepFreqsText.Text = QGL.LZ((System.Collections.IEnumerable) stepFrequencies, YFK.ZZ(36027));
      }
      else
      {
        // With no outputs, all per-output texts and the step note are cleared, and the frequency
        // column shows a single message instead.
        this.stepPctActualText.Text = this.stepNoteText.Text = this.outputNamesText.Text = this.stepFreqsText.Text = "";
        this.outputFreqsText.Text = YFK.ZZ(36030);
      }
    }

    private string Format_Frequency(RationalFraction frequency)
    {
      return frequency.ToFreqString(max_decimal_places: 5);
    }

    private void On_Update_Display() => this.Update_Display();
  }
}
