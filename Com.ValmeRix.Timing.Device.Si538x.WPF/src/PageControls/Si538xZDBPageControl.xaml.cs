/*
 * Shows the zero-delay-buffer wizard page. Each Show binds control_zdb to the design's config,
 * listens for config property changes and enables Next. When the page unloads, it stops listening.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls {
  public partial class ZDBPageControl : Si538xWizardPageControl {
    public ZDBPageControl() {
      InitializeComponent();
      this.Sizes_To_Parent();
      // Unloaded removes the config handler, so the config no longer holds a reference to this
      // page.
      this.Unloaded += ZDBPageControl_Unloaded;
    }

    public override void Show(Com.ValmeRix.Timing.WPF.Wizard.WizardShowPageMode mode) {
      base.Show(mode);
      control_zdb.Bind(Design.Config);
      this.Design.Config.PropertyChanged += Config_PropertyChanged;
      Update_Ready();
    }


    void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      Update_Ready();
    }

    void ZDBPageControl_Unloaded(object sender, RoutedEventArgs e) {
      this.Design.Config.PropertyChanged -= Config_PropertyChanged;
    }

    /// <summary>
    /// Next is enabled whatever the config holds, so each property change leaves it enabled.
    /// </summary>
    void Update_Ready() {
      Wizard.Set_Button_Enable(WizardButtonID.Next, true);
    }

  }
}

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>This page's name (in its markup) for Config.Si538xZDBFullControl.</summary>
    public class Si538xZDBFullControl : Config.Si538xZDBFullControl { }
}
