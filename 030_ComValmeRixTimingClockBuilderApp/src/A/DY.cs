using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    /// <summary>
    /// The preferences window's show-registers check box: BZ binds it to a setting (by its key) of
    /// a part family's UI preferences.
    /// </summary>
    internal class DY : SiCheckEdit
    {
        internal void BZ(string key, PartFamilyID family)
        {
            Bind(PartFamilyUIServices.Service(family).Prefs, key);
        }
    }
}
