/*
 * Shows a caption that summarises which input feeds a group of clock outputs, and opens an
 * InputSourceSelector popup to change it. Initialize must run before the popup opens. It stores
 * the design, priority and outputs, subscribes to property changes on every output and on every
 * design input, then builds the caption. Before each popup, the stored outputs are handed to the
 * selector. A change to an output's mode, or to the property named by SIA.ZZ(13525), rebuilds the
 * caption and closes the popup. A change to an input's mode only rebuilds the caption.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
  internal class InputSourceEditControl : PopupEditControlWithManager<InputSourceSelector>
  {
    private Si5332Design design;
    private Si5332ClockOutputConfig[] outputs;
    /// <summary>
    /// Registered with a default of 0. The change callback goes to OnPriorityChanged, which is
    /// empty, so setting Priority only stores the value.
    /// </summary>
    public static DependencyProperty Priority_Property = DependencyProperty.Register(SIA.ZZ(24665), typeof (int), typeof (InputSourceEditControl), (PropertyMetadata) new FrameworkPropertyMetadata((object) 0, FrameworkPropertyMetadataOptions.None, (PropertyChangedCallback) ((d, e) => ((InputSourceEditControl) d).OnPriorityChanged(e))));

    [Description("Priority of the control, comes into play when to banks belong to the same O/N divider")]
    [Category("ValmeRix")]
    public int Priority
    {
      get
      {
        return (int) this.GetValue(InputSourceEditControl.Priority_Property);
      }
      set
      {
        this.SetValue(InputSourceEditControl.Priority_Property, (object) value);
      }
    }

    public InputSourceEditControl()
    {
      // Hooked here so that every popup opening pushes the current outputs into the selector,
      // which relies on Initialize having set them.
      this.Manager.BeforePopup += new EventHandler(this.Manager_BeforePopup);
    }

    protected void OnPriorityChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    public void Initialize(Si5332Design design, int priority, params Si5332ClockOutputConfig[] outputs)
    {
      this.design = design;
      this.Priority = priority;
      this.outputs = outputs;
      // With an empty outputs array no listeners are added, and UpdateCaption's Any test is false,
      // so the control ends up disabled.
      foreach (Si5332ClockOutputConfig clockOutputConfig in this.outputs)
        PropertyChangedListener.Create((INotifyPropertyChanged) clockOutputConfig, new EventHandler<PropertyChangedEventArgs>(this.Output_PropertyChanged));
      // Each input in the design's config gets a weak handler, so only mode changes on inputs
      // reach Inputs_PropertyChanged.
      using (IEnumerator<Si5332ClockInputConfig> enumerator = ((IEnumerable<Si5332ClockInputConfig>) this.design.Config.Inputs).GetEnumerator())
      {
        while (enumerator.MoveNext())
          ((NotifyPropertyChanged) enumerator.Current).Add_PropertyChanged_Weak_Handler(new EventHandler<PropertyChangedEventArgs>(this.Inputs_PropertyChanged));
      }
      this.UpdateCaption();
    }

    private void Manager_BeforePopup(object sender, EventArgs e)
    {
      this.Manager.Control.SetOutputs(this.outputs);
    }

    private void Inputs_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (!(args.PropertyName == ClockConfig.Mode_Key))
        return;
      this.UpdateCaption();
    }

    private void Output_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (!(args.PropertyName == SIA.ZZ(13525)) && !(args.PropertyName == ClockConfig.Mode_Key))
        return;
      this.UpdateCaption();
      // Closing the popup here means that a source chosen in the selector, which changes an
      // output, dismisses the popup.
      this.Manager.Hide();
    }

    private void UpdateCaption()
    {
      // When no output is active, or the array is empty, the caption shows the SIA.ZZ(10501) text
      // and the control is disabled, skipping the source check.
      if (!((IEnumerable<Si5332ClockOutputConfig>) this.outputs).Any<Si5332ClockOutputConfig>((Func<Si5332ClockOutputConfig, bool>) (output => output.Mode != ClockConfigMode.Disabled)))
      {
        this.Caption = SIA.ZZ(10501);
        this.IsEnabled = false;
        return;
      }
      // Only the first output's source is read. The selector writes the same source to every
      // output in the group.
      Si5332InputSource inputSource = this.outputs[0].Input_Source;
      bool flag = false;
      switch (inputSource)
      {
        case Si5332InputSource.In0:
          this.Caption = SIA.ZZ(24613);
          break;
        case Si5332InputSource.IN1:
          // For IN1 the check uses design.Meta.PLL_Input_Source, while IN2 and In3 look their
          // input up by name in Config.Inputs.
          if (this.design.Meta.PLL_Input_Source.Mode == ClockConfigMode.Disabled)
          {
            this.Caption = SIA.ZZ(23394);
            // A source whose input is disabled gets the same SIA.ZZ(23394) caption as None and
            // marks an input as needed.
            flag = true;
          }
          else
          {
            this.Caption = SIA.ZZ(24620);
          }
          break;
        case Si5332InputSource.IN2:
          if (this.design.Config.Inputs.Find_By_Name(SIA.ZZ(24405)).Mode == ClockConfigMode.Disabled)
          {
            this.Caption = SIA.ZZ(23394);
            flag = true;
          }
          else
          {
            this.Caption = SIA.ZZ(24639);
          }
          break;
        case Si5332InputSource.In3:
          if (this.design.Config.Inputs.Find_By_Name(SIA.ZZ(24412)).Mode == ClockConfigMode.Disabled)
          {
            this.Caption = SIA.ZZ(23394);
            flag = true;
          }
          else
          {
            this.Caption = SIA.ZZ(24652);
          }
          break;
        case Si5332InputSource.None:
          this.Caption = SIA.ZZ(23394);
          flag = true;
          break;
      }
      // Input_Needed stays false for In0 or for an enabled source, and the control is enabled
      // whenever at least one output is active.
      this.Input_Needed = flag;
      this.IsEnabled = true;
    }
  }
}
