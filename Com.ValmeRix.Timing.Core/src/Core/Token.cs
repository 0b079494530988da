using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>Enum values read from their token (the member's name).</summary>
    public static class Token
    {
        public static T Atok<T>(string token) where T : struct
        {
            return EnumHelper.Parse<T>(token);
        }
    }
}
