namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>A control that tells whether what it edits is valid.</summary>
    public interface IValidControl
    {
        bool Is_Valid { get; }
    }
}
