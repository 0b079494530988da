/*
 * Wraps one CommonEEVB1.RegulatorVoltageInfo entry as a SupportedRegulatorVoltage, copying its
 * description into Label, its voltage into Value and its ID into ID.
 */
namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    using Com.ValmeRix.Timing.Device.IO;

    public class CommonEEVB1SupportedRegulatorVoltage : SupportedRegulatorVoltage<CommonEEVB1.RegulatorVoltageID>
    {
        #region Constructors

        public CommonEEVB1SupportedRegulatorVoltage(CommonEEVB1.RegulatorVoltageInfo info)
        {
            this.Label = info.Description;
            this.Value = info.Voltage;
            this.ID = info.ID;
        }

        #endregion Constructors
    }
}
