// Stand-in for the maker's licence service (the subscription licences that its sign-in grants). It is not
// rebuilt: this build holds no licence, so every licence check refuses.
namespace Com.ValmeRix.Timing.WPF.Misc.Licensing
{
    /// <summary>The licensed features the views ask about.</summary>
    public enum License_Feature
    {
        Subscription_Basic,
    }

    /// <summary>The licence checks: no licence is held, so none is granted.</summary>
    public static class License_Manager
    {
        public static bool Is_Licensed(License_Feature feature)
        {
            return false;
        }
    }
}
