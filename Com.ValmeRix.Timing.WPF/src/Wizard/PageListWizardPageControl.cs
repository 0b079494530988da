using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Com.ValmeRix.Timing.WPF.Windows;


namespace Com.ValmeRix.Timing.WPF.Wizard {
  /// <summary>
  /// A wizard page that can veto sequential navigation. Both hooks are called before the move and
  /// allow it by default.
  /// </summary>
  public class PageListWizardPageControl : WizardPageControl {

    public PageListWizardPageControl() : base() { }
    /// <summary>
    /// Called when user clicks "next" to go to next page.
    /// </summary>
    /// <returns>Returns false if you wish to stop flow at current page, otherwise true.</returns>
    public virtual bool Before_Handle_Next_Clicked() { return true; }

    /// <summary>
    /// Called when user clicks "previous" to go to previous page.
    /// </summary>
    /// <returns>Returns false if you wish to stop flow at current page, otherwise true.</returns>
    public virtual bool Before_Handle_Prev_Clicked() { return true; }

  }
}
