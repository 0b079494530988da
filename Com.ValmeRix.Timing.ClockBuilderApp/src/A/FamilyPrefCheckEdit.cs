using System.Windows;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    /// <summary>
    /// The preferences window's show-registers check box: Bind_Family_Pref binds it to a setting (by its key) of
    /// a part family's UI preferences; where the program registers no UI service for the family,
    /// the box stays unbound and hidden.
    /// </summary>
    internal class FamilyPrefCheckEdit : SiCheckEdit
    {
        internal void Bind_Family_Pref(string key, PartFamilyID family)
        {
            IPartFamilyUIService service;
            if (PartFamilyUIServices.Services.TryGetValue(family, out service))
                Bind(service.Prefs, key);
            else
                Visibility = Visibility.Collapsed;
        }
    }
}
