/*
 * Combo box that lists the names of the design's assigned inputs for one property of a PHRD pair.
 * Each name is shown with its input's label as the caption. When the pair is disabled, the empty
 * choice gets a special caption, and any pair property change redraws the caption.
 */
using System.Linq;

using Com.ValmeRix.Timing.WPF.Controls;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Si55xx.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.PHRD
{
  public class Si55xxPHRDInputComboEdit : NoneCaptionedComboEditControl<string>
  {
    private Si55xxPHRDPair _phrd_pair;
    public Si55xxPHRDInputComboEdit() : base()
    {
    }

    /// <summary>
    /// Must run before any caption is drawn, since the caption overrides read _phrd_pair without a null
    /// check.
    /// </summary>
    public void Bind(Si55xxPHRDPair phrd_pair, string property) 
    {
      _phrd_pair = phrd_pair;

      // Item list is built once at bind time from the input names.
      var tmp_strs = _phrd_pair.Design.Meta.Assigned_Inputs().Select(e => e.Name);
      base.Bind(phrd_pair, property, tmp_strs, false, false);
      // Listens to every pair property, so a change to Enable also updates the none caption.
      phrd_pair.PropertyChanged += PHRD_Pair_PropertyChanged;
    }

    protected override string Caption_Fixed(ComboEditCaptionMode mode, string item)
    {
      // Matches by name; an item with no matching assigned input is shown as its raw name.
      var tmp_input = _phrd_pair.Design.Meta.Assigned_Inputs().FirstOrDefault(rr => rr.Name == item);
      if (tmp_input != null)
      {
        return tmp_input.Label();
      }
      return item;
    }

    protected override string Caption_For_None(ComboEditCaptionMode mode)
    {
      // While the pair is disabled, the empty choice says so instead of using the base caption.
      if (!_phrd_pair.Enable) {return "None (output disabled)";}  
      return base.Caption_For_None(mode);
    }

    private void PHRD_Pair_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      Refresh_Caption();
    }
  }
}
