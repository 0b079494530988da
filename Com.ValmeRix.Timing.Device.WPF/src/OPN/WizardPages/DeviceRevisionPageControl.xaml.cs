using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.OPN.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
  /// <summary>
  /// Interaction logic for DeviceRevisionPage.xaml
  /// </summary>
  public partial class DeviceRevisionPageControl : OPNWizardPageControl
  {
      public class DeviceRevisionComboEdit : ComboEditControl<string>
      {
          public DeviceRevisionComboEdit()
          {
          }
      };

      // ---------------------------------------------------------------------------------------
      public DeviceRevisionPageControl()
    {
      InitializeComponent();
      Combo_Revision.SelectedRevisionChanged += Combo_Revision_SelectedRevisionChanged;
    }

    //------------------------------------------------------------------------------------------

    public override void Show(WizardShowPageMode mode)
    {
      base.Show(mode);

      Wizard.Set_Header("Device Revision", null);

      Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
      Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

      // Exactly one filtered revision is chosen automatically and shown as text; zero or several
      // show the combo instead.
      if (Wizard2.Device_Revisions.Revisions_Filtered.Count == 1)
      {
        Panel_Single.Visibility = Visibility.Visible;
        Panel_Multi.Visibility = Visibility.Collapsed;

        var rev = Wizard2.Device_Revisions.Revisions_Filtered[0];

        Text_Revision.Text = rev.ToString();

        Wizard2.Device_Revision = rev.ToString();
      }
      else
      {
        Panel_Single.Visibility = Visibility.Collapsed;
        Panel_Multi.Visibility = Visibility.Visible;

        // The stored revision is cleared before binding, so with several choices the user must
        // pick again on every show.
        Wizard2.Device_Revision = null;
        // We don't use the combo's text because it may be empty if the user has typed in an invalid value.
        // Instead we set & get the this.Wizard2.Device_Revision.
        Combo_Revision.Bind(Wizard2);
      }

      // Supplemental info
      Text_Footnotes.Text = Wizard2.Device_Revisions.Footnotes.Join(Environment.NewLine);

      Update_State();
    }

    protected override void Leaving_Page()
    {
      base.Leaving_Page();
    }

    //------------------------------------------------------------------------------------------

    void Combo_Revision_SelectedRevisionChanged(object sender, EventArgs e)
    {
      Update_State();
    }

    void Update_State()
    {
      // Next is enabled only once a revision is stored, whether chosen automatically or from the
      // combo.
      Wizard.Set_Button_Enable(WizardButtonID.Next, Wizard2.Device_Revision != null);
    }
  }
}
