/*
 * Serializable Si55xx UI preferences with no fields, and Enable_Standard_Warnings does nothing.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
  [Serializable]
  public class Si55xxUIPrefs
    : Device.WPF.Misc.IPartFamilyUIPrefs
  {
    public Si55xxUIPrefs() { }

    /// <inheritdoc/>
    public void Enable_Standard_Warnings() {
    }
  }
}
