namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>
    /// The Si538x wizard pages import this class's members (using static); they call none that
    /// another class does not hold, so it is empty.
    /// </summary>
    public static class Si538xExtensions
    {
    }
}
