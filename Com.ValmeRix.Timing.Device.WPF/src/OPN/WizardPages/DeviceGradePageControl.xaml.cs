using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
  /// <summary>
  /// Interaction logic for DeviceGradePage.xaml
  /// </summary>
  public partial class DeviceGradePageControl : OPNWizardPageControl
  {
    public DeviceGradePageControl()
    {
      InitializeComponent();
    }

    public override void Show(WizardShowPageMode mode)
    {
      base.Show(mode);

      Wizard.Set_Header("Device Grade", null);

      // Everything below runs only on the first show; a return visit keeps the existing combo
      // and text and only adds the handler back.
      if (mode == WizardShowPageMode.FirstTime)
      {
        Wizard[WizardButtonID.Next] = WizardButtonState.Disabled;
        Wizard[WizardButtonID.Previous] = WizardButtonState.Enabled;

        Combo_Grade.Init(Wizard2.Design);
        // The handler is added on each show and removed in Leaving_Page; the two must stay
        // paired or it would fire more than once.
        Combo_Grade.SelectedItemChanged += new EventHandler(Combo_Grade_SelectedItemChanged);

        // If there's only 1 valid value, select it.
        if (Wizard2.Design.Plan != null || Wizard2.Design.Is_Master)
        {
          // With a plan or a master, a supported list holding exactly one grade is picked
          // automatically, for example one letter becomes the stored grade string.
          var grade_letters = Wizard2.Design.Part_Grades_Supported;
          if (grade_letters.Count() == 1)
          {
            Wizard2.Device_Grade = grade_letters.First().ToString();
          }
        }
  
        // An empty or null stored grade clears the combo selection, which keeps Next disabled
        // until the user picks one.
        if (string.IsNullOrEmpty(Wizard2.Device_Grade))
          Combo_Grade.Selection = null;
        else
          Combo_Grade.Selection = Wizard2.Device_Grade;

        FlowDoc.Mode = DynamicFlowDocument.ContentMode.Text;

        FontFamily doc_sans = new FontFamily("Segoe UI");
        FontFamily doc_sans_italic = new FontFamily("Segoe UI Italic");

        // Master is checked before the plan, so a master with a plan still shows the multi-grade
        // text.
        if (Wizard2.Design.Is_Master)
        {
          FlowDoc.FontFamily = doc_sans_italic;
          FlowDoc.Markup = "This is a multi-grade Master which specifies one-or-more valid device grades.  Select a grade above.";
        }
        else if (Wizard2.Design.Plan == null)
        {
          FlowDoc.FontFamily = doc_sans_italic;
          FlowDoc.Markup = "No CONFIG file has been selected.  Any part in the " + Wizard2.Design.Part_Name + " family can be used to program a device.";
        }
        else
        {
          FlowDoc.FontFamily = doc_sans;
          FlowDoc.Markup = Wizard2.Design.Plan.ToGradeString(false);
        }

        Update_State();
      }
      else
      {
        Combo_Grade.SelectedItemChanged += new EventHandler(Combo_Grade_SelectedItemChanged);
      }
    }

    protected override void Leaving_Page()
    {
      base.Leaving_Page();

      Combo_Grade.SelectedItemChanged -= new EventHandler(Combo_Grade_SelectedItemChanged);
    }

    void Combo_Grade_SelectedItemChanged(object sender, EventArgs e)
    {
      Wizard2.Device_Grade = Combo_Grade.Grade_Letter;
      Update_State();
    }

    // -------------------------------------------------------------------------------

    private void Update_State()
    {
      // Next is enabled once a grade is chosen.
      Wizard.Set_Button_Enable(WizardButtonID.Next, Combo_Grade.Selection != null);
    }
  }
}
