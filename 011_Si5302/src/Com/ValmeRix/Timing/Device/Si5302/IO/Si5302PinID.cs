using System;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
	/// <summary>
	/// The evaluation board's DUT signals, as Si5302EEVB defines them.
	/// </summary>
	[Serializable]
	public enum Si5302PinID
	{
		OE_DUT0, OE_VC_CTRL0, C1_DUT0, C1_I2C_CTRL0, PIN4_DUT0,
		OE_DUT1, C1_DUT1, OE_VC_CTRL2, C1_I2C_CTRL2,
		PIN1_DUT0, PIN2_DUT0, PIN1_DUT1, PIN2_DUT1, PIN1_DUT2, PIN2_DUT2, PIN1_DUT3, PIN2_DUT3,
		I2C_EN_DUT0, DUT0_SEL_PIN1, DUT0_SEL_PIN2, DUT0_PIN_DISABLE,
		I2C_EN_DUT2, DUT2_SEL_PIN1, DUT2_SEL_PIN2, DUT2_PIN_DISABLE,
	}
}
