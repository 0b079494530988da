using System;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// The export controls' markup wrappers for an intro section drawn without the page skin.
    /// </summary>
    public static class Markup_Utils
    {
        public const string NoSkin_Section_Start = "<div class=\"NoSkin\">";
        public const string NoSkin_Section_End = "</div>";
    }

    /// <summary>
    /// The export controls' name for the property bag's weak change subscription.
    /// </summary>
    public static class WeakEventUtils
    {
        public static void Add_PropertyChanged_Handler(Com.ValmeRix.Timing.Misc.NotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
        {
            source.Add_PropertyChanged_Weak_Handler(handler);
        }
    }

    /// <summary>
    /// The build's development flavor. No flavored build is selected here: it is the standard one, so
    /// the pre-production options stay hidden.
    /// </summary>
    public static class Dev_Flavor
    {
        public enum Flavor
        {
            Standard,
            EFP01
        }

        public static Flavor Get_Flavor()
        {
            return Flavor.Standard;
        }
    }
}
