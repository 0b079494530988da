using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Locks the ZDB input's state editor and gapped-clock option while it is assigned to ZDB
    /// (Si538xZDBInputStateUpdater under the Si5347 inputs view's name); Init starts following the ZDB config.
    /// </summary>
    internal class Si538xInputClockZDBControl : Si538xZDBInputStateUpdater
    {
        internal Si538xInputClockZDBControl(Si538xClockInputConfig clock, Controls.Si538xInputClockConfigStatePopupEdit state_Edit, Si538xGappedClockCheckEdit gapped_Edit)
            : base(clock, state_Edit, gapped_Edit)
        {
        }

        public void Init()
        {
            Attach();
        }
    }
}
