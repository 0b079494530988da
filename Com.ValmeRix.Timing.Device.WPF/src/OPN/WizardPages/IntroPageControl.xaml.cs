/*
 * Builds the intro text of the OPN selection wizard on every show and displays it as plain text in
 * the flow document. The text names the design's part family. It then explains the grade step: a
 * custom grading scheme calls it a "Device Grade" that controls features, and any other scheme
 * calls it a "Device Speed Grade" that limits PLL frequencies. Only the custom scheme adds a
 * paragraph about choosing a "Device Revision".
 */
using System.Text;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;

namespace Com.ValmeRix.Timing.Device.WPF.OPN.WizardPages
{
  /// <summary>
  /// Interaction logic for IntroPage.xaml
  /// </summary>
  public partial class IntroPageControl : OPNWizardPageControl
  {
    public IntroPageControl()
    {
      InitializeComponent();
    }

    public override void Show(WizardShowPageMode mode)
    {
      base.Show(mode);

      Wizard.Set_Header(
        "OPN Selection Wizard", 
        null
        );

      Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;

      StringBuilder s = new StringBuilder(
            "There are many variations of the family " + Wizard2.Design.Part_Name + ".\n" +
            "This wizard will help you select which specific device you are using.\n"
            );
      // A blank line separates the family sentences from the grade explanation.
      s.Append("\n");
      if (Wizard2.Design.Part_Grading_Scheme == DeviceGradeScheme.Custom)
        s.Append("Select a manufacturing \"Device Grade\".  This controls which, if any, features are enabled. ");
      else
        s.Append("Select a manufacturing \"Device Speed Grade\"; this will control frequency limits for PLLs. ");
      s.Append(
            "This is a grade/qualification of the \"base\" part model you're using.\n" +
            "It is used with partial-HEX-based configuration CONFIG file designs - it may be unnecessary otherwise.\n"
            );
      if (Wizard2.Design.Part_Grading_Scheme == DeviceGradeScheme.Custom)
      {
        s.Append(
              "\n" +
              "Select a \"Device Revision\".  It is used with partial-HEX-based configuration CONFIG files.\n"
              );
      }
      // These four strings are appended exactly as written, with no newline between them or after
      // the preceding text.
      s.Append("INTRO_TEXT_1");
      s.Append("INTRO_TEXT_2");
      s.Append("INTRO_TEXT_3");
      s.Append("INTRO_TEXT_4");

      FlowDoc.Mode = DynamicFlowDocument.ContentMode.Text;
      FlowDoc.Markup = s.ToString();
    }

  }
}
