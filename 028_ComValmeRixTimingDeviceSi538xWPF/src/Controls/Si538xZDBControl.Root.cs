/// <summary>
/// The ZDB view (Controls.Si538xZDBControl) under the name the full ZDB view's markup gives it: in the root
/// namespace (xmlns "clr-namespace:").
/// </summary>
public class Si538xZDBControl : Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Si538xZDBControl
{
}
