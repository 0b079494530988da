/*
 * Shows the profile settings in a property grid without a search box and picks its description
 * from the clock profile held in the role configuration.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using DevExpress.Xpf.PropertyGrid;

namespace Com.ValmeRix.Timing.Device.PTPModule.WPF.CBPro.Pages
{
  public class ProfilePageControl : PropertyGridPageControl
  {
    public ProfilePageControl() :
      base()
    {
      ((PropertyGridControl)this.Property_Grid).ShowSearchBox = false;
    }

    protected override object Property_Grid_Data
    {
      get { return this.Config.Profile_Config; }
    }

    protected override string Description()
    {
      MsgLineList hMsgs = new MsgLineList();

      // The profile is nullable; when it is null neither branch matches and the description is
      // empty.
      PTPClockProfile? iProfile = this.Config.Role_Config.Clock_Profile;

      bool iIsMasterOrMaster_Slave = iProfile == PTPClockProfile.Owner_Master_only ||
                                     iProfile == PTPClockProfile.Owner_Master_and_Slave;
      // The three G8271d1 profiles each get three lines, the two Owner_Master profiles one line,
      // and any other profile gets no text.
      if(iProfile == PTPClockProfile.G8271d1_cc ||
         iProfile == PTPClockProfile.G8271d1_PRTC_fully ||
         iProfile == PTPClockProfile.G8271d1_PRTC_partial)
      {
        hMsgs.WL(this.IDS.M(13022));
        hMsgs.WL(this.IDS.M(13642));
        hMsgs.WL(this.IDS.M(13840));
      }
      else if(iIsMasterOrMaster_Slave)
        hMsgs.WL(this.IDS.M(14040));

      return hMsgs.ToString();
    } // Description
  } // ProfilePageControl
} // Pages
