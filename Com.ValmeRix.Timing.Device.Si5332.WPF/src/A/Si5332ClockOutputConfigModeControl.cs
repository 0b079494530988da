/*
 * Supplies the clock-configuration modes that the base mode control offers for this device,
 * limited to two entries.
 */
using System.Collections.Generic;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Controls;


namespace A
{
  class Si5332ClockOutputConfigModeControl : ClockOutputConfigModeControl
  {
    #region constructors

    public Si5332ClockOutputConfigModeControl()
      : base()
    {
    }

    #endregion

    #region protected properties

    /// <summary>
    /// Yields the modes in the order they should be listed: generic first, then simplified output
    /// configuration.
    /// </summary>
    protected override IEnumerable<ClockConfigMode> Values()
    {
      yield return ClockConfigMode.GENERIC;
      yield return ClockConfigMode.SIMPLIFIED_OUTPUT_CONFIGURATION;
    }

    #endregion
  }
}
