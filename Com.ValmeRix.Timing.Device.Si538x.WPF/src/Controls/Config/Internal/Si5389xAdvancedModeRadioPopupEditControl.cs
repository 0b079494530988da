/*
 * Fills a radio-style popup editor with the Advanced Mode choices a design allows, and binds the
 * selected value to the design's config. Bind clears the old items and adds one item for each
 * unlock-info entry that the design's meta accepts. It then sets a footnote and finally binds to
 * the config's unlock mode property.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
  using Design = Si538xDesign;
  using PU = Si539xPUnlockMode;
  using PUI = Si539xPUnlockModeInfo;

  public class Si5389xAdvancedModeRadioPopupEditControl : EnumRadioPopupEditControl<PU>
  {
    //===============================================================
    public Si5389xAdvancedModeRadioPopupEditControl()
    {
      Popup_Width = 350;
    }
    //===============================================================
    public void Bind(Design design)
    {
      // Clearing first lets Bind run again for another design without stacking duplicate choices.
      Clear_Items();

      foreach (PUI x in Si538xGlobals.Si539xP_Unlock_Info)
      {
        // Entries the meta rejects get no radio item, so the list can be shorter than the global
        // table.
        if (! design.Meta.Show_Si539x_Unlock_Mode(x.Mode))
          continue;

        // The caption is passed twice, and the description is built against this design, so the
        // same mode can read differently per design.
        Add(x.Mode, x.Caption, x.Caption, x.Description(design));
      }
      Footnote = "The existing design will affect the relevance of all Advanced Mode choices. \n" +
        "Once a new Advanced Mode is selected, and the Program command has been issued, the existing design will be erased.";
      Bind(design.Config, nameof(Si538xConfig.Si539xP_Unlock_Mode));
    }
    //===============================================================
  } // of Si5389xAdvancedModeRadioPopupEditControl
}
