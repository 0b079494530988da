namespace Com.ValmeRix.Timing.Device.Si538x.WPF
{
    /// <summary>
    /// The feature locks (Com.ValmeRix.Timing.WPF.TimingAPI) under the name the Si538x views reach from their
    /// namespace: the same checks and events. Every check stays in force: nothing here unlocks.
    /// </summary>
    public abstract class TimingAPI : Com.ValmeRix.Timing.WPF.TimingAPI
    {
    }
}
