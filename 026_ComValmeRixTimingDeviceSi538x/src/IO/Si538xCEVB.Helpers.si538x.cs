namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// The object that Si538xCEVB's constructor creates and keeps in its KF field; nothing reads
    /// it, and the code holds no more of it.
    /// </summary>
    internal sealed class FGF
    {
    }

    public partial class Si538xCEVB // base list in Si538xCEVB.cs
    {
        // The names the default signal table (Si538xCEVB.2.cs) gives the two logic modes.
        private static class LogicMode
        {
            public const Com.ValmeRix.Timing.Misc.LogicMode Normal = Com.ValmeRix.Timing.Misc.LogicMode.Active_High;
            public const Com.ValmeRix.Timing.Misc.LogicMode Inverted = Com.ValmeRix.Timing.Misc.LogicMode.Active_Low;
        }
    }
}
