namespace Com.ValmeRix.Timing.WPF.OS.Device.Si5338_Si5332{
  public partial class Debugging_and_Forensics_Control{
    /// <summary>
    /// The debugging panel is a locked (factory) feature: shown only while the feature locks grant it.
    /// </summary>
    private bool Locked_API_Features_Enable{
      get { return TimingAPI.Is_Unlocked(A.WXK.Debug); }
    }
  }
}
