using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Pop_Overable = System.Windows.Window;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
  public class MultiprofileRowDRCControl : UserControl, IComponentConnector
  {
    private IDesignProfile profile;
    internal StackPanel Panel_Top;
    internal Image Main_Image_Pass;
    internal Image Main_Image_Warnings;
    internal Image Main_Image_Errors;
    internal TextBlock Main_Text;
    internal TextBlock Panel_Sub_Issues;
    private bool _contentLoaded;

    public MultiprofileRowDRCControl()
    {
      this.InitializeComponent();
    }

    public void Update(IDesignProfile profile)
    {
      this.profile = profile;
      this.Main_Text.IsEnabled = this.Panel_Sub_Issues.IsEnabled = profile.Enable;
      this.Panel_Top.Opacity = profile.Enable ? 1.0 : 0.5;
      ISingleDeviceDesignWithPlan design = profile.Design;
      DesignCheckResult checkResult = design.Check(DeviceTarget.MII, true);
      DesignCheckResultSaved check_Result = design.Check_Result;
      int num1 = check_Result.Num_Issues(DesignCheckCategory.Train, DesignCheckIgnoreFilter.ExcludeIgnored);
      int num2 = check_Result.Num_Issues(DesignCheckCategory.Errata, DesignCheckIgnoreFilter.IncludeIgnored);
      this.SetVisible(design.Plan != null || num1 > 0 || num2 > 0);
      this.Main_Text.Text = string.Format(Strings._31994, (object) num1);
      this.Panel_Sub_Issues.Text = string.Format(Strings._32015, (object) num2);
      this.Main_Image_Warnings.Visibility = Visibility.Collapsed;
      this.Main_Image_Pass.Visibility = Visibility.Collapsed;
      this.Main_Image_Errors.Visibility = Visibility.Collapsed;
      if (num1 > 0)
        this.Main_Image_Errors.Visibility = Visibility.Visible;
      else if (num2 > 0)
        this.Main_Image_Warnings.Visibility = Visibility.Visible;
      else
        this.Main_Image_Pass.Visibility = Visibility.Visible;
      this.ToolTip = (object) check_Result.Summarize((ISingleDeviceDesign) design).Tooltip;
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);
      CBProUIUtils.Show_DRCs(this.profile.Design, (Pop_Overable) null);
      this.Update(this.profile);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new System.Uri(Strings._32040, UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.Panel_Top = (StackPanel) target;
          break;
        case 2:
          this.Main_Image_Pass = (Image) target;
          break;
        case 3:
          this.Main_Image_Warnings = (Image) target;
          break;
        case 4:
          this.Main_Image_Errors = (Image) target;
          break;
        case 5:
          this.Main_Text = (TextBlock) target;
          break;
        case 6:
          this.Panel_Sub_Issues = (TextBlock) target;
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
