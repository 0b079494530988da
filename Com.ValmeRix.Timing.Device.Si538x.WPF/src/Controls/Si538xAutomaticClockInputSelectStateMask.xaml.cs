namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

/// <summary>
/// Interaction logic for Automatic Clock Input Select State Mask.
/// </summary>
public partial class Si538xAutomaticClockInputSelectStateMask: UserControl {
    /// <summary>
    /// The check edits are declared in the markup only; nothing here binds them to data.
    /// </summary>
    public Si538xAutomaticClockInputSelectStateMask() => InitializeComponent();
}
}
