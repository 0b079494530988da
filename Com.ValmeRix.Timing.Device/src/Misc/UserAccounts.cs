using System;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// The user groups a part may be restricted to (Part.Restrict): NONE restricts nothing, Public
    /// is everyone's, Valmerix the maker's own staff.
    /// </summary>
    public static class UserAccounts
    {
        [Flags]
        public enum UserGroupFlags
        {
            NONE = 0,
            Public = 1 << 0,
            Valmerix = 1 << 1,
        }

        /// <summary>True when every group of flag is in groups.</summary>
        public static bool Contains(this UserGroupFlags groups, UserGroupFlags flag)
        {
            return (groups & flag) == flag;
        }
    }
}
