namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// The object that Si538xCEVB's constructor creates and keeps in its KF field; nothing reads
    /// it, and the code holds no more of it.
    /// </summary>
    internal sealed class FGF
    {
    }
}
