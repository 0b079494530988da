using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
  public class MultiprofileRowDescriptionControl : UserControl, IComponentConnector
  {
    private IDesignProfile profile;
    internal TextBlock Inputs;
    internal TextBlock Main_Text;
    private bool _contentLoaded;

    public MultiprofileRowDescriptionControl()
    {
      this.InitializeComponent();
    }

    public void Update(IDesignProfile profile)
    {
      Inputs.IsEnabled = Main_Text.IsEnabled = profile.Enable;
      IDesignClockInputConfig input = profile.Design.Config.Inputs.FirstOrDefault<IDesignClockInputConfig>(candidate => candidate.Mode != ClockConfigMode.Off);
      if (input == null)
        Inputs.Text = Strings._31728;
      else
        Inputs.Text = Strings._31751 + input.Frequency.ToFreqString();
      System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>();
      foreach (RationalFraction frequency in profile.Design.Config.Outputs.Where<IDesignClockOutputConfig>(output =>
      {
        if (output.Mode != ClockConfigMode.Off)
          return output.Is_Freq_Valid;
        return false;
      }).Select<IDesignClockOutputConfig, RationalFraction>(output => output.Frequency).Distinct<RationalFraction>())
        stringList.Add(frequency.ToFreqString());
      if (stringList.Any<string>())
        Main_Text.Text = Strings._31766 + ((System.Collections.IEnumerable) stringList).ToDelimitedString(Strings._3335);
      else
        Main_Text.Text = Strings._31785;
      this.ToolTip = (object) ((object) profile.Design).ToString().Trim();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new System.Uri(Strings._31810, UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.Inputs = (TextBlock) target;
          break;
        case 2:
          this.Main_Text = (TextBlock) target;
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
