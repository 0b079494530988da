namespace Com.ValmeRix.Timing.Security
{
    /// <summary>The permissions the views ask for.</summary>
    public enum Permission
    {
        /// <summary>Editing the frequency planner's debug overrides.</summary>
        Show_Debug_Register_Freq_Planner,
    }

    /// <summary>
    /// The permission checks: each is a factory feature, granted only while FeatureLocker has the factory
    /// features unlocked (A.ZRL.CZ). The check stays in force; nothing here grants one.
    /// </summary>
    public static class SecurityManager
    {
        public static bool CheckPermission(Permission permission)
        {
            return A.ZRL.CZ(A.WXK.Unlocked);
        }
    }
}
