using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Si533x.WPF.EngGUI.Test.Supply;

namespace A
{
    /// <summary>
    /// One regulator row of the regulator summary (RegulatorSummaryControl): the supply row
    /// Si533xWPFEngGUITestSupplyV under the short names the summary calls.
    /// </summary>
    internal class QEA : Si533xWPFEngGUITestSupplyV
    {
        public void UQ(Si533xAPI api)
        {
            Setup(api);
        }

        public Task<RegulatorMeasurement> HS(bool do_settle_time)
        {
            return Update_Measurement(do_settle_time);
        }
    }
}
