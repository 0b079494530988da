namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>The interrupt-mask editor of the part (A.Si538xINTRHost) under the name the INTR config view gives it.</summary>
    internal class Si538xINTRMaskControl : A.Si538xINTRHost
    {
    }
}
