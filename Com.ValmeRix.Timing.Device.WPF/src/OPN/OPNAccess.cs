using A;

namespace Com.ValmeRix.Timing.Device.WPF.OPN
{
    /// <summary>
    /// The OPN wizard's restricted (engineering) options: the protected-options page comes before login only
    /// while the factory features are unlocked (ZRL), the same check the phase-noise wizard makes at the same
    /// steps. Nothing unlocks them here.
    /// </summary>
    internal static class Aggregate
    {
        public static bool Is_ITAR_Restricted
        {
            get { return ZRL.CZ(WXK.Unlocked); }
        }
    }

    /// <summary>The OPN wizard's locked features.</summary>
    internal enum OPNFeature
    {
        Classification,
    }

    /// <summary>The OPN wizard's locked features: a factory feature each (ZRL), nothing unlocks them here.</summary>
    internal static class OPNFeatures
    {
        public static bool Is_Enabled(OPNFeature feature)
        {
            return ZRL.CZ(WXK.Unlocked);
        }
    }

    /// <summary>The features kept to some users.</summary>
    internal enum RestrictedFeature
    {
        /// <summary>Pre-production device revisions offered for an OPN.</summary>
        Bug35334,
    }

    /// <summary>The user levels a restricted feature asks for.</summary>
    internal enum UserLevel
    {
        InternalSystest,
    }

    /// <summary>Whether the present user may use a restricted feature: a factory feature (ZRL), nothing unlocks it here.</summary>
    internal static class UserAccess
    {
        public static bool IsFeatureEnabled(RestrictedFeature feature, UserLevel level)
        {
            return ZRL.CZ(WXK.Unlocked);
        }
    }

    /// <summary>The running application as the OPN pages ask about its user.</summary>
    internal class App
    {
        public static App Active { get; } = new App();

        /// <summary>True for the internal system-test user: a factory feature (ZRL), nothing unlocks it here.</summary>
        public bool CurrentUserIsInternalSystest
        {
            get { return ZRL.CZ(WXK.Unlocked); }
        }
    }

    /// <summary>The footnotes of the device revisions' list, numbered from 1.</summary>
    internal enum FootnoteIndex
    {
        PreProductionQualified = 1,
        OutOfToplineRange = 2,
    }

    internal static class FootnoteIndexExtensions
    {
        /// <summary>The marker put after a revision: "[1]".</summary>
        public static string AsKeyString(this FootnoteIndex index)
        {
            return "[" + (int)index + "]";
        }

        /// <summary>The footnote's line: its marker and its text.</summary>
        public static string AsLongString(this FootnoteIndex index)
        {
            switch (index)
            {
                case FootnoteIndex.PreProductionQualified:
                    return index.AsKeyString() + " Pre-production revision.";
                case FootnoteIndex.OutOfToplineRange:
                    return index.AsKeyString() + " Revision outside the production topline range.";
                default:
                    return index.AsKeyString();
            }
        }
    }
}
