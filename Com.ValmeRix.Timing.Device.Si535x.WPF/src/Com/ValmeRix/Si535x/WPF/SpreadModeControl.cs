namespace Com.ValmeRix.Si535x.WPF
{
    /// <summary>
    /// The spread-mode choice of the spread editor: the down/center spread combo.
    /// </summary>
    public class SpreadModeControl : Com.ValmeRix.Timing.Device.Si535x.WPF.Controls.SSCModeCombo
    {
    }
}
