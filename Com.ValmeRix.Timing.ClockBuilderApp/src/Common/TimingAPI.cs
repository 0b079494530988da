using System;

namespace Com.ValmeRix.Timing.API
{
    /// <summary>
    /// The feature locks under the name the app's pages and tool windows give them: the WPF layer's
    /// TimingAPI (A.ZRL) with the same checks and the same change event (ZRL.WZ). Every check stays
    /// in force (FeatureLocker's factory features): nothing here unlocks.
    /// </summary>
    public abstract class TimingAPI : Com.ValmeRix.Timing.WPF.LockedFeatures
    {
        /// <summary>Data of the locked features' change, as the dashboard's handler takes it.</summary>
        public class LockedFeatureInfo : EnableChangedEventArgs
        {
        }

        /// <summary>Data of the locked features' change, as the pages' handlers take it.</summary>
        public class LockedFeatureEnableChangedEventArgs : LockedFeatureInfo
        {
        }

        /// <summary>Data of the protected features' change, as the debug windows' handlers take it.</summary>
        public class ProtectedFeatureEnableChangedEventArgs : EventArgs
        {
        }

        /// <summary>Raised when the unlocked features change (ZRL.WZ).</summary>
        public static new event EventHandler<Com.ValmeRix.Timing.API.LockedFeatureEnableChangedEventArgs> LockedFeatureEnableChanged;

        /// <summary>Raised when the unlocked features change (ZRL.WZ).</summary>
        public static event EventHandler<ProtectedFeatureEnableChangedEventArgs> ProtectedFeatureEnableChanged;

        static TimingAPI()
        {
            WZ += (sender, e) =>
            {
                LockedFeatureEnableChanged?.Invoke(sender, new Com.ValmeRix.Timing.API.LockedFeatureEnableChangedEventArgs());
                ProtectedFeatureEnableChanged?.Invoke(sender, new ProtectedFeatureEnableChangedEventArgs());
            };
        }

        /// <summary>What the dashboard asks leave for.</summary>
        public enum Permission
        {
            OPN_Requests
        }

        /// <summary>True when the feature is unlocked: a factory feature (ZRL.CZ).</summary>
        public static bool Is_Feature_Unlocked(Com.ValmeRix.Timing.ClockBuilderApp.EFeature feature)
        {
            return CZ(A.WXK.Unlocked);
        }

        /// <summary>True when the request is permitted with the feature unlocked: a factory feature (ZRL.CZ).</summary>
        public static bool Is_Permitted(Permission permission, Com.ValmeRix.Timing.ClockBuilderApp.EFeature feature)
        {
            return CZ(A.WXK.Unlocked);
        }

        /// <summary>True when the user is of the development tools' user class: a factory feature (ZRL.CZ).</summary>
        public static bool Is_DevTool_Mode(Com.ValmeRix.Timing.ClockBuilderApp.Mode.Users user)
        {
            return CZ(A.WXK.Unlocked);
        }

        /// <summary>True when the protected feature is unlocked: a factory feature (ZRL.CZ).</summary>
        public static bool Is_Enabled(Com.ValmeRix.Timing.ClockBuilderApp.ProtectedFeatures feature)
        {
            return CZ(A.WXK.Unlocked);
        }
    }

    /// <summary>Data of the locked features' change, under the name the device-selection page gives it.</summary>
    public class LockedFeatureEnableChangedEventArgs : TimingAPI.LockedFeatureEnableChangedEventArgs
    {
    }
}

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
    /// <summary>The feature locks as the app's files name them (Com.ValmeRix.Timing.API.TimingAPI).</summary>
    public abstract class TimingAPI : Com.ValmeRix.Timing.API.TimingAPI
    {
    }

    /// <summary>The locked features that the dashboard asks about.</summary>
    public enum EFeature
    {
        Data_Visible
    }

    /// <summary>The protected features that the debug windows ask about.</summary>
    public enum ProtectedFeatures
    {
        Diff_Viewer
    }

    /// <summary>The user classes of the development tools.</summary>
    public static class Mode
    {
        public enum Users
        {
            BW_Insider
        }
    }
}
