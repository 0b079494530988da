namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>The crystal or reference clock editor of XA/XB (A.XAXBControlHost) under the name the XAXB view gives it.</summary>
    internal class Si538xCrystalOrRefCLKControl : A.XAXBControlHost
    {
    }
}
