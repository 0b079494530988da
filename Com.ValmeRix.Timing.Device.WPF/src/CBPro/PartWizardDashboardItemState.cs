/*
 * Plain holder for a dashboard item's enabled flag, label and description.
 */
namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
    public class PartWizardDashboardItemState
    {
        public bool Enabled;
        public string Label;
        public string Description;
    }
}
