namespace Com.ValmeRix.Timing.Device.Common1.IO
{
  /// <summary>
  /// Set_DUT_Power in the form the Si538x NVM fix window calls it (connect, release_final_reset).
  /// </summary>
  public static class FieldProgrammerEVBPowerForms
  {
    /// <summary>
    /// Switches the DUT supplies as Set_DUT_Power does. The programmer holds no reset line of its own,
    /// so release_final_reset changes nothing here.
    /// </summary>
    public static void Set_DUT_Power(this FieldProgrammerEVB fp, bool connect, bool release_final_reset)
    {
      fp.Set_DUT_Power(connect);
    }
  }
}
