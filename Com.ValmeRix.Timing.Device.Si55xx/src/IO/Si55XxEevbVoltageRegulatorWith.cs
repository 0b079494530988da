using System;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// One Si55xx EEVB supply rail over the board supplies that feed it (CommonEevb1VoltageRegulatorWith
    /// under the part's regulator IDs).
    /// </summary>
    public class Si55XxEevbVoltageRegulatorWith : CommonEevb1VoltageRegulatorWith<Si55xxEEVB.RegulatorID>
    {
        public Si55XxEevbVoltageRegulatorWith(Si55xxEEVB.RegulatorID id, Int32? vddo_number, ICommonEEVB1 eevb, params CommonEEVB1.RegulatorID[] common_ids)
            : base(id, vddo_number, eevb, common_ids)
        {
        }
    }
}
