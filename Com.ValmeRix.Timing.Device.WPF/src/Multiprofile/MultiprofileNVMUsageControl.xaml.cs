using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.Device.WPF.Multiprofile
{
  using PreciseTimingAPI = A.ZRL;
  using Log = Com.ValmeRix.Timing.Misc.Log;
  public class MultiprofileNVMUsageControl : UserControl, IComponentConnector
  {
    private ISingleDeviceDesign design;
    private IMultiprofileNVMUsage usage;
    internal TextBlock Textblock_NVM_Percentage;
    private bool _contentLoaded;
    private static TextDecorationCollection Underline;

    public MultiprofileNVMUsageControl()
    {
      this.InitializeComponent();
      MultiprofileNVMUsageControl.Underline = new TextDecorationCollection()
      {
        System.Windows.TextDecorations.Underline
      };
      UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged((FrameworkElement) this, (System.Action<PreciseTimingAPI.Locked_Feature>) (v => this.On_TimingAPI_LockedFeatureEnableChanged()));
    }

    public void Update(ISingleDeviceDesign design)
    {
      this.design = design;
      IEnumerable<IDesignProfile> profiles = design.Config.Profiles.Enabled();
      if (profiles.Count() == 0 || profiles.Count() != profiles.Where<IDesignProfile>((Func<IDesignProfile, bool>) (w => w.Design.Is_Ready_To_Calculate_Plan())).Count())
      {
        (this.Parent as UIElement).Visibility = Visibility.Collapsed;
      }
      else
      {
        try
        {
          (this.Parent as UIElement).Visibility = Visibility.Visible;
          this.usage = design.Meta.Compute_Multiprofile_NVM_Usage();
          double percentage = (double) this.usage.Bytes_Needed / (double) this.usage.Max_Bytes_Avail * 100.0;
          this.Textblock_NVM_Percentage.Text = string.Format(Strings._30821, (object) percentage);
          if (percentage > 100.0)
          {
            this.Textblock_NVM_Percentage.Foreground = (Brush) new SolidColorBrush(System.Windows.Media.Colors.Red);
            if (!PreciseTimingAPI.Locked_Feature.NVM_Usage_Compare.Is_Enabled())
              this.Textblock_NVM_Percentage.Text = Strings._30860;
          }
          else
            this.Textblock_NVM_Percentage.Foreground = (Brush) new SolidColorBrush(System.Windows.Media.Colors.Black);
          this.Textblock_NVM_Percentage.ToolTip = (object) null;
        }
        catch (Exception ex)
        {
          this.usage = (IMultiprofileNVMUsage) null;
          this.Visibility = Visibility.Visible;
          this.Textblock_NVM_Percentage.Foreground = (Brush) new SolidColorBrush(System.Windows.Media.Colors.Red);
          this.Textblock_NVM_Percentage.Text = Strings._30994;
          this.Textblock_NVM_Percentage.ToolTip = (object) (Strings._31085 + Environment.NewLine + Environment.NewLine + ex.Full_Message());
          Log.Error(ex, Strings._31186);
        }
      }
    }

    private void On_TimingAPI_LockedFeatureEnableChanged()
    {
      if (this.design == null)
        return;
      this.Update(this.design);
    }

    private void Textblock_NVM_Percentage_OnMouseDown(object sender, MouseButtonEventArgs args)
    {
      if (!PreciseTimingAPI.Locked_Feature.NVM_Usage_Compare.Is_Enabled() || this.usage == null || this.usage.Settings_Compare == null)
        return;
      Window simpleTableWindow = (Window) new SimpleTableWindow(this.usage.Settings_Compare, Strings._31215, Path.GetFileName(this.design.Other_Filename) + Strings._31324)
      {
        Width = 1024.0,
        Height = 800.0
      };
      bool? nullable = simpleTableWindow.ShowDialog();
    }

    private void Textblock_NVM_Percentage_OnMouseEnter(object sender, MouseEventArgs e)
    {
      if (!PreciseTimingAPI.Locked_Feature.NVM_Usage_Compare.Is_Enabled() || this.usage == null || this.usage.Settings_Compare == null)
        return;
      this.Update_Textblock_NVM_Percentage_UI(true);
    }

    private void Textblock_NVM_Percentage_OnMouseLeave(object sender, MouseEventArgs e)
    {
      if (!PreciseTimingAPI.Locked_Feature.NVM_Usage_Compare.Is_Enabled() || this.usage == null || this.usage.Settings_Compare == null)
        return;
      this.Update_Textblock_NVM_Percentage_UI(false);
    }

    private void Update_Textblock_NVM_Percentage_UI(bool highlight)
    {
      if (!PreciseTimingAPI.Locked_Feature.NVM_Usage_Compare.Is_Enabled() || this.usage == null || this.usage.Settings_Compare == null)
        return;
      TextDecorationCollection decorationCollection = (TextDecorationCollection) null;
      if (highlight)
      {
        this.Cursor = System.Windows.Input.Cursors.Hand;
        decorationCollection = MultiprofileNVMUsageControl.Underline;
      }
      else
        this.Cursor = System.Windows.Input.Cursors.Arrow;
      this.Textblock_NVM_Percentage.TextDecorations = decorationCollection;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new Uri(Strings._31361, UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      if (connectionId != 1)
      {
        this._contentLoaded = true;
      }
      else
      {
        this.Textblock_NVM_Percentage = (TextBlock) target;
        this.Textblock_NVM_Percentage.MouseEnter += new MouseEventHandler(this.Textblock_NVM_Percentage_OnMouseEnter);
        this.Textblock_NVM_Percentage.MouseDown += new MouseButtonEventHandler(this.Textblock_NVM_Percentage_OnMouseDown);
        this.Textblock_NVM_Percentage.MouseLeave += new MouseEventHandler(this.Textblock_NVM_Percentage_OnMouseLeave);
      }
    }
  }
}
